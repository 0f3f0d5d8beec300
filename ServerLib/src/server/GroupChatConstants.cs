/*
 * Holds the string constants the server shares: keys into the settings Hashtable used by the
 * remoting setup, element names and fragments of the local module list and the update feed,
 * interval keywords and log texts. Every value is a compile-time const, so callers compile these
 * strings into their own code and must be rebuilt when one changes.
 */
namespace de.obtatra.groupchat.server
{
	/// <summary>
	/// Setting names, GroupChat.xml element names and log texts of GroupChat Server. The setting
	/// names are the registry values under HKLM\Software\GroupChat_Server that GroupChat Config writes.
	/// </summary>
	public class GroupChatConstants
	{
		// registry values in the settings Hashtable
		public const string RemotingPortConstString = "strtcpport";
		/// <summary>
		/// The setting under this key is compared with RemotingEncryptionStandardValues, and
		/// remoting is only set up when they match.
		/// </summary>
		public const string RemotingEncryptionConstString = "strremotingchannelbutton";
		public const string RemotingEncryptionStandardValues = "tcp";
		public const string RemotingDotNetPasswordConstString = "strremotingpassword";
		/// <summary>
		/// These two are keys of the property table handed to TcpServerChannel, not keys of the
		/// settings Hashtable.
		/// </summary>
		public const string HashTableChannelNameString = "port";
		public const string HashTableChannelSecretKeyString = "secret";
		/// <summary>
		/// Object URI under which RemoteObject is published as a singleton.
		/// </summary>
		public const string RemotingURIConstString = "GroupChatServer.rem";
		public const string JabberDBConString = "strjabberdbconstring";
		public const string JabberPortConString = "strjabberport";

		// exception serialization
		public const string undefinedConstString = "undefined";
		public const string errorLocationConstString = "errorLocation";

		// GroupChat.xml and the update feed; a module entry is Name, Version, TimeStamp, MinorNumber
		public const string updateXmlFileName = "GroupChat.xml";
		public const string DBSchemaUpdate = "DBSchemaUpdate.sql";
		public const string updateFeedFileName = "update.xml";
		public const string NameConstString = "Name";
		public const string TimeStampConstString = "TimeStamp";
		public const string VersionConstString = "Version";
		/// <summary>
		/// The feed's MinorNumber value is parsed as Int32, while Version and TimeStamp are parsed
		/// as Int64.
		/// </summary>
		public const string DllVersionConstString = "MinorNumber";
		public const string Location = "Location";
		/// <summary>
		/// Concatenated in this order around Name, Version, TimeStamp and MinorNumber values to
		/// build the one module entry appended to the local list.
		/// </summary>
		public const string xmlRootStartElement = "<Name>";
		public const string xmlRootMidEnd = "</Name><Version>";
		public const string xmlRootAfterMidEnd = "</Version><TimeStamp>";
		public const string xmlRootBeforeEnd = "</TimeStamp><MinorNumber>";
		public const string xmlRootEnd = "</MinorNumber>";
		public const string updateReqUserAgent = "GroupChat Server Update";
		public const string encodingString = "utf-8";

		// update intervals as GroupChat Config writes them to strupdatebutton
		public const string notSpecified = "no";
		public const string UpdatesEveryDay = "daily";
		public const string UpdatesEveryWeek = "weekly";
		public const string UpdatesEveryMonth = "monthly";
		public const string UpdatesEveryTwoMinutes = "twominutes";

		// log texts
		public const string mainClassName_ = "UpdateLogic: ";
		public const string getDllToLoadMethod = "getDllToLoad()";
		public const string isNotRegisteredMethod_ = "IsNotRegistered(";
		public const string doOnlineUpdateMethod = "doOnlineUpdate()";
		public const string doOnlineUpdateMethod_ = "doOnlineUpdate(timeout ";
		public const string urlName_ = ", url ";
		public const string methodEndSign = ")";
		public const string updateAndLoadNewDll = "update and load new dll ";
		public const string updateAndLoadNewCurrentDll = "the current dll is already registered";
		public const string updatingMetadataFile_ = "updating ";
		/// <summary>
		/// Separator BitConverter.ToString puts between bytes; getMac strips it.
		/// </summary>
		public const string nicWrapSign = "-";
	}
}
