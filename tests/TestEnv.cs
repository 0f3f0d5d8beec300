using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace GroupChat.Tests
{
	/// <summary>
	/// Paths and settings shared by the tests: the local database, a registry folder made from the
	/// shipped registry settings, and the started GroupChat Server.
	/// </summary>
	public static class TestEnv
	{
		public static readonly string Root = FindRoot();
		public static readonly string DBConString =
			Environment.GetEnvironmentVariable("GC_DBCONSTRING") ??
			"Server=127.0.0.1;Port=5432;User Id=postgres;Password=postgres;Database=groupchat;Pooling=true";

		static string FindRoot()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "GroupChat.sln")))
				dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			return dir;
		}

		public static string Psql(string sql)
		{
			var p = Process.Start(new ProcessStartInfo("psql", "-h 127.0.0.1 -U postgres -d groupchat -tA -v ON_ERROR_STOP=1 -c \"" + sql.Replace("\"", "\\\"") + "\"")
			{ UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, EnvironmentVariables = { ["PGPASSWORD"] = "postgres" } });
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			if (p.ExitCode != 0) throw new Exception(p.StandardError.ReadToEnd());
			return output.Trim();
		}

		/// <summary>
		/// A registry folder (for MONO_REGISTRY_PATH) holding the shipped settings, with installdir
		/// pointing at the server's bin folder and the given values replaced.
		/// </summary>
		public static string MakeRegistry(params string[] replacements)
		{
			string reg = Path.Combine(Path.GetTempPath(), "gcreg-" + Guid.NewGuid().ToString("N"));
			string dir = Path.Combine(reg, "LocalMachine", "software", "groupchat_server");
			Directory.CreateDirectory(dir);
			string values = File.ReadAllText(Path.Combine(Root, "ServerLib", "registry", "groupchat_server", "values.xml"))
				.Replace("INSTALLDIR", Path.Combine(Root, "ServerLib", "bin") + "/");
			for (int i = 0; i + 1 < replacements.Length; i += 2)
				values = values.Replace(replacements[i], replacements[i + 1]);
			File.WriteAllText(Path.Combine(dir, "values.xml"), values);
			return reg;
		}

		/// <summary>Starts GroupChat Server as the README does, with its own registry folder.</summary>
		public static Process StartServer(string registry, string eventLog = null)
		{
			var psi = new ProcessStartInfo("mono", "ServerLib.exe")
			{
				WorkingDirectory = Path.Combine(Root, "ServerLib", "bin"),
				UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
			};
			psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
			if (eventLog != null)
				psi.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + eventLog;
			return Process.Start(psi);
		}

		public static bool WaitForPort(int port, int seconds)
		{
			for (int i = 0; i < seconds * 5; i++)
			{
				try { using (new TcpClient("127.0.0.1", port)) return true; }
				catch (SocketException) { Thread.Sleep(200); }
			}
			return false;
		}
	}
}
