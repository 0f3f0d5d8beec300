using System;
using System.Collections;
using System.Data;
using de.obtatra.groupchat.gcconfig;

namespace de.obtatra.groupchat.gcadminserverlib
{

	/// <summary>
	///  * Main Class that handles database calls. All GCAdminServer Web Methods use this class to access admin-related
	///  * DB Stored Procedures and C-Sharp methods.
	///  <p>
	///  * This class should handle all the data that is retrieved from database and this class will work as a liason
	///  * providing information to GCAdminServer's Web Methods.
	/// </summary>

	public class GCAdmin
	{
			// Property declaration for Database connection.
		protected string m_strDBConnectionString = "";



		/// <summary> *
		///  * Constructor for GCAdmin Class
		/// </summary>
		public GCAdmin(string strDBConstring)
		{
			// Stores the given string, but the methods below build their DBConfig from
			// Config.DBConnectionString and do not read this field.
			m_strDBConnectionString = strDBConstring;
		}

		/// <summary> *
		///  * This method calls database stored procedure to retrieve Group Chat Room List.
		///  * It returns ArrayList of GCRoom objects.
		///  * @return an ArrayList of GCRoom objects.
		///  * 
		/// </summary>
		public ArrayList getRoomList()
		{
			// A new DBConfig is built on every call, so no connection state is shared between
			// calls or held by this instance.
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);

			return objDBConfig.getRoomList();
		}

		/// <summary> *
		///  * This method calls database stored procedure to retrieve a particular Group Chat Room.
		///  * It returns ArrayList of GCRoom objects.
		///  * @return an ArrayList of GCRoom objects.
		///  * 
		/// </summary>
		public ArrayList getRoom(string strRoomName)
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);

			return objDBConfig.getRoom(strRoomName);
		}


		/// <summary> *
		///  * This method calls database stored procedure to retrieve User List.
		///  * It returns ArrayList of GCPerson objects.
		///  * @return an ArrayList of GCPerson objects.
		///  * 
		/// </summary>
		public ArrayList getUsers()
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);

			return objDBConfig.getUsers();
		}

		/// <summary> *
		///  * This method calls database stored procedure to retrieve total number of occupants in all
		///  * group chat rooms.
		///  * It returns an integer value, the number of occupants.
		///  * @return number of occupants in all group chat rooms.
		///  * 
		/// </summary>
		public int getAllOccupants()
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);

			return objDBConfig.GetAllOccupants();
		}


		/// <summary> *
		///  * This method calls database stored procedure to retrieve total number of occupants in a particular
		///  * group chat room.
		///  * It returns an integer value, the number of occupants.
		///  * @param strRoomName string value of room in which to search for occupants.
		///  * @return number of occupants in a particular group chat room.
		///  * 
		/// </summary>
		///
		public int getOccupants(string strRoomName)
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			return objDBConfig.GetOccupants(strRoomName);
		}

		/// <summary> *
		///  * This method calls database Stored Procedure and retrieves List of Owner Affiliated Users defined
		///  * for a particular GC Room.
		///  * It returns a list of JIDbare info as ArrayList
		///  * @return an ArrayList of strings.
		///  * @param strRoomName A string value for particular group chat room.
		///  * 
		/// </summary>
		public ArrayList getRoomAffiliation(string strRoomName)
		{

			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);

			return objDBConfig.getRoomAffiliation(strRoomName);
		}

		/// <summary>
		/// Passes the page size and start position unchanged to DBConfig; any range checks on them
		/// happen there.
		/// </summary>
		public ArrayList getUserPagingInfo(int intNumberOfRecords, int intPosition)
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			return objDBConfig.getUserPagingInfo(intNumberOfRecords, intPosition);
		}

		/// <summary>
		/// Takes the same arguments as getUserPagingInfo and forwards them unchanged to
		/// DBConfig.getUserPaging.
		/// </summary>
		public ArrayList getUserPaging(int intNumberOfRecords, int intPosition)
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			return objDBConfig.getUserPaging(intNumberOfRecords, intPosition);
		}

		/// <summary> *
		///  * This method calls database Stored Procedure and updates Room Affiliation between a user and a
		///  * specific group chat room.
		///  *
		///  * No values are returned from this method.
		///  * @param strJidBare JID Bare of user as a string value.
		///  * @param intAffiliation integer value of Affiliation. See GCRoomConstant class definition for more details.
		///  * 
		/// </summary>
		public void setRoomAffiliation(string strRoomName, string strJidBare, int intAffiliation, int intDeleteOption)
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			// The delete option is passed through untouched; how it combines with the affiliation
			// value is decided in DBConfig.
			objDBConfig.setRoomAffiliation(strRoomName, strJidBare, intAffiliation, intDeleteOption);
		}

		/// <summary> *
		///  * This method calls database Stored Procedure and adds a new group chat room.
		///  * No values are returned from this method.
		///  * @param objRoom GCRoom type object.
		///  * 
		/// </summary>
		public void addRoom(GCRoom objRoom)
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			objDBConfig.addRoom(objRoom);
		}

		/// <summary> *
		///  * This method calls database Stored Procedure and updates an existing group chat room.
		///  * No values are returned from this method.
		///  * @param objRoom GCRoom type object.
		///  * 
		/// </summary>
		public void changeRoom(GCRoom objRoom)
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			objDBConfig.changeRoom(objRoom);
		}

		/// <summary> *
		///  * This method calls database Stored Procedure and deletes a group chat room from database.
		///  * No values are returned from this method.
		///  * @param strRoomName Group Chat Room name as a string value.
		///  *
		/// </summary>
		public void deleteRoom(string strRoomName)
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			objDBConfig.deleteRoom(strRoomName);
		}

		/// <summary> *
		///  * This method calls database Stored Procedure and updates existing user or adds a new user.
		///  * No values are returned from this method.
		///  * @param strUsername user id as a string value.
		///  * @param strPassword password in string value.
		///  * @param strDefaultAffiliation string value for default affiliation.
		///  * 
		/// </summary>
		public void addUser(string strUsername, string strPassword, string strDefaultAffiliation)
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			objDBConfig.addUser(strUsername, strPassword, strDefaultAffiliation);
		}

		/// <summary> *
		///  * This method calls database Stored Procedure and deletes a user from the database.
		///  * No values are returned from this method.
		///  * @param strUsername user id as a string value.
		///  * 
		/// </summary>
		public void deleteUser(string strUsername)
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			objDBConfig.deleteUser(strUsername);
		}


		/// <summary> *
		///  * This method calls database Stored Procedure and sets user to a server operator.
		///  * No values are returned from this method.
		///  * @param strUsername user id as a string value.
		///  * 
		/// </summary>
		public void setOperatorStatus(string strUsername)
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			objDBConfig.setOperatorStatus(strUsername);
		}


		/// <summary> *
		///  * This method calls database Stored Procedure and deletes Server Operator status on a user.
		///  * No values are returned from this method.
		///  * @param strUsername user id as a string value.
		///  * 
		/// </summary>
		public void deleteOperatorStatus(string strUsername)
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			objDBConfig.deleteOperatorStatus(strUsername);
		}

		/// <summary> *
		///  * This method calls database Stored Procedure and creates a contact list relationship between two users.
		///  * No values are returned from this method.
		///  * @param strUserName1 string value for first user.
		///  * @param strUserName2 string value for second user.
		///  * 
		/// </summary>
		public void addContactListRelation(string strUserName1, string strUserName2)
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			// The third argument is always an empty string here, so callers of this method cannot
			// supply a value for it.
			objDBConfig.addContactListDouble(strUserName1, strUserName2, "");
		}


		/// <summary> *
		///  * This method calls database Stored Procedure and deletes an existing contact list relationship between two users.
		///  * No values are returned from this method.
		///  * @param strUserName1 string value for first user.
		///  * @param strUserName2 string value for second user.
		///  * 
		/// </summary>
		public void deleteContactListRelation(string strUserName1, string strUserName2)
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			objDBConfig.deleteContactListDouble(strUserName1, strUserName2);
		}

		/// <summary> *
		///  * This method calls database Stored Procedure and updates Avatar information for the user.
		///  * No values are returned from this method.
		///  * @param strUsername user id as a string value.
		///  * @param strAvatarUrl string value of Avatar URL
		///  * @param intMimeType integer type for Avatar's MIME type, see GCUserConstant for more details.
		///  * @return n/a.
		///  * 
		/// </summary>
		public void setAvatar(string strUsername, string strAvatarUrl, int intMimeType)
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			objDBConfig.setAvatar(strUsername, strAvatarUrl, intMimeType);
		}

		/// <summary> *
		///  * This method returns an integer value of Jabber Server Port
		///  * @return integer value of port number read from gcconfig.xml
		/// </summary>
		public int getJabberServerPort()
		{
			// If the configured port is text that is not a whole number, the conversion throws
			// instead of returning a default.
			return Convert.ToInt32(Config.JabberServerPort);
		}

		/// <summary> *
		///  * This method returns Jabber Domain for JabberGC server that is running, in string value.
		///  * @return string value of Jabber server that is running, read from gcconfig.xml
		/// </summary>
		public string getJidDomain()
		{
			return Config.ServerName;
		}


		/// <summary> *
		///  * This method sets a new value to Jabber Domain (a value in gcconfig.xml and database).
		///  * @param strJidDomain JabberID Domain that user wishes to set.
		/// </summary>
		public void setJidDomain(string strJidDomain)
		{
			// The in-memory setting is changed before the database write, so it stays changed even
			// if the write throws. The same order holds in every setter below.
			Config.ServerName = strJidDomain;
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			objDBConfig.setJidDomain(strJidDomain);
		}

		public void forceServiceRestart()
		{
			// Hands the restart off to Config. This class keeps no state of its own that a restart
			// would need to reset.
			Config.forceServiceRestart();
		}

		/// <summary> *
		///  * This method returns string value for Jabber Server's User Listing mode.
		///  * Jabber server may be in mode 'open' or 'closed'
		///  * @return string value of the user listing.
		/// </summary>
		public string getUserListMode()
		{
			return Config.UserListMode;
		}


		/// <summary> *
		///  * This method sets user listing mode (a value in gcconfig.xml and database).
		///  * @param strUserListMode User listing mode as a string value.
		/// </summary>
		public void setUserListMode(string strUserListMode)
		{
			Config.UserListMode = strUserListMode;
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);

			// The mode itself is always stored first. The role key is then written only when the
			// mode matches one of the three known values.
			objDBConfig.setConfigs(ConfigKeyLookup.GetUserListModeKey(), strUserListMode);
			// These are plain string equality checks, so case matters. A mode that matches none of
			// the three leaves the role key as it was.
			if (strUserListMode == ConfigKeyLookup.GetFirstUserListModeValue())
			{
				objDBConfig.setConfigs(ConfigKeyLookup.GetUserListRoleKey(), ConfigKeyLookup.GetUserListAllValue());
			}

			// The second and third modes both store the same restricted role value. Only the first
			// mode stores the "all" value.
			if (strUserListMode == ConfigKeyLookup.GetSecondUserListModeValue())
			{
				objDBConfig.setConfigs(ConfigKeyLookup.GetUserListRoleKey(), ConfigKeyLookup.GetUserListRestrictedValue());
			}
			if (strUserListMode == ConfigKeyLookup.GetThirdUserListModeValue())
			{
				objDBConfig.setConfigs(ConfigKeyLookup.GetUserListRoleKey(), ConfigKeyLookup.GetUserListRestrictedValue());
			}

		}

		/// <summary> *
		///  * This method returns string value for Jabber Server's Authentication mode.
		///  * Jabber server may be in mode 'internal', 'external' or 'mixed'
		///  * @return string value of Authentication Mode.
		/// </summary>

		public string getAuthType()
		{
			return Config.AuthenticationMode;
		}

		/// <summary> *
		///  * This method sets authentication mode (a value in gcconfig.xml and database)
		///  * @param strAuthType authentication type as a string value.
		/// </summary>

		public void setAuthType(string strAuthType)
		{
			Config.AuthenticationMode = strAuthType;
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);

			objDBConfig.setConfigs(ConfigKeyLookup.GetAuthenticationModeKey(), strAuthType);
		}

		/// <summary> *
		///  * This method sets external authentication URL (a value in gcconfig.xml and database)
		///  * @param strAuthURL external authentication URL as a string value.
		/// </summary>
		public void setExternalAuthURL(string strAuthURL)
		{
			Config.AllowExternalMixedAuthURL = strAuthURL;
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);

			objDBConfig.setConfigs(ConfigKeyLookup.GetExternalAuthUrlKey(), strAuthURL);
		}

		/// <summary> *
		///  * This method returns string value for external authentication URL
		///  * gcconfig.xml file's call is overridden by database call, returns value from DB.
		///  * @return string value for external authentication URL
		/// </summary>

		public string getExternalAuthURL()
		{
			return Config.AllowExternalMixedAuthURL;
		}


		/// <summary> *
		///  * This method sets external avatar URL (a value in gcconfig.xml and database)
		///  * @param strAvatarURL external avatar URL as a string value.
		/// </summary>
		public void setExternalAvatarURL(string strAvatarURL)
		{
			Config.ExternalAvatarHandlerURL = strAvatarURL;
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);

			objDBConfig.setConfigs(ConfigKeyLookup.GetExternalAvatarUrlKey(), strAvatarURL);
		}


		/// <summary> *
		///  * This method returns string value for external avatar URL
		///  * gcconfig.xml file's call is overridden by database call, returns value from DB.
		///  * @return string value for external avatar URL
		/// </summary>

		public string getExternalAvatarURL()
		{
			return Config.ExternalAvatarHandlerURL;
		}


		/// <summary> *
		///  * This method returns integer value for Authentication timeout value.
		///  * @return timeout value in milliseconds as integer value
		/// </summary>
		public int getAuthTimeout()
		{
			return Config.AuthTimeOut;
		}

		/// <summary> *
		///  * This method sets integer value for Authentication timeout value.
		///  * @param intTimeout authentication timeout value in milliseconds as integer value.
		/// </summary>

		public void setAuthTimeout(int intTimeout)
		{
			Config.AuthTimeOut = intTimeout;
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);

			// Integer settings are stored as their decimal text, so a value of 30 is written as
			// "30".
			objDBConfig.setConfigs(ConfigKeyLookup.GetAuthTimeoutKey(), intTimeout.ToString());
		}

		/// <summary> *
		///  * This method returns GC message history size.
		///  * @return a number of messages to be kept in memory.
		/// </summary>
		public int getMessageHistory()
		{
			return Config.MessageHistory;
		}

		/// <summary> *
		///  * This method sets message history queue (number of message obects kept in memory)
		///  * @param intMessageHistory number of message to be kept in memory at one time, as a integer value.
		/// </summary>

		public void setMessageHistory(int intMessageHistory)
		{
			Config.MessageHistory = intMessageHistory;
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			objDBConfig.setConfigs(ConfigKeyLookup.GetMessageHistoryKey(), intMessageHistory.ToString());
		}

		/// <summary> *
		///  * This method returns the number of seconds before stored message objects get removed
		///  * @return intMessageTimeOut integer value for the number of seconds to hold message in memory, stored messages
		///  * past this time will be removed from memory
		/// </summary>
		public int getMessageTimeOut()
		{
			return Config.MessageTimeOut;
		}

		/// <summary> *
		///  * This method sets the value for the number of seconds to hold message object in memory before they get removed
		///  *
		/// </summary>
		public void setMessageTimeOut(int intMessageTimeOut)
		{
			Config.MessageTimeOut = intMessageTimeOut;
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			objDBConfig.setConfigs(ConfigKeyLookup.GetMessageTimeoutKey(), intMessageTimeOut.ToString());

		}

		/// <summary> *
		///  * This method returns user timout value in seconds.
		///  * @return intIdleTimeout idle timeout value in seconds as an integer value.
		/// </summary>

		public int getIdleTimeout()
		{
			return Config.IdleTimeOut;
		}

		/// <summary> *
		///  * This method sets user time out in seconds
		///  * @param intIdleTimeout A value in seconds as a integer value.
		/// </summary>
		public void setIdleTimeout(int intIdleTimeout)
		{
			Config.IdleTimeOut = intIdleTimeout;
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			objDBConfig.setConfigs(ConfigKeyLookup.GetIdleTimeoutKey(), intIdleTimeout.ToString());
		}

		/// <summary> *
		///  * This method checks boolean value for auth fall back when allowed authentication fails.
		///  * This property is only valid for 'mixed' authentication mode.
		///  * In mixed mode, if auth type is mixed and external external first is set to 1 (true),
		///  * and if external authentication fails, internal authentication will be used.
		///  * If External Authentication is set to use for all registration, then this
		///  * property no longer applies.
		///  * This method checks if this external_fail_fall_back_to_internal property for its boolean value.
		///  * @return bolValue true or false
		/// </summary>
		public bool isAuthFallbackAllowed()
		{
			return Config.isFallbackAuthAllowed;
		}

		/// <summary> *
		///  * This method allows or dis-allows  authentication to fall back on internal authentication when external authentication fails.
		///  * This method allows or denies for XEP0077 registration.
		///  * This property is only used if authentication mode is set to 'mixed'
		///  * @param bolValue boolean value for external_fail_fall_back_to_internal property.
		/// </summary>
		public void allowAuthFallback(bool bolValue)
		{
			Config.isFallbackAuthAllowed = bolValue;
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			// Booleans are stored as "1" or "0". Convert.ToInt32(true) gives 1, which becomes "1".
			objDBConfig.setConfigs(ConfigKeyLookup.GetFallbackAuthAllowedKey(), Convert.ToInt32(bolValue).ToString());
		}

		/// <summary> *
		///  * This method checks boolean value for external avatar URL in database.
		///  * @return boolean value, true if external avatar URL is used.
		/// </summary>
		public bool isExternalAvatarsAllowed()
		{

			return Config.isExternalAvatarsAllowed;
		}


		/// <summary> *
		///  * This method allows or dis-allows external avatars in Jabber server.
		///  * @param bolValue boolean type value to be set in database
		/// </summary>

		public void allowExternalAvatars(bool bolValue)
		{
			Config.isExternalAvatarsAllowed = bolValue;
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);

			// Stored as "1" or "0", in the same way as the fallback flag.
			objDBConfig.setConfigs(ConfigKeyLookup.GetExternalAvatarsAllowedKey(), Convert.ToInt32(bolValue).ToString());
		}

		/// <summary> *
		///  * This method checks for boolean value of Server to Server function on Jabber Server.
		///  * @return s2s_enabled property of gcconfig.xml, true or false balue.
		/// </summary>
		public bool isS2SAllowed()
		{
			return Config.S2SEnabled;
		}

		/// <summary> *
		///  * This method allows or dis-allows JabberGC's Server to Server functionality.
		///  * @param bolValue boolean value for s2s_function
		/// </summary>
		public void allowS2S(bool bolValue)
		{
			Config.S2SEnabled = bolValue;
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			// Stored as "1" or "0". Only the flag changes here; the S2S port is set on its own
			// through setS2SPort.
			objDBConfig.setConfigs(ConfigKeyLookup.GetS2SEnabledKey(), Convert.ToInt32(bolValue).ToString());
		}

		/// <summary> *
		///  * This method checks for foreign_user_allow property in gcconfig.xml (DB gc_config table) file.
		///  * Generally used for S2S connections.
		///  * @return boolean value true or false.
		/// </summary>
		public bool isForeignClientAllowed()
		{
			return Config.ForeignClientAllow;
		}

		/// <summary> *
		///  * This method allows foreign clients (clients of other Jabber servers on the Internet) to communicate with registered clients.
		///  * @param bolValue false or true.
		/// </summary>
		public void allowForeignClient(bool bolValue)
		{
			Config.ForeignClientAllow = bolValue;
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);

			objDBConfig.setConfigs(ConfigKeyLookup.GetForeignClientAllowKey(), Convert.ToInt32(bolValue).ToString());
		}

		/// <summary> *
		///  * This method return S2S port number in int.
		///  * @returns int port value from gcconfig.xml file (DB gc_config table).
		/// </summary>
		public int getS2SPort()
		{
			return Config.S2SPort;
		}

		/// <summary> *
		///  * This method sets S2S port value in gcconfig.xml file and database.
		///  * @param intS2SPort Port number to set for Jabber Server in integer format.
		/// </summary>
		public void setS2SPort(int intS2SPort)
		{
			Config.S2SPort = intS2SPort;
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			// The port is stored as decimal text. No range check is made here, so values outside
			// 0–65535 are passed on unchanged.
			objDBConfig.setConfigs(ConfigKeyLookup.GetS2SPortKey(), intS2SPort.ToString());
		}

		/// <summary> *
		///  * This method returns chat log from database chat log table. Can be used for a specific
		///  * room or for all rooms.
		///  * @param intNumberOfRecords int value for number of records the caller wants to return from SP.
		///  * @param intPosition int value for the starting position of message log.
		///  * @param FromDate date value for the starting date to retrieve log.
		///  * @param ToDate date value for the ending date to retrieve log.
		///  * @param FromTime time value for the starting time to retrieve log.
		///  * @param ToTime time value for the ending time to retrieve log.
		///  * @param strJidOrNick string value for either Node Name or Jabber ID for user.
		///  * @param bolJid boolean value for Jid request. True if strJidOrNick is a JID.
		///  * @param strRoomName string value for room name to retrieve message log for a particular room.
		///  * @param strBodyContent string value for body content of message.
		///  * @return dsLog Dataset .NET object containing requested data.
		/// </summary>
		public DataSet getChatLog(int intNumberOfRecords, int intPosition, DateTime FromDate, DateTime ToDate, DateTime FromTime, DateTime ToTime, string strJidOrNick, bool bolJid, string strRoomName, string strBodyContent)
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);
			// All filters, paging and date/time arguments go to DBConfig unchanged.
			// FromDate/ToDate and FromTime/ToTime are separate DateTime values, and DBConfig
			// decides how to combine them.
			return objDBConfig.getChatLog(intNumberOfRecords, intPosition, FromDate, ToDate, FromTime, ToTime, strJidOrNick, bolJid, strRoomName, strBodyContent);
		}

		/// <summary> *
		///  * This method returns chat log from database chat log table. Can be used for a specific
		///  * room or for all rooms.
		///  * @param FromDate date value for the starting date to retrieve log.
		///  * @param ToDate date value for the ending date to retrieve log.
		///  * @param FromTime time value for the starting time to retrieve log.
		///  * @param ToTime time value for the ending time to retrieve log.
		///  * @param strJidOrNick string value for either Node Name or Jabber ID for user.
		///  * @param bolJid boolean value for Jid request. True if strJidOrNick is a JID.
		///  * @param strRoomName string value for room name to retrieve message log for a particular room.
		///  * @param strBodyContent string value for body content of message.
		///  * @return dsLog Dataset .NET object containing requested data.
		/// </summary>
		public DataSet getChatLogAll(DateTime FromDate, DateTime ToDate, DateTime FromTime, DateTime ToTime, string strJidOrNick, bool bolJid, string strRoomName, string strBodyContent)
		{
			DBConfig objDBConfig = new DBConfig(Config.DBConnectionString);

			// Same filters as getChatLog but with no paging arguments, so DBConfig determines how
			// much is returned.
			return objDBConfig.getChatLogAll(FromDate, ToDate, FromTime, ToTime, strJidOrNick, bolJid, strRoomName, strBodyContent);
		}
	}

    /// <summary>
    /// Holds config keys and user-list values as one XOR-masked byte table. Each getter decodes a
    /// fixed (offset, length) slice of it as UTF-16.
    /// </summary>
    internal sealed class ConfigKeyLookup
    {
        /// <summary>
        /// Decoded in place once by the static constructor. Every getter reads this already-decoded
        /// array.
        /// </summary>
        internal static byte[] EncodedData;
        internal static System.Text.Encoding TextEncoding;
        static ConfigKeyLookup()
        {
            // The table must be unmasked before TextEncoding is set, and before any getter runs.
            // The static constructor ensures both happen before first use.
            EncodedData = XorWithIndex(new byte[]{
83, 1, 48, 3, 87, 5, 86, 7, 103, 9, 120, 11, 120, 13, 91, 15, 99, 17, 119, 19, 102, 21, 90, 23, 113, 25, 105, 27, 
104, 29, 83, 31, 79, 33, 70, 35, 65, 37, 107, 39, 77, 41, 89, 43, 95, 45, 79, 47, 87, 49, 87, 51, 124, 53, 95, 55, 
75, 57, 78, 59, 83, 61, 76, 63, 57, 65, 18, 67, 49, 69, 36, 71, 36, 73, 35, 75, 47, 77, 30, 79, 53, 81, 32, 83, 
39, 85, 57, 87, 54, 89, 59, 91, 48, 93, 12, 95, 15, 97, 17, 99, 16, 101, 3, 103, 26, 105, 57, 107, 94, 109, 61, 111, 
53, 113, 28, 115, 21, 117, 20, 119, 20, 121, 31, 123, 24, 125, 61, 127, 239, 129, 239, 131, 233, 133, 243, 135, 230, 137, 227, 139, 
248, 141, 247, 143, 249, 145, 225, 147, 210, 149, 247, 151, 244, 153, 246, 155, 254, 157, 255, 159, 195, 161, 201, 163, 229, 165, 211, 167, 
220, 169, 194, 171, 237, 173, 194, 175, 220, 177, 221, 179, 195, 181, 211, 183, 220, 185, 139, 187, 249, 189, 208, 191, 161, 193, 160, 195, 168, 197, 
163, 199, 141, 201, 178, 203, 184, 205, 171, 207, 162, 209, 188, 211, 181, 213, 186, 215, 153, 217, 172, 219, 189, 221, 170, 223, 129, 225, 144, 227, 172, 229, 
135, 231, 134, 233, 142, 235, 128, 237, 139, 239, 130, 241, 161, 243, 129, 245, 134, 247, 136, 249, 149, 251, 142, 253, 138, 255, 77, 1, 103, 3, 119, 5, 117, 7, 
105, 9, 109, 11, 105, 13, 90, 15, 121, 17, 127, 19, 113, 21, 89, 23, 109, 25, 110, 27, 44, 29, 95, 31, 85, 33, 86, 35, 76, 37, 67, 39, 70, 41, 
94, 43, 69, 45, 77, 47, 81, 49, 70, 51, 93, 53, 89, 55, 86, 57, 119, 59, 83, 61, 90, 63, 37, 65, 3, 67, 49, 69, 50, 71, 32, 73, 30, 75, 
37, 77, 35, 79, 53, 81, 29, 83, 33, 85, 34, 87, 29, 89, 34, 91, 40, 93, 59, 95, 18, 97, 12, 99, 5, 101, 10, 103, 41, 105, 28, 107, 13, 109, 
26, 111, 17, 113, 0, 115, 60, 117, 23, 119, 22, 121, 30, 123, 16, 125, 27, 127, 242, 129, 215, 131, 214, 133, 202, 135, 206, 137, 229, 139, 254, 141, 235, 143, 
249, 145, 245, 147, 250, 149, 213, 151, 244, 153, 243, 155, 249, 157, 240, 159, 212, 161, 227, 163, 200, 165, 202, 167, 199, 169, 221, 171, 237, 173, 194, 175, 220, 177, 
221, 179, 195, 181, 243, 183, 192, 185, 206, 187, 217, 189, 204, 191, 174, 193, 163, 195, 168, 197, 139, 199, 161, 201, 178, 203, 169, 205, 170, 207, 145, 209, 167, 211, 
160, 213, 190, 215, 141, 217, 136, 219, 144, 221, 151, 223, 132, 225, 142, 227, 129, 229, 178, 231, 129, 233, 135, 235, 137, 237, 161, 239, 133, 241, 134, 243});
            // Encoding.Unicode is little-endian UTF-16, two bytes per character. So every offset
            // and length below must be even. For example, length 14 is 7 characters.
            TextEncoding = System.Text.Encoding.Unicode;
        }
        internal static string GetS2SPortKey()
        {
            // Offsets and lengths are byte counts into the decoded table. A slice that runs past
            // the array end throws ArgumentOutOfRangeException.
            return TextEncoding.GetString(EncodedData, 0, 14);
        }
        internal static string GetForeignClientAllowKey()
        {
            // The slices are not in declaration order. When adding or changing an entry, check
            // that it does not overlap a neighbouring slice.
            return TextEncoding.GetString(EncodedData, 392, 36);
        }
        internal static string GetS2SEnabledKey()
        {
            return TextEncoding.GetString(EncodedData, 106, 20);
        }
        internal static string GetExternalAvatarsAllowedKey()
        {
            return TextEncoding.GetString(EncodedData, 188, 54);
        }
        internal static string GetFallbackAuthAllowedKey()
        {
            return TextEncoding.GetString(EncodedData, 144, 42);
        }
        internal static string GetIdleTimeoutKey()
        {
            return TextEncoding.GetString(EncodedData, 478, 22);
        }
        internal static string GetMessageTimeoutKey()
        {
            return TextEncoding.GetString(EncodedData, 256, 28);
        }
        internal static string GetMessageHistoryKey()
        {
            return TextEncoding.GetString(EncodedData, 38, 28);
        }
        internal static string GetAuthTimeoutKey()
        {
            return TextEncoding.GetString(EncodedData, 322, 22);
        }
        internal static string GetExternalAvatarUrlKey()
        {
            return TextEncoding.GetString(EncodedData, 344, 48);
        }
        internal static string GetExternalAuthUrlKey()
        {
            return TextEncoding.GetString(EncodedData, 428, 50);
        }
        internal static string GetAuthenticationModeKey()
        {
            return TextEncoding.GetString(EncodedData, 286, 36);
        }
        internal static string GetUserListModeKey()
        {
            return TextEncoding.GetString(EncodedData, 14, 24);
        }
        internal static string GetFirstUserListModeValue()
        {
            // Compared by exact string equality in setUserListMode, so these bytes must match the
            // stored mode text exactly.
            return TextEncoding.GetString(EncodedData, 66, 12);
        }
        internal static string GetUserListRoleKey()
        {
            return TextEncoding.GetString(EncodedData, 78, 28);
        }
        internal static string GetUserListAllValue()
        {
            // A 2-byte slice is a single UTF-16 character.
            return TextEncoding.GetString(EncodedData, 284, 2);
        }
        internal static string GetSecondUserListModeValue()
        {
            return TextEncoding.GetString(EncodedData, 242, 14);
        }
        internal static string GetUserListRestrictedValue()
        {
            // Also a single character. The second and third list modes both store this value.
            return TextEncoding.GetString(EncodedData, 186, 2);
        }
        internal static string GetThirdUserListModeValue()
        {
            return TextEncoding.GetString(EncodedData, 126, 18);
        }
        /// <summary>
        /// Changes the passed array itself and returns the same array, not a copy.
        /// </summary>
        internal static byte[] XorWithIndex(byte[] data)
        {
            for (int index = 0; index < data.Length; index++)
            {
                // The XOR uses only the low 8 bits of the index, because the cast to byte drops
                // the rest. Index 256 masks with 0 and index 257 with 1, so the mask pattern
                // repeats every 256 bytes.
                data[index] = ((byte)(data[index] ^ index));
            }
            return data;
        }
    }
}
