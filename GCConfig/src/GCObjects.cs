/*
 * Serializable data holders for chat room settings, room affiliations and video server settings,
 * plus GCCensored, which keeps duplicate-free lists of moderators and VIPs. Only GCCensored has
 * behaviour: it rotates through its moderators with a cursor that is shared by adding, removing
 * and reading under a lock on the moderator list.
 */
using System;
using System.Collections;
using System.Net.Mail;
using System.Security.Cryptography;

using Npgsql;
using NpgsqlTypes;

namespace de.obtatra.groupchat.gcconfig
{
	[Serializable]
	public class GCRoom
	{
		public string strRoomName;
		public string strRoomDesc;
		public DateTime dtVAlidFrom;
		public DateTime dtVAlidTo;
		public DateTime dtVAlidFromTime;
		public DateTime dtVAlidToTime;
		public int intMaxUsers;
		public bool bolRoomEnabled;
		public int intRoomType;
		public string strRoomSalutation;
		
		/// <summary>
		/// Sets nothing, so every field keeps its default: null strings, zero numbers, false and
		/// DateTime.MinValue.
		/// </summary>
		public GCRoom()
		{ 
		   
		}
	}

	[Serializable]
	public class GCRoomAffiliation
	{
		public string strRoomAffiliatin;
		public string strJID;
		public GCRoomAffiliation()
		{ 
		   
		}
	}

	[Serializable]
	public class GCCensored
	{
		ArrayList arrVIP;
		ArrayList arrModerator;
		/// <summary>
		/// Index of the moderator that getNextModerator returns next; kept between 0 and count-1
		/// while the list is non-empty.
		/// </summary>
		int nextModerator;

		//ENTRY CONSTRUCTOR
		public GCCensored( ) 
		{ 
			arrVIP = new ArrayList();
			arrModerator = new ArrayList();
			nextModerator = 0;
		}

		public void removeModerator(string strValue)
		{
			lock(arrModerator){
				arrModerator.Remove(strValue);
				// Removing shrinks the list, so the cursor is reset to keep it in range, and the
				// rotation restarts at the first entry.
				nextModerator = 0;
			}
		}

		public void addModerator(string strValue)
		{
			lock(arrModerator){
				// Skipping duplicates gives each moderator one turn per rotation cycle.
				if (!arrModerator.Contains(strValue)){
					arrModerator.Add(strValue);
				}
			}
		}

		public int countModerator(){ return arrModerator.Count; }

		public string getValueModerator(int index)
		{
			// Takes no lock; an index outside 0 to count-1 throws ArgumentOutOfRangeException.
			return arrModerator[index].ToString();
		}

		public bool hasValueModerator(string strValue)
		{
			return arrModerator.Contains(strValue);
		}

		public void removeVIP(string strValue)
		{
			lock(arrVIP){
				arrVIP.Remove(strValue);
			}
		}

		public void addVIP(string strValue)
		{
			lock(arrVIP){
				if (!arrVIP.Contains(strValue)){
					arrVIP.Add(strValue);
				}
			}
		}

		public int countVIP(){ return arrVIP.Count; }

		public string getValueVIP(int index)
		{
			return arrVIP[index].ToString();
		}

		public bool hasValueVIP(string strValue)
		{
			return arrVIP.Contains(strValue);
		}

		/// <summary>
		/// Round robin: with three moderators, successive calls return entries 0, 1, 2, 0. An empty
		/// list returns "".
		/// </summary>
		public string getNextModerator()
		{
			lock(arrModerator){
				int cnt = arrModerator.Count;

				if (cnt==0)	return "";

				// Reads the slot at nextModerator before advancing it, so the first call after a reset
				// or a removal returns index 0. A removal sets nextModerator to 0 under the same lock,
				// so the index stays below the count; a null entry yields "".
				string item = arrModerator[nextModerator] != null ? arrModerator[nextModerator].ToString() : "" ; 

				// Steps forward until the last index, then wraps to 0.
				if (nextModerator < cnt-1){
					nextModerator += 1;
				} else {
					nextModerator = 0;
				}

				return item;
			}
		}


	}	

	[Serializable]
	public class GCVideo
	{
		public string server;
		public int port;
		public string appname;
		public string scopepw;

		public GCVideo(){ }
	}


}
