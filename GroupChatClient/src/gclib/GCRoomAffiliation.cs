/*
 * Holds one user JID paired with its affiliation value for a room.
 */
namespace de.obtatra.groupchat.gclib
{
	public class GCRoomAffiliation
	{
		public GCRoomAffiliation(){}

		public string strUserJid;
		public int intAffiliation;
	}
}
