namespace de.obtatra.groupchat.socketserver
{
	/// <summary>
	/// Names of the service settings (registry values) that WriteError reads.
	/// </summary>
	public class Names
	{
		public const string ERRORLOGPATH = "LogFile";
		public const string LOGLEVEL = "MailAllErrors";
		public const string LOGLEVEL_ADMIN = "yes";
	}
}
