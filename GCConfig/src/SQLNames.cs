/*
 * Maps each database call and parameter the config code needs to its text name, through static
 * parameterless methods grouped by area: configs, rooms, users, room affiliation, common values,
 * contact lists, avatars and chat logs. Names starting with "gc_" name stored functions and names
 * starting with "in_" name their parameters, so a caller pairs a function name with parameter
 * names from the same or the common group. The classes hold no state and need no instance, so the
 * methods can be called in any order.
 */
namespace de.obtatra.groupchat.gcconfig
{
	/// <summary>
	/// Names of the stored functions and their parameters that DBConfig calls; the functions are
	/// in schema.sql, with these parameter names.
	/// </summary>
	public class SQLConfigs
	{
		public static string SQLgetConfigs() { return "gc_get_configs"; }
		public static string SQLsetConfigs() { return "gc_set_configs"; }
		public static string SQLGetMessageHistory() { return "gc_get_message_history"; }
		public static string SQLsetMessageHistory() { return "gc_set_message_history"; }
		public static string SQLsetSUCMessageHistory() { return "gc_set_suc_message_history"; }
		public static string SQLObject_strConfigName() { return "in_strConfigName"; }
		public static string SQLObject_strConfigValue() { return "in_strConfigValue"; }
	}

	/// <summary>
	/// Room function and parameter names; each validity bound has a date name (in_dtValid...) and a
	/// separate time name (in_tmValid...), so a full range takes four parameters.
	/// </summary>
	public class SQLRooms
	{
		public static string SQLgetRoomList() { return "gc_get_room_list"; }
		public static string SQLGetRoom() { return "gc_get_room"; }
		public static string SQLGetOccupants() { return "gc_get_occupants"; }
		public static string SQLGetAllOccupants() { return "gc_get_all_occupants"; }
		public static string SQLGetMaxUser() { return "gc_get_max_user"; }
		public static string SQLAddRoom() { return "gc_add_room"; }
		public static string SQLchangeRoom() { return "gc_change_room"; }
		public static string SQLdeleteRoom() { return "gc_delete_room"; }
		public static string SQLGetRoomSalutation() { return "gc_get_room_salutation"; }
		/// <summary>
		/// Returns the same text as SQLRoomAffiliation.SQLObject_strRoomName; the two methods are
		/// independent, so renaming one leaves the other unchanged.
		/// </summary>
		public static string SQLObject_strRoomName() { return "in_strRoomName"; }
		public static string SQLObject_bolRoomEnabled() { return "in_bolRoomEnabled"; }
		public static string SQLObject_strRoomDesc() { return "in_strRoomDesc"; }
		public static string SQLObject_intMaxUsers() { return "in_intMaxUsers"; }
		public static string SQLObject_dtValidFrom() { return "in_dtValidFrom"; }
		public static string SQLObject_dtValidTo() { return "in_dtValidTo"; }
		public static string SQLObject_tmValidFrom() { return "in_tmValidFrom"; }
		public static string SQLObject_tmValidTo() { return "in_tmValidTo"; }
		public static string SQLObject_intRoomType() { return "in_intRoomType"; }
		public static string SQLObject_strRoomSalutation() { return "in_strRoomSalutation"; }
	}

	/// <summary>
	/// Defines function names only; parameter names such as in_strJID, in_strPassword,
	/// in_intOperator and in_intDeleteOption are defined in SQLCommon.
	/// </summary>
	public class SQLUsers
	{
		public static string SQLGetUsers() { return "gc_get_users"; }
		public static string SQLGetUserPagingInfo() { return "gc_get_user_paging_info"; }
		public static string SQLGetUserPaging() { return "gc_get_user_paging"; }
		public static string SQLAddUser() { return "gc_add_user"; }
		public static string SQLDeleteUser() { return "gc_delete_user"; }
		public static string SQLSetOperatorStatus() { return "gc_set_operator_status"; }
	}

	/// <summary>
	/// SQLObject_strJID and SQLObject_intAffiliation here return the same texts as the SQLCommon
	/// methods of the same names.
	/// </summary>
	public class SQLRoomAffiliation
	{
		public static string SQLgetRoomAffiliation() { return "gc_get_room_affiliation"; }
		public static string SQLsetRoomAffiliation() { return "gc_set_room_affiliation"; }
		public static string SQLObject_strRoomName() { return "in_strRoomName"; }
		public static string SQLObject_intAffiliation() { return "in_intAffiliation"; }
		public static string SQLObject_strJID() { return "in_strJID"; }
	}

	/// <summary>
	/// Mixes parameter names with fixed values: the at sign and the five affiliation words owner,
	/// admin, member, outcast and none, each in lower case.
	/// </summary>
	public class SQLCommon
	{
		public static string SQLSetJidDomain() { return "gc_set_jid_domain"; }
		public static string SQLObject_strJID() { return "in_strJID"; }
		public static string SQLObject_strPassword() { return "in_strPassword"; }
		public static string SQLObject_intAffiliation() { return "in_intAffiliation"; }
		public static string SQLObject_intDeleteOption() { return "in_intDeleteOption"; }
		public static string SQLObject_intOperator() { return "in_intOperator"; }
		public static string SQLObject_strJidDomain() { return "in_strJidDomain"; }
		public static string SQLValueAtChar() { return "@"; }
		public static string SQLValueOwner() { return "owner"; }
		public static string SQLValueAdmin() { return "admin"; }
		public static string SQLValueMember() { return "member"; }
		public static string SQLValueOutcast() { return "outcast"; }
		public static string SQLValueNone() { return "none"; }
		/// <summary>Culture that parses the short date and time texts DBConfig builds.</summary>
		public static string SQLValueShortDateFormat() { return "en-US"; }
	}

	/// <summary>
	/// Add and delete use the same three parameter names: two user names and a group.
	/// </summary>
	public class SQLContactList
	{
		public static string SQLaddContactListDouble() { return "gc_add_contact_list_double"; }
		public static string SQLdeleteContactListDouble() { return "gc_delete_contact_list_double"; }
		public static string SQLObject_strUserName1() { return "in_strUserName1"; }
		public static string SQLObject_strUserName2() { return "in_strUserName2"; }
		public static string SQLObject_strGroup() { return "in_strGroup"; }
	}

	/// <summary>
	/// The MIME type travels as an integer parameter, not as MIME text.
	/// </summary>
	public class SQLAvatar
	{
		public static string SQLsetAvatar() { return "gc_set_avatar"; }
		public static string SQLObject_strAvatar() { return "in_strAvatar"; }
		public static string SQLObject_intMimeType() { return "in_intMimeType"; }
	}

	/// <summary>
	/// Its parameter names lack the type prefix the other groups use, so the exact texts are
	/// "in_Number" and "in_Position"; SQLValueTableName returns a table name, not a function name.
	/// </summary>
	public class SQLChatLog
	{
		public static string SQLgetChatLog() { return "gc_get_chat_log"; }
		public static string SQLgetChatLogCount() { return "gc_get_chat_log_count"; }
		public static string SQLgetChatLogAll() { return "gc_get_chat_log_all"; }
		public static string SQLObject_inNumber() { return "in_Number"; }
		public static string SQLObject_inPosition() { return "in_Position"; }
		public static string SQLValueTableName() { return "chatlog"; }
	}
}
