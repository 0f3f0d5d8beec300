/*
 * Plain field holder for a room's name, description, validity dates, user limit and enabled flag.
 */
using System;
namespace de.obtatra.groupchat.gclib
{
	public class GCRooms
	{
		public GCRooms() {}

		public string strRoomName;
		public string strRoomDesc;
		public DateTime dtVAlidFrom;
		public DateTime dtVAlidTo;
		public int intMaxUsers;
		public bool bolRoomEnabled;
	}
}
