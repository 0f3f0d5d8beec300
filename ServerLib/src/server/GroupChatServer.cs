/*
 * Starts the server as a console process: it copies every registry value under one key into a
 * table of strings and hands that table to error logging. It then loads the configuration from the
 * database for this host and port, starts remoting with the same table, and blocks the main thread
 * so the process stays up until stopped.
 */
namespace de.obtatra.groupchat.server
{
	using System;
	using System.Collections;
	using System.Diagnostics;
	using System.Net;
	using System.Threading;
	using Microsoft.Win32;
	using de.obtatra.groupchat.gcconfig;
	using de.obtatra.groupchat.socketserver;
	using de.obtatra.sharedcommon;

	/// <summary>
	/// Start of GroupChat Server: settings from HKLM\Software\GroupChat_Server, Config from the
	/// database, admin calls over remoting until the process is stopped.
	/// </summary>
	public class GroupChatServer
	{
		public static void Main()
		{
			Hashtable hshServiceSettings = new Hashtable();
			// OpenSubKey returns null if the key is absent, so the key must exist before start.
			RegistryKey key = Registry.LocalMachine.OpenSubKey(ConstManager.gcAdminBaseRegKey + @"\" + new XMLConfig().getRegBranch());
			foreach (string strName in key.GetValueNames())
			{
				// Each value is stored as its ToString text, which is why later reads cast the
				// entries to string.
				hshServiceSettings[strName] = key.GetValue(strName).ToString();
			}
			key.Close();

			WriteError.initErrorLogging(hshServiceSettings, new EventLog("Application", ".", "GroupChat Server"));
			Config.loadConfig((string)hshServiceSettings[GroupChatConstants.JabberDBConString], Dns.GetHostName(),
				(string)hshServiceSettings[GroupChatConstants.JabberPortConString]);
			new GroupChatRemoting(hshServiceSettings);
			Console.WriteLine("GroupChat Server for " + Config.ServerName + " listens on port " + hshServiceSettings[GroupChatConstants.RemotingPortConstString]);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
