namespace de.obtatra.groupchat
{
	using System;
	using System.Web;
	using Microsoft.Win32;

	/// <summary>
	/// The WebControl application: at start it takes the admin address of GroupChat Server, this
	/// host and the port strtcpport under HKLM\Software\GroupChat_Server.
	/// </summary>
	public class Global : HttpApplication
	{
		public static string strGCHost;
		public static int intGCAdminPort;

		protected void Application_Start(object sender, EventArgs e)
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\GroupChat_Server");
			strGCHost = "localhost";
			intGCAdminPort = Convert.ToInt32(key.GetValue("strtcpport").ToString());
			key.Close();
		}
	}
}
