/*
 * Starts the server as a process on a changed registry copy and checks that it listens on the
 * configured TCP port, also with a remoting password set. It also checks that the server stops
 * with an Npgsql error when the database cannot be reached.
 */
using System.Diagnostics;
using Xunit;

namespace GroupChat.Tests
{
	public class ServerStartTests
	{
		[Fact]
		public void ServerListensOnTcpPortWithSettingsFromDatabase()
		{
			// Only the strtcpport value is changed, to 18085, so the expected port is certain.
			string reg = TestEnv.MakeRegistry("<value name=\"strtcpport\" type=\"string\">8085<", "<value name=\"strtcpport\" type=\"string\">18085<");
			Process server = TestEnv.StartServer(reg);
			try
			{
				Assert.True(TestEnv.WaitForPort(18085, 30), "the server does not listen on strtcpport");
				// The first line on standard output names the server from the configs table and
				// gives the port.
				string line = server.StandardOutput.ReadLine();
				Assert.Equal("GroupChat Server for " + TestEnv.Psql("SELECT value FROM configs WHERE name = 'serverName'") + " listens on port 18085", line);
			}
			finally { server.Kill(); }
		}

		[Fact]
		public void ServerWithARemotingPasswordListensOnTcpPort()
		{
			// The closing tag is replaced to add a strremotingpassword value to the copy.
			string reg = TestEnv.MakeRegistry(">8085<", ">18088<", "</values>", "<value name=\"strremotingpassword\" type=\"string\">pw</value></values>");
			Process server = TestEnv.StartServer(reg);
			try { Assert.True(TestEnv.WaitForPort(18088, 30), "the server does not listen on strtcpport"); }
			finally { server.Kill(); }
		}

		[Fact]
		public void ServerStopsWhenTheDatabaseCannotBeReached()
		{
			// The database port in the stored connection string becomes 1, where nothing listens.
			string reg = TestEnv.MakeRegistry("Port=5432", "Port=1");
			Process server = TestEnv.StartServer(reg);
			Assert.True(server.WaitForExit(30000));
			Assert.NotEqual(0, server.ExitCode);
			// The server exits with a non-zero code, and its error output names the Npgsql
			// library.
			Assert.Contains("Npgsql", server.StandardError.ReadToEnd());
		}
	}
}
