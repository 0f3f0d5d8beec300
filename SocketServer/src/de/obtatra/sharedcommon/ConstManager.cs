/*
 * Holds string constants shared by the server and its configuration tool. They cover the parts of
 * the registry key path and the value names read there, the element names and customer value of
 * the licence XML, and text fragments that callers join into event log entries. Nothing here has
 * behaviour; callers combine the values themselves.
 */
namespace de.obtatra.sharedcommon
{
	/// <summary>
	/// Registry names, GroupChat.xml licence element names and event log texts shared by
	/// GroupChat Server and GroupChat Config.
	/// </summary>
	public class ConstManager
	{
		/// <summary>
		/// Joined with the next constant, this forms the registry key path that the configuration
		/// tests open under the local machine hive.
		/// </summary>
		public const string gcAdminBaseRegKey = "Software";
		public const string gcAdminRegCustomerKey = "GroupChat_Server";
		public const string gcGlobalName = "installdir";
		public const string gcStoragePathName = "strupdateurl";
		/// <summary>
		/// The registry value named here stores the update interval picked in the configuration
		/// window; the desktop tests read weekly from it.
		/// </summary>
		public const string gcDLLName = "strupdatebutton";
		public const string gcHeartBeatRegName = "intRemainingTimerVal";

		public const string XmlRefMac = "RefMac";
		public const string XmlRefCustomer = "RefCustomer";
		public const string customerID = "obtatra-groupchat";
		public const string FRAGEND = "|";
		public const string MAC_CAPTION = "no MAC";

		public const string intEventStartCheckIntervall = "update check in ";
		public const string intEventSpuleren = " ms";
		public const string intMinutes = " ms";
		public const string intRmDLLLaden = "loading the module failed: ";
		public const string intTimeTicksEternel = "unlimited licence";
		public const string intTimeTicksPass = "licence valid";
	}
}
