/*
 * Holds the chat server's settings in process-wide static fields and exposes them through static
 * properties. loadConfig stores the connection string, host and port it is given, reads a
 * name/value table through DBConfig, and converts each named entry to a string, integer or flag.
 * Callers must run loadConfig before reading the properties; until then strings are null, integers
 * 0 and flags false. forceServiceRestart reloads with the stored arguments and then raises
 * OnForceServiceRestart.
 */
namespace de.obtatra.groupchat.gcconfig {
	using System;
	using System.Collections.Specialized;
	using System.Data;
	/// <summary>
	/// Every member is static, so all callers in the process share one set of values. A reload
	/// writes the fields one at a time, so a thread reading during a reload may see some old and
	/// some new values.
	/// </summary>
	public class Config{
		private static string dbConnString;
		private static string jabberServerPort;
		private static string jabberServerHostIP;
		private static string authenticationMode;
		private static string userListMode;

		private static bool fallbackAuthAllowed;
		private static string serverName;
		private static string webControlAllowAccess;
		private static int authTimeOut;
		private static int idleTimeOut;
		private static bool personalRoster;
		private static int messageHistory;
		private static int messageTimeOut;
		private static bool s2s;
		private static int s2sPort;
		private static bool foreignClients;
		private static bool isAD;
		private static string domainName;
		private static bool isGuestAllowed;
		private static int guestIndexTimeOut;
		private static int guestCleanUpTimeOut;
		private static int connectionCheckTime;
		public delegate void ForceServiceRestart();
		/// <summary>
		/// Raised only by forceServiceRestart, after the reload has finished.
		/// </summary>
		public static event ForceServiceRestart OnForceServiceRestart;
		/// <summary>
		/// Set only by the four-argument loadConfig. The three-argument overload leaves it
		/// unchanged, so it stays 0 if that overload is the only one ever called.
		/// </summary>
		private static int calCount;
		private static bool externalAvatarsAllowed;
		private static bool pastUnAvailableMsgBatchToAll;
		private static bool pastUnAvailableMsg;
		private static int pastUnAvailableMsgSize;
		private static bool saveSessionMessageHistory;
		private static bool saveRoomMessageHistory;
		private static string allowExternalMixedAuthURL;
		private static string allowExternalMixedAuthType;
		private static bool extAvatarHandlerEnabled;
		private static string avatarHandlerURL;
		
		/// <summary>
		/// Stores the count first and then runs the full load, so forceServiceRestart can pass the
		/// same count back on a reload.
		/// </summary>
		public static void loadConfig(string strDBConString, string strJabberHostIP, string strJabberPort, int intCALs) {
			Config.calCount = intCALs;
			loadConfig(strDBConString, strJabberHostIP, strJabberPort);
		}
		/// <summary>
		/// The three arguments are stored before the database read, so they are kept even if the
		/// parsing below throws partway through.
		/// </summary>
		public static void loadConfig(string strDBConString, string strJabberHostIP, string strJabberPort) {
			dbConnString = strDBConString;
			jabberServerPort = strJabberPort;
			jabberServerHostIP = strJabberHostIP;
			// Only the first table of the returned DataSet is used. Column 0 is the setting name
			// and column 1 is its value.
			DBConfig config = new DBConfig(strDBConString);
			DataSet ds = config.getConfigs();
			NameValueCollection configSettings = new NameValueCollection();
			// NameValueCollection matches keys without regard to case. If a name appears twice,
			// the indexer returns both values joined by a comma, e.g. "5,10", and that string then
			// fails Convert.ToInt32.
			for (int i = 0; i < ds.Tables[0].Rows.Count; i++) {
				// A NULL value is stored as "", so the key still exists and string settings come
				// back empty rather than null.
				if (ds.Tables[0].Rows[i][1] == System.DBNull.Value) {
					configSettings.Add(ds.Tables[0].Rows[i][0].ToString(), "");
				}
				else {
					configSettings.Add(ds.Tables[0].Rows[i][0].ToString(), ds.Tables[0].Rows[i][1].ToString());
				}
			}
			
			// A name missing from the table makes the indexer return null, so each .ToString()
			// here throws NullReferenceException and the load stops at that line.
			authenticationMode = configSettings["Authentication"].ToString();
			userListMode = configSettings["UserListMode"].ToString();
			// A flag is true only for the exact text "1". "true", "01", an empty value and a
			// missing name all give false.
			fallbackAuthAllowed = configSettings["fallbackAuth"] == "1";
			serverName = configSettings["serverName"].ToString();
			webControlAllowAccess = configSettings["webControlAllowAccess"].ToString();
			// Convert.ToInt32 returns 0 for a missing name (null), turns "30" into 30, and throws
			// FormatException for "", which is what a NULL value becomes.
			authTimeOut = Convert.ToInt32(configSettings["authTimeOut"]);
			idleTimeOut = Convert.ToInt32(configSettings["idleTimeOut"]);
			personalRoster = (configSettings["personalRoster"] == "1");
			messageHistory = Convert.ToInt32(configSettings["messageHistory"]);
			messageTimeOut = Convert.ToInt32(configSettings["messageTimeOut"]);
			s2s = configSettings["s2s"] == "1";
			s2sPort = Convert.ToInt32(configSettings["s2sPort"]);
			foreignClients = configSettings["allowForeignClients"] == "1";
			isAD = configSettings["isAD"] == "1";
			domainName = configSettings["ddomainName"].ToString();
			isGuestAllowed = configSettings["isGuestAllowed"] == "1";

			guestIndexTimeOut = Convert.ToInt32(configSettings["guestIndexTimeOut"]);
			connectionCheckTime = Convert.ToInt32(configSettings["connectionCheckTime"]);
			guestCleanUpTimeOut = Convert.ToInt32(configSettings["guestCleanUpTimeOut"]);
			externalAvatarsAllowed = configSettings["allowExternalAvatars"] == "1";
			pastUnAvailableMsg = configSettings["pastUnAvailableMsg"] == "1";
			pastUnAvailableMsgBatchToAll = configSettings["pastUnAvailableMsgBatchToAll"] == "1";
			pastUnAvailableMsgSize = Convert.ToInt32(configSettings["pastUnAvailableMsgSize"]);
			// These lines assign through the properties, whose setters write the backing fields
			// directly, so the effect is the same as assigning the fields.
			SaveSUCMessageHistory = configSettings["saveSUCMessageHistory"] == "1";
			SaveMUCMessageHistory = configSettings["saveMUCMessageHistory"] == "1";
			AllowExternalMixedAuthURL = configSettings["allowMixedAuthURL"].ToString();
			allowExternalMixedAuthType = configSettings["allowMixedAuthType"].ToString();
			extAvatarHandlerEnabled = configSettings["allowExternalAvatars"] == "1";
			ExternalAvatarHandlerURL = configSettings["extAvatarHandlerURL"].ToString();
		}
		
		/// <summary>
		/// Fixed in code and never read from the database, and the property has no setter.
		/// </summary>
		private static int avatarRequestTimeOut = 6000;
		public static int AvatarRequestTimeOut {
			get { return avatarRequestTimeOut; }
		}
		/// <summary>
		/// Like avatarRequestTimeOut, this is a constant default that reloads leave untouched.
		/// </summary>
		private static int avatarSizeLimit = 51200;
		public static int AvatarSizeLimit {
			get { return avatarSizeLimit; }
		}
		/// <summary>
		/// Depends on an earlier loadConfig having stored the connection values; this method passes
		/// them back unchanged. The reload runs first, so handlers already see the new values, and
		/// if it throws the event is not raised.
		/// </summary>
		public static void forceServiceRestart() {
			loadConfig(Config.dbConnString, Config.jabberServerHostIP, Config.jabberServerPort, Config.calCount);
			// With no subscribers the event is null, so the check skips the call.
			if (OnForceServiceRestart != null) {
				OnForceServiceRestart();
			}
		}
		public static string UserListMode {
			get { return Config.userListMode; }
			set { Config.userListMode = value; }
		}
		public static string AuthenticationMode {
			get { return Config.authenticationMode; }
			set { Config.authenticationMode = value; }
		}
		public static bool isFallbackAuthAllowed {
			get { return Config.fallbackAuthAllowed; }
			set { Config.fallbackAuthAllowed = value; }
		}
		public static bool isExternalAvatarsAllowed {
			get { return Config.externalAvatarsAllowed; }
			set { Config.externalAvatarsAllowed = value; }
		}
		public static bool ForeignClientAllow {
			get { return Config.foreignClients; }
			set { Config.foreignClients = value; }
		}
		public static string ServerName {
			get { return Config.serverName; }
			set { Config.serverName = value; }
		}
		public static string WebControlAllowAccess {
			get { return Config.webControlAllowAccess; }
			set { Config.webControlAllowAccess = value; }
		}
		public static int AuthTimeOut {
			get { return Config.authTimeOut; }
			set { Config.authTimeOut = value; }
		}
		public static int IdleTimeOut {
			get { return Config.idleTimeOut; }
			set { Config.idleTimeOut = value; }
		}
		public static int MessageHistory {
			get { return Config.messageHistory; }
			set { Config.messageHistory = value; }
		}
		public static int MessageTimeOut {
			get { return Config.messageTimeOut; }
			set { Config.messageTimeOut = value; }
		}
		public static bool GuestAllowed {
			get { return Config.isGuestAllowed; }
			set { Config.isGuestAllowed = value; }
		}
		public static int GuestIndexTimeOut {
			get { return Config.guestIndexTimeOut; }
			set { Config.guestIndexTimeOut = value; }
		}
		public static int ConnectionCheckTime {
			get { return connectionCheckTime; }
			set { connectionCheckTime = value; }
		}
		public static int GuestCleanUpTimeOut {
			get { return Config.guestCleanUpTimeOut; }
			set { Config.guestCleanUpTimeOut = value; }
		}
		/// <summary>
		/// This and the next two properties are read-only and change only when loadConfig is
		/// called.
		/// </summary>
		public static string DBConnectionString {
			get { return Config.dbConnString; }
		}
		public static string JabberServerPort {
			get { return Config.jabberServerPort; }
		}
		public static string JabberServerHostIP {
			get { return Config.jabberServerHostIP; }
		}
		public static bool PersonalRoster {
			get { return Config.personalRoster; }
			set { Config.personalRoster = value; }
		}
		public static bool S2SEnabled {
			get { return Config.s2s; }
			set { Config.s2s = value; }
		}
		public static int S2SPort {
			get { return Config.s2sPort; }
			set { Config.s2sPort = value; }
		}
		/// <summary>
		/// Reports the value given to the four-argument loadConfig, or 0 if it was never called.
		/// </summary>
		public static int CALs {
			get { return Config.calCount; }
		}
		public static bool isActiveDirectory {
			get { return Config.isAD; }
			set { }
		}
		public static string DomainName {
			get { return Config.domainName; }
			set { }
		}
		public static bool useUnavailableDelay {
			get { return Config.pastUnAvailableMsg; }
			set { }
		}
		public static bool UnavailableDelayForAll {
			get { return Config.pastUnAvailableMsgBatchToAll; }
			set { }
		}
		/// <summary>
		/// Read-only and refreshed only by loadConfig from pastUnAvailableMsgSize.
		/// </summary>
		public static int UnavailableDelaySize {
			get { return Config.pastUnAvailableMsgSize; }
		}
		/// <summary>
		/// Its setter changes only the in-memory value; the next loadConfig or forceServiceRestart
		/// overwrites it from the database. The same is true of every other setter here that writes
		/// a field.
		/// </summary>
		public static bool SaveSUCMessageHistory {
			get { return Config.saveSessionMessageHistory; }
			set { Config.saveSessionMessageHistory = value; }
		}
		public static bool SaveMUCMessageHistory {
			get { return Config.saveRoomMessageHistory; }
			set { Config.saveRoomMessageHistory = value; }
		}
		public static string AllowExternalMixedAuthURL {
			get { return Config.allowExternalMixedAuthURL; }
			set { Config.allowExternalMixedAuthURL = value; }
		}
		public static string AllowExternalMixedAuthType {
			get { return Config.allowExternalMixedAuthType; }
		}
		public static bool EnableExternalAvatarHandler {
			get { return Config.extAvatarHandlerEnabled; }
			set { }
		}
		public static string ExternalAvatarHandlerURL {
			get { return Config.avatarHandlerURL; }
			set { Config.avatarHandlerURL = value; }
		}
		
	}
}
