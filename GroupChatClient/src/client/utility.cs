namespace de.obtatra.groupchat.client
{
	using System.Collections;

	/// <summary>
	/// How GroupChatClient reaches GroupChat Server. XML and REMOTE_ADMIN_PROTOCOL, which the web
	/// application passes, use TCP.
	/// </summary>
	public enum ProtocolType
	{
		TCP,
		HTTP,
		XML,
		REMOTE_ADMIN_PROTOCOL
	}

	/// <summary>
	/// The address parts and error texts of GroupChatClient.
	/// </summary>
	public class utility
	{
		private static Hashtable hshConstants = new Hashtable();

		static utility()
		{
			hshConstants["HTTP_TAG"] = "http://";
			hshConstants["TCP_TAG"] = "tcp://";
			hshConstants["COLON"] = ":";
			// the URI under which GroupChatRemoting registers the server's RemoteObject
			hshConstants["SERVICE_PATH"] = "/GroupChatServer.rem";
			hshConstants["ERROR"] = "The GroupChat Server did not answer.";
			hshConstants["ERROR_ACTIVE_OCCUPANTS"] = "The number of active occupants could not be read.";
			hshConstants["ERROR_ROOM_OCCUPANTS"] = "The number of occupants of the room could not be read.";
			hshConstants["NO_AUTH_TIMEOUT"] = "No authentication timeout is set.";
			hshConstants["NO_AUTH_TYPE"] = "No authentication type is set.";
			hshConstants["NO_CHAT_LOG"] = "No chat log was returned.";
			hshConstants["NO_IDLE_TIMEOUT"] = "No idle timeout is set.";
			hshConstants["NO_JABBER_SERVER_HOST"] = "No chat server host is set.";
			hshConstants["NO_JABBER_SERVER_PORT"] = "No chat server port is set.";
			hshConstants["NO_MESSAGE_HISTORY"] = "No message history is set.";
			hshConstants["NO_MESSAGE_TIMEOUT"] = "No message timeout is set.";
			hshConstants["NO_ROOM_INFO"] = "No room information was returned.";
			hshConstants["NO_S2S_PORT"] = "No server to server port is set.";
			hshConstants["NO_USER_AFFILIATION"] = "No user affiliation was returned.";
			hshConstants["NO_USER_LIST_MODE"] = "No user list mode is set.";
		}

		public static string GetConstant(string strKey)
		{
			return (string)hshConstants[strKey];
		}

		/// <summary>The error location of every exception the client throws.</summary>
		public static string GetExceptionCode()
		{
			return "GroupChatClient";
		}
	}
}
