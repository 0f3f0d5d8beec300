/*
 * Starts a real server process on a copied registry and checks that calls refused by it surface as
 * GroupChatException and are written to the event log. A second test checks that a client whose
 * port has no listener fails with a connection error.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using de.obtatra.groupchat.client;
using Xunit;

namespace GroupChat.Tests
{
	public class ClientTests
	{
		[Fact]
		public void AdminCallsWithoutLicenceAreRefusedAndLogged()
		{
			// The copy has its 8085 port value rewritten to 18086, so this test's server cannot
			// collide with another one.
			string reg = TestEnv.MakeRegistry(">8085<", ">18086<");
			string events = reg + "-events";
			Process server = TestEnv.StartServer(reg, events);
			try
			{
				Assert.True(TestEnv.WaitForPort(18086, 30));
				GroupChatClient client = new GroupChatClient("localhost", 18086, ProtocolType.TCP);
				GroupChatException refused = Assert.Throws<GroupChatException>(() => client.getRoomList());
				Assert.Equal("GroupChatClient", refused.ErrorLocation);
				Assert.Equal("", refused.Message);    // the server's own refusal, not a serialization error
				Assert.Throws<GroupChatException>(() => client.setJidDomain("chat.example"));
				Assert.Throws<GroupChatException>(() => client.getJabberServerHost());
				string[] entries = Directory.GetFiles(Path.Combine(events, "Application"), "*.log").Select(File.ReadAllText).ToArray();
				// Each of the three refused calls adds one entry, so at least three configuration
				// error lines must be in the log files.
				Assert.True(entries.Count(e => e.Contains("errcode:<Configuration Error>")) >= 3);
			}
			finally { server.Kill(); }
		}

		[Fact]
		public void ClientForAPortWithoutServerFailsWithConnectionError()
		{
			// Nothing listens on port 1, so the first call fails at connect time, before any
			// request is sent.
			GroupChatClient client = new GroupChatClient("localhost", 1, ProtocolType.XML);
			GroupChatException e = Assert.Throws<GroupChatException>(() => client.getRoomList());
			Assert.Contains("refused", e.Message);
		}
	}
}
