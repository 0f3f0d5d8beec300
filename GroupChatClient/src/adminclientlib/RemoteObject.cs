namespace de.obtatra.groupchat.adminclientlib
{
	using System;
	using System.Collections;
	using System.Data;
	using de.obtatra.groupchat.gcconfig;

	/// <summary>
	/// This class implements all remote functions.
	/// </summary>
	[Serializable()]
		[System.Runtime.Remoting.Metadata.SoapType(XmlNamespace = "http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server/ServerLib%2C%20Version%3D1.0.1976.15587%2C%20Culture%3Dneutral%2C%20PublicKeyToken%3Dnull", XmlTypeNamespace = "http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server/ServerLib%2C%20Version%3D1.0.1976.15587%2C%20Culture%3Dneutral%2C%20PublicKeyToken%3Dnull")]
	public class RemoteObject : System.MarshalByRefObject
	{
		/// <summary>
		/// This method gets called to retrieve the affiliations of a special room.
		/// </summary>
		/// <param name="strRoomName">Name of the room whose affiliations should be returned.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getRoomAffiliation")]
		public ArrayList getRoomAffiliation(string strRoomName)
		{
			// On a local instance this returns null. Callers reaching the server through a
			// remoting proxy get the server's list instead. Either way, check for null before
			// iterating.
			return null;
		}
		/// <summary>
		/// This method sets the affiliation for a special JID in a room.
		/// Thus a special user can be banned or become member or admin.
		/// </summary>
		/// <param name="strRoomName">Name of the affected room.</param>
		/// <param name="strJidBare">JID which should be given an affiliation.</param>
		/// <param name="intAffiliation">Affiliation value (from GCRoom class).</param>
		/// <param name="intDeleteOption">Defines which JID attribute should be checked for deletion.</param>
		/// <c>0</c> delete affiliation for JID with no resource id, <c>1</c> deletes affiliation for a bare jid (only the exact matching jid),
		/// <c>2</c> deletes affiliation for full jids (jid with resource)
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#setRoomAffiliation")]
		public void setRoomAffiliation(string strRoomName,string strJidBare,int intAffiliation,int intDeleteOption)
		{
		}
		/// <summary>
		/// This method gets called to return a complete list of all existing rooms.
		/// </summary>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getRoomList")]
		public ArrayList getRoomList()
		{
			// Null on a local instance, so callers must not assume an empty list.
			return null;
		}
		/// <summary>
		/// This method gets called to return properties of one special room.
		/// </summary>
		/// <param name="strRoomName">Name of the room to get properties for.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getRoom")]
		public ArrayList getRoom(string strRoomName)
		{
			// The room's properties come back as an untyped ArrayList. Callers must know the
			// element order and cast each entry themselves.
			return null;
		}
		/// <summary>
		/// This method gets called to return a list of users on the jabber server. 
		/// </summary>
		/// <returns>An ArrayList with all registered users</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getUsers")]
		public ArrayList getUsers()
		{
			// Null on a local instance, so guard before enumerating the user list.
			return null;
		}
		/// <summary>
		/// Gets called to get the amount of occupants in all rooms. 
		/// </summary>
		/// <returns>Number of occupants of all rooms</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getAllOccupants")]
		public Int32 getAllOccupants()
		{
			// Zero here cannot be told apart from a server that really has no occupants.
			return 0;
		}
		/// <summary>
		/// Gets called to get the amount of occupants in a certain room. 
		/// </summary>
		/// <param name="strRoomName">Name of the room</param>
		/// <returns>Number of occupants of a certain room</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getOccupants")]
		public Int32 getOccupants(string strRoomName)
		{
			// Zero is returned for any room name on a local instance, including names that do not
			// exist.
			return 0;
		}
		/// <summary>
		/// Creates a new room. 
		/// </summary>
		/// <param name="objRoom">A GCRoom object that contains all necessary properties to create a room on the server.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#AddRoom")]
		public void addRoom(GCRoom objRoom)
		{
		}
		/// <summary>
		/// Gets called to change a room on the server. 
		/// </summary>
		/// <param name="objRoom">A GCRoom object which contains all room settings</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#changeRoom")]
		public void changeRoom(GCRoom objRoom)
		{
		}
		/// <summary>
		/// Deletes a room on the server. 
		/// </summary>
		/// <param name="strRoomName">Name of the room to delete</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#deleteRoom")]
		public void deleteRoom(string strRoomName)
		{
		}
		/// <summary>
		/// Gets the Jabber server port on which the service has logged in.
		/// </summary>
		/// <returns>Port on which the service has logged in (server port)</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getJabberServerPort")]
		public Int32 getJabberServerPort()
		{
			// Zero is not a usable port. Treat it as "unknown" rather than connecting to it.
			return 0;
		}
		/// <summary>
		/// Gets the Jabber server host on which the service has logged in.
		/// </summary>
		/// <returns>Host on which the service has logged in (server host)</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getJabberServerHost")]
		public string getJabberServerHost()
		{
			// Null on a local instance, so check the host before building a connection string from
			// it.
			return null;
		}

		/// <summary>
		/// Gets the Jabber server domain on which the service has logged in.
		/// </summary>
		/// <returns>domain on which the service has logged in (server domain)</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getJidDomain")]
		public string getJidDomain()
		{
			// Null on a local instance. Compare domains with a null check first.
			return null;
		}
		/// <summary>
		/// Sets the Jabber server domain on which the service should login.
		/// </summary>
		/// <param name="strJidDomain">domain on which the service should login (server domain)</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#setJidDomain")]
		public void setJidDomain(string strJidDomain)
		{
		}
		/// <summary>
		/// Validates a given product key.
		/// </summary>
		/// <param name="strProductKey">Product key to validate</param>
		/// <returns>true if the product key is valid</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#isValidProductKey")]
		public bool isValidProductKey(string strProductKey)
		{
			// False on a local instance, so every key is reported as invalid unless the call
			// reaches the server.
			return false;
		}
		/// <summary>
		/// Restarts the service.
		/// </summary>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#forceServiceRestart")]
		public void forceServiceRestart()
		{
		}
		/// <summary>
		/// Gets the user list mode, how to retrieve the users of the application.
		/// </summary>
		/// <returns>A string value with the user list mode.</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getUserListMode")]
		public string getUserListMode()
		{
			// The mode comes back as a free-form string. Null must be handled as "not set".
			return null;
		}
		/// <summary>
		/// Sets the user list mode, how to retrieve the users of the application.
		/// </summary>
		/// <param name="strUserListMode">Parameter with the user list mode connection.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#setUserListMode")]
		public void setUserListMode(string strUserListMode)
		{
		}
		/// <summary>
		/// Gets the authentication type of the application.
		/// </summary>
		/// <returns>A string value with the authentication type.</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getAuthType")]
		public string getAuthType()
		{
			// The authentication type is a plain string with no enumeration, so callers must
			// compare values exactly.
			return null;
		}
		/// <summary>
		/// Sets the authentication type of the application.
		/// </summary>
		/// <param name="strAuthType">Parameter with the authentication type.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#setAuthType")]
		public void setAuthType(string strAuthType)
		{
		}
		/// <summary>
		/// Sets the external auth. URL of the application.
		/// </summary>
		/// <param name="strAuthURL">Parameter with the external auth. URL.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#setExternalAuthURL")]
		public void setExternalAuthURL(string strAuthURL)
		{
		}
		/// <summary>
		/// Gets the external auth. URL of the application.
		/// </summary>
		/// <returns>A string value with the external auth. URL.</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getExternalAuthURL")]
		public string getExternalAuthURL()
		{
			// Null on a local instance. Guard before parsing this as a URL.
			return null;
		}
		/// <summary>
		/// Sets the external Avatar URL of the application.
		/// </summary>
		/// <param name="strAvatarURL">Parameter with the external Avatar URL.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#setExternalAvatarURL")]
		public void setExternalAvatarURL(string strAvatarURL)
		{
		}

		/// <summary>
		/// Gets the external Avatar URL of the application.
		/// </summary>
		/// <returns>A string value with the external Avatar URL.</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getExternalAvatarURL")]
		public string getExternalAvatarURL()
		{
			// Null on a local instance. This URL is only meaningful when isExternalAvatarsAllowed
			// returns true.
			return null;
		}
		/// <summary>
		/// Gets the authentication timeout of the application.
		/// </summary>
		/// <returns>An integer value with the authentication timeout.</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getAuthTimeout")]
		public Int32 getAuthTimeout()
		{
			// The timeout has no unit in this signature. Zero is returned on a local instance and
			// must not be read as "no timeout".
			return 0;
		}
		/// <summary>
		/// Gets the message history of the application.
		/// </summary>
		/// <returns>An integer value with the message history.</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getMessageHistory")]
		public Int32 getMessageHistory()
		{
			// The history value is an integer count or limit set through setMessageHistory. Zero
			// is also what a local instance returns.
			return 0;
		}
		/// <summary>
		/// Gets the message timeout of the application.
		/// </summary>
		/// <returns>An integer value with the message timeout.</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getMessageTimeOut")]
		public Int32 getMessageTimeOut()
		{
			// Note the capital O in TimeOut. The SoapAction names below must match it exactly, or
			// the call will not bind on the server.
			return 0;
		}
		/// <summary>
		/// Sets the authentication timeout of the application.
		/// </summary>
		/// <param name="intTimeout">Parameter with the authentication timeout.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#setAuthTimeout")]
		public void setAuthTimeout(Int32 intTimeout)
		{
		}
		/// <summary>
		/// Sets the message history of the application.
		/// </summary>
		/// <param name="intMessageHistory">Parameter with the message history.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#setMessageHistory")]
		public void setMessageHistory(Int32 intMessageHistory)
		{
		}
		/// <summary>
		/// Sets the message timeout of the application.
		/// </summary>
		/// <param name="intMessageTimeOut">Parameter with the message timeout.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#setMessageTimeOut")]
		public void setMessageTimeOut(Int32 intMessageTimeOut)
		{
		}
		/// <summary>
		/// Gets the idle timeout of the application.
		/// </summary>
		/// <returns>An integer value with the idle timeout.</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getIdleTimeout")]
		public Int32 getIdleTimeout()
		{
			// Zero is returned on a local instance. The matching setter accepts any Int32,
			// including zero and negatives, without a check here.
			return 0;
		}
		/// <summary>
		/// Sets the idle timeout of the application.
		/// </summary>
		/// <param name="intIdleTimeout">Parameter with the idle timeout.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#setIdleTimeout")]
		public void setIdleTimeout(Int32 intIdleTimeout)
		{
		}
		/// <summary>
		/// Gets the auth. fallback flag of the application.
		/// </summary>
		/// <returns>A bool value with the auth. fallback flag.</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#isAuthFallbackAllowed")]
		public bool isAuthFallbackAllowed()
		{
			// False on a local instance, so fallback looks disabled unless the value comes from
			// the server.
			return false;
		}
		/// <summary>
		/// Sets the auth. fallback flag of the application.
		/// </summary>
		/// <param name="bolValue">Parameter with the auth. fallback flag.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#allowAuthFallback")]
		public void allowAuthFallback(bool bolValue)
		{
		}
		/// <summary>
		/// Gets the external avatar flag of the application.
		/// </summary>
		/// <returns>A bool value with the external avatar flag.</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#isExternalAvatarsAllowed")]
		public bool isExternalAvatarsAllowed()
		{
			// False on a local instance. This flag governs whether getExternalAvatarURL is
			// relevant.
			return false;
		}
		/// <summary>
		/// Sets the external avatar flag of the application.
		/// </summary>
		/// <param name="bolValue">Parameter with the external avatar flag.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#allowExternalAvatars")]
		public void allowExternalAvatars(bool bolValue)
		{
		}
		/// <summary>
		/// Adds a new user to the GC Database.
		/// </summary>
		/// <param name="strUsername">Name of the new user.</param>
		/// <param name="strPassword">Password of the new user.</param>
		/// <param name="strDefaultAffiliation">Default affiliation.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#addUser")]
		public void addUser(string strUsername,string strPassword,string strDefaultAffiliation)
		{
		}
		/// <summary>
		/// Defines a user to be an operator.
		/// </summary>
		/// <param name="strUsername">The user.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#setOperatorStatus")]
		public void setOperatorStatus(string strUsername)
		{
		}
		/// <summary>
		/// Defines a user to NOT be an operator anymore.
		/// </summary>
		/// <param name="strUsername">The user.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#deleteOperatorStatus")]
		public void deleteOperatorStatus(string strUsername)
		{
		}
		/// <summary>
		/// Adds a contact list relation between two users.
		/// </summary>
		/// <param name="strUserName1">The first user.</param>
		/// <param name="strUserName2">The second user.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#addContactListRelation")]
		public void addContactListRelation(string strUserName1,string strUserName2)
		{
		}
		/// <summary>
		/// Deletes a contact list relation between two users.
		/// </summary>
		/// <param name="strUserName1">The first user.</param>
		/// <param name="strUserName2">The second user.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#deleteContactListRelation")]
		public void deleteContactListRelation(string strUserName1,string strUserName2)
		{
		}
		/// <summary>
		/// Deletes a user from the GC Database.
		/// </summary>
		/// <param name="strUsername">Name of the user to delete.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#deleteUser")]
		public void deleteUser(string strUsername)
		{
		}
		/// <summary>
		/// Sets the avatar for a user with the given URL.
		/// </summary>
		/// <param name="strUsername">Name of the user.</param>
		/// <param name="strAvatarUrl">Url of the avatar.</param>
		/// <param name="intMimeType">Mimetype of the avatar.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#setAvatar")]
		public void setAvatar(string strUsername,string strAvatarUrl,int intMimeType)
		{
		}
		/// <summary>
		/// Gets the foreign client flag of the application.
		/// </summary>
		/// <returns>A bool value with the foreign client flag.</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#isForeignClientAllowed")]
		public bool isForeignClientAllowed()
		{
			// False on a local instance, so foreign clients appear disallowed by default.
			return false;
		}
		/// <summary>
		/// Sets the foreign client flag of the application.
		/// </summary>
		/// <param name="bolValue">Parameter with the foreign client flag.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#allowForeignClient")]
		public void allowForeignClient(bool bolValue)
		{
		}
		/// <summary>
		/// Gets the S2SAllowed flag of the application.
		/// </summary>
		/// <returns>A bool value with the S2SAllowed flag.</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#isS2SAllowed")]
		public bool isS2SAllowed()
		{
			// False on a local instance. This flag governs whether getS2SPort and setS2SPort
			// matter.
			return false;
		}
		/// <summary>
		/// Sets the S2SAllowed flag of the application.
		/// </summary>
		/// <param name="bolValue">Parameter with the S2SAllowed flag.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#allowS2S")]
		public void allowS2S(bool bolValue)
		{
		}
		/// <summary>
		/// Gets the S2S port of the application.
		/// </summary>
		/// <returns>An integer value with the S2S port.</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getS2SPort")]
		public Int32 getS2SPort()
		{
			// Zero on a local instance. No range check against 1 to 65535 is done on the matching
			// setter.
			return 0;
		}
		/// <summary>
		/// Sets the S2S port of the application.
		/// </summary>
		/// <param name="intS2SPort">Parameter with the S2S port.</param>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#setS2SPort")]
		public void setS2SPort(Int32 intS2SPort)
		{
		}
		/// <summary>
		/// Gets the chat log data as a data set (required for grid).
		/// </summary>
		/// <param name="intNumberOfRecords">Record number to show.</param>
		/// <param name="intPosition">Page to display.</param>
		/// <param name="FromDate">Date -from-  value.</param>
		/// <param name="ToDate">Date -to-  value.</param>
		/// <param name="FromTime">Time -from-  value.</param>
		/// <param name="ToTime">Time -to-  value.</param>
		/// <param name="strJidOrNick">JID or Nickname value.</param>
		/// <param name="bolJid">If true, the given strJidOrNick variable value is used as a JID.</param>
		/// <param name="strRoomName">Room name value.</param>
		/// <param name="strBodyContent">Body content.</param>
		/// <returns>DataSet with chatlog data.</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getChatLog")]
		public DataSet getChatLog(int intNumberOfRecords, int intPosition, DateTime FromDate, DateTime ToDate, DateTime FromTime, DateTime ToTime, string strJidOrNick, bool bolJid, string strRoomName, string strBodyContent)
		{
			// intNumberOfRecords is the page size and intPosition is the page to show. Date and
			// time ranges are passed as four separate DateTime values, so the date part of
			// FromTime and ToTime and the time part of FromDate and ToDate carry no meaning by
			// contract. When bolJid is false, strJidOrNick is matched as a nickname. The result is
			// null on a local instance, so check it before binding to a grid.
			return null;
		}
		/// <summary>
		/// Gets the complete chat log data.
		/// </summary>
		/// <param name="FromDate">Date -from-  value.</param>
		/// <param name="ToDate">Date -to-  value.</param>
		/// <param name="FromTime">Time -from-  value.</param>
		/// <param name="ToTime">Time -to-  value.</param>
		/// <param name="strJidOrNick">JID or Nickname value.</param>
		/// <param name="bolJid">If true, the given strJidOrNick variable value is used as a JID.</param>
		/// <param name="strRoomName">Room name value.</param>
		/// <param name="strBodyContent">Body content.</param>
		/// <returns>DataSet with chatlog data.</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getChatLogAll")]
		public DataSet getChatLogAll(DateTime FromDate, DateTime ToDate, DateTime FromTime, DateTime ToTime, string strJidOrNick, bool bolJid, string strRoomName, string strBodyContent)
		{
			// Same filters as getChatLog but unpaged, so the result set can be the whole log for
			// the given range. Null on a local instance.
			return null;
		}
		/// <summary>
		/// Gets the User information and parameter data.
		/// </summary>
		/// <param name="intNumberOfRecords">Record number to show.</param>
		/// <param name="intPosition">Page to display.</param>
		/// <returns>ArrayList with entrys:
		/// Array List with User Names,
		/// Array List with User Descriptions, 
		/// Integer value: Max. users per page, 
		/// Integer value: Number of maximum pages
		/// </returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getUserPagingInfo")]
		public ArrayList getUserPagingInfo(int intNumberOfRecords, int intPosition)
		{
			// The list is positional: index 0 holds user names, index 1 holds user descriptions,
			// index 2 holds the max users per page, and index 3 holds the number of pages.
			// Reordering it on either side breaks every caller's casts. For example, with 25 users
			// and intNumberOfRecords 10, the page count would be 3 if it is rounded up.
			return null;
		}
		/// <summary>
		/// Gets the User paging list data.
		/// </summary>
		/// <param name="intNumberOfRecords">Record number to show.</param>
		/// <param name="intPosition">Page to display.</param>
		/// <returns>Array List with User Information</returns>
		[System.Runtime.Remoting.Metadata.SoapMethod(SoapAction="http://schemas.microsoft.com/clr/nsassem/de.obtatra.groupchat.server.RemoteObject/ServerLib#getUserPaging")]
		public ArrayList getUserPaging(int intNumberOfRecords, int intPosition)
		{
			// Takes the same paging arguments as getUserPagingInfo but returns only the user
			// information. Null on a local instance.
			return null;
		}
	}
}
