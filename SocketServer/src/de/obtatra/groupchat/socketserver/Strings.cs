/*
 * Gathers, as static methods returning fixed strings, the database function and parameter names,
 * one plain query for the schema version with a default version, and the category, counter and
 * error texts for performance counters; nothing here holds state, so every call returns the same
 * literal.
 */
namespace de.obtatra.groupchat.socketserver
{
	/// <summary>
	/// Names of the stored functions and parameters that DBConnection calls (they are in
	/// schema.sql) and of the performance counters that PerfCounter keeps.
	/// </summary>
	public class Strings
	{
		// stored functions
		public static string getPresenceMessageUsers() { return "ss_get_presence_message_users"; }
		/// <summary>
		/// The _P methods return names distinct from their plain forms, so they select separate
		/// database functions.
		/// </summary>
		public static string getPresenceMessageUsersP() { return "ss_get_presence_message_users_p"; }
		public static string getZeroKnowledgeData() { return "ss_get_zero_knowledge_data"; }
		public static string getPlainAuthData() { return "ss_get_plain_auth_data"; }
		public static string getRosterData() { return "ss_get_roster_data"; }
		public static string getRosterDataP() { return "ss_get_roster_data_p"; }
		public static string getAvatarFromHash() { return "ss_get_avatar_from_hash"; }
		public static string getRosterItemData() { return "ss_get_roster_item_data"; }
		public static string editCreateGuest() { return "ss_create_guest"; }
		public static string editDeleteGuest() { return "ss_delete_guest"; }
		/// <summary>
		/// The get prefix is used for write functions too; this one names the function that deletes
		/// all guests, apart from the one editDeleteGuest returns.
		/// </summary>
		public static string getDeleteAllGuestAccounts() { return "ss_delete_all_guests"; }
		public static string getPresenceData() { return "ss_get_presence_data"; }
		public static string getPresenceDataP() { return "ss_get_presence_data_p"; }
		public static string getIsOperator() { return "ss_is_operator"; }
		public static string getIsGuest() { return "ss_is_guest"; }
		public static string getForeignPresenceData() { return "ss_get_foreign_presence_data"; }
		public static string getStoredPresence() { return "ss_get_stored_presence"; }
		public static string getDeleteDetectionResults() { return "ss_delete_detection_results"; }
		public static string getDetectionResults() { return "ss_get_detection_results"; }
		public static string getSetDetectionResults() { return "ss_set_detection_results"; }
		public static string getStoredMessage() { return "ss_get_stored_message"; }
		public static string getOperatorsOnline() { return "ss_get_operators_online"; }
		public static string getUpdateUserStatus() { return "ss_update_user_status"; }
		/// <summary>
		/// The method name says AllZero while the returned function name ends in _all;
		/// getParamStatusAllZero returns the same text as getParamStatus.
		/// </summary>
		public static string getUpdateUserStatusAllZero() { return "ss_update_user_status_all"; }
		public static string getDeleteStoredPresence() { return "ss_delete_stored_presence"; }
		public static string getDeleteStoredMessage() { return "ss_delete_stored_message"; }
		public static string getDeleteContactList() { return "ss_delete_contact_list"; }
		public static string getInsertMessage() { return "ss_insert_message"; }
		public static string getInsertPresence() { return "ss_insert_presence"; }
		public static string getaddContactList() { return "ss_add_contact_list"; }
		public static string getRooms2Twitter() { return "ss_get_rooms_2_twitter"; }
		public static string getUpdateLastreply() { return "ss_update_last_reply"; }
		public static string getRtmpServer() { return "ss_get_rtmp_server"; }

		// plain SQL of the schema version
		public static string getCurrentDBSchemaVer() { return "SELECT version FROM schema_version ORDER BY installed DESC LIMIT 1"; }
		/// <summary>
		/// A fixed version string, independent of what the query above returns.
		/// </summary>
		public static string getDefaultSchemaVer() { return "1.0"; }

		// parameters
		public static string getParamFromJID() { return "in_strFromJID"; }
		public static string getParamToJID() { return "in_strToJID"; }
		public static string getParamJID() { return "in_strJID"; }
		public static string getParamContactJID() { return "in_strContactJID"; }
		/// <summary>
		/// These two return the same texts as getParamJID and getParamContactJID; editing one
		/// method does not change its twin.
		/// </summary>
		public static string getParamAddContactFromJID() { return "in_strJID"; }
		public static string getParamAddContactToJID() { return "in_strContactJID"; }
		public static string getParamGROUPNAME() { return "in_strGroupName"; }
		public static string getParamHash() { return "in_strHash"; }
		public static string getParamRoomName() { return "in_strRoomName"; }
		/// <summary>
		/// Same text as getParamRoomName.
		/// </summary>
		public static string getParamTwitterRoomName() { return "in_strRoomName"; }
		public static string getParamLastreply() { return "in_strLastReply"; }
		public static string getParamStatus() { return "in_intStatus"; }
		/// <summary>
		/// Same text as getParamStatus.
		/// </summary>
		public static string getParamStatusAllZero() { return "in_intStatus"; }
		public static string getParamMessage() { return "in_strMessage"; }
		public static string getParamType() { return "in_strType"; }
		public static string getParamDetectionJID() { return "in_strDetectionJID"; }
		public static string getParamDetectionResults() { return "in_txtDetectionResults"; }
		public static string getParamNickname() { return "in_strNickname"; }
		public static string getParamPassword() { return "in_strPassword"; }

		// performance counters
		public static string CategoryName() { return "GroupChat Socket Server"; }
		public static string CategoryHelp() { return "Users and messages of the GroupChat socket server"; }
		/// <summary>
		/// "." stands for the local computer in the performance counter API.
		/// </summary>
		public static string MachineName() { return "."; }
		/// <summary>
		/// Each counter name is followed by the help text shown for it.
		/// </summary>
		public static string ConnectedUsersCounterName() { return "Connected Users"; }
		public static string ConnectedUsersCounterHelp() { return "Number of users connected now"; }
		public static string IncomingMessagesCounterName() { return "Incoming Messages/sec"; }
		public static string IncomingMessagesCounterHelp() { return "Messages received per second"; }
		public static string OutgoingMessagesCounterName() { return "Outgoing Messages/sec"; }
		public static string OutgoingMessagesCounterHelp() { return "Messages sent per second"; }
		/// <summary>
		/// An error code and description for reporting when the counters cannot be read, as the
		/// description itself says.
		/// </summary>
		public static string PerformanceCounterErrorCode() { return "PerfCounter"; }
		public static string PerformanceCounterErrorDescription() { return "The performance counters cannot be read."; }
	}
}
