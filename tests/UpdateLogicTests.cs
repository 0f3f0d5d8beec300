/*
 * Exercises UpdateLogic against a throwaway install directory that holds a copy of the shipped
 * GroupChat.xml, checking which DLL getDllToLoad picks, how doOnlineUpdate registers modules
 * fetched from a local HTTP feed, and how interval words become milliseconds. Each online test
 * starts its own feed process on a fixed port, waits for it, and kills it in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using de.obtatra.groupchat.server;
using Xunit;

namespace GroupChat.Tests
{
	public class UpdateLogicTests
	{
		static string InstallDir()
		{
			// The trailing slash is needed because callers build paths by plain concatenation, as
			// in dir + "GroupChat.xml", and doOnlineUpdate and getDllToLoad are given the same
			// string.
			string dir = Path.Combine(Path.GetTempPath(), "gcinstall-" + Guid.NewGuid().ToString("N")) + "/";
			Directory.CreateDirectory(dir);
			File.Copy(Path.Combine(TestEnv.Root, "ServerLib", "GroupChat.xml"), dir + "GroupChat.xml");
			return dir;
		}

		[Fact]
		public void OnlineUpdateRegistersANewModuleOnce()
		{
			string dir = InstallDir();
			UpdateLogic logic = new UpdateLogic();
			Assert.Equal("GCAdminServerLib.dll", logic.getDllToLoad(dir, "old.dll"));
			// The stub feed listens on port 8090, which the next lines wait for and query.
			Process feed = Process.Start(new ProcessStartInfo(Path.Combine(TestEnv.Root, "stubs", "updatefeed", "start.sh")) { UseShellExecute = false });
			try
			{
				Assert.True(TestEnv.WaitForPort(8090, 20));
				logic.doOnlineUpdate(dir, "http://127.0.0.1:8090/");
				Assert.True(File.Exists(dir + "GCModule.dll"));
				string registered = File.ReadAllText(dir + "GroupChat.xml");
				Assert.Equal("GCModule.dll", logic.getDllToLoad(dir, "old.dll"));

				// A second update from the same feed must leave the registry byte-for-byte
				// unchanged, so a module already listed is not added again.
				logic.doOnlineUpdate(dir, "http://127.0.0.1:8090/");
				Assert.Equal(registered, File.ReadAllText(dir + "GroupChat.xml"));
				// Lists this process's open descriptors under /proc, which exists only on Linux,
				// to check that the update left no handle on GroupChat.xml open.
				var ls = Process.Start(new ProcessStartInfo("ls", "-l /proc/" + Process.GetCurrentProcess().Id + "/fd") { UseShellExecute = false, RedirectStandardOutput = true });
				Assert.DoesNotContain(dir + "GroupChat.xml", ls.StandardOutput.ReadToEnd());
			}
			finally { Process.Start("kill", feed.Id.ToString()).WaitForExit(); }
		}

		[Fact]
		public void ModuleWithAFutureVersionIsSkipped()
		{
			string dir = InstallDir();
			// Appends a module entry whose Version is tomorrow's tick count; getDllToLoad must
			// ignore it and keep the previously chosen DLL.
			File.WriteAllText(dir + "GroupChat.xml", File.ReadAllText(dir + "GroupChat.xml").Replace("</GroupChat>",
				"  <Name>next.dll</Name>\n  <Version>" + DateTime.Now.AddDays(1).Ticks + "</Version>\n  <TimeStamp>1</TimeStamp>\n  <MinorNumber>2</MinorNumber>\n</GroupChat>"));
			Assert.Equal("GCAdminServerLib.dll", new UpdateLogic().getDllToLoad(dir, "old.dll"));
		}

		[Fact]
		public void ModuleThatIsNotAPlainFileNameOrCannotBeDownloadedIsNotRegistered()
		{
			string dir = InstallDir();
			string feedDir = Path.Combine(Path.GetTempPath(), "gcfeed-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(feedDir);
			File.WriteAllText(Path.Combine(feedDir, "update.xml"), "<update><Name>../evil.dll</Name><Location>http://127.0.0.1:8091/</Location>"
				+ "<TimeStamp>1</TimeStamp><MinorNumber>1</MinorNumber></update>");
			Process feed = Process.Start(new ProcessStartInfo("python3", "-m http.server 8091 --bind 127.0.0.1") { WorkingDirectory = feedDir, UseShellExecute = false });
			try
			{
				Assert.True(TestEnv.WaitForPort(8091, 20));
				string before = File.ReadAllText(dir + "GroupChat.xml");
				new UpdateLogic().doOnlineUpdate(dir, "http://127.0.0.1:8091/");
				Assert.Equal(before, File.ReadAllText(dir + "GroupChat.xml"));
				// The install dir lies directly under the temp folder, so a "../evil.dll" name
				// would have resolved to this path.
				Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "evil.dll")));

				// A plain name that the feed cannot serve (a 404) must also leave the registry
				// untouched.
				File.WriteAllText(Path.Combine(feedDir, "update.xml"), File.ReadAllText(Path.Combine(feedDir, "update.xml")).Replace("../evil.dll", "missing.dll"));
				new UpdateLogic().doOnlineUpdate(dir, "http://127.0.0.1:8091/");
				Assert.Equal(before, File.ReadAllText(dir + "GroupChat.xml"));
			}
			finally { feed.Kill(); }
		}

		[Fact]
		public void UpdateIntervalWordsMapToMilliseconds()
		{
			UpdateLogic logic = new UpdateLogic();
			// Daily is 24*60*60*1000 = 86400000 and monthly is 30 days; the padded " weekly "
			// shows surrounding spaces are ignored, and a nonzero second argument (5000) is
			// returned in place of the word's value.
			Assert.Equal(new long[] { -1000000, 86400000, 604800000, 2592000000, 5000 },
				new[] { logic.getUpdateTimerInterval("no", 0), logic.getUpdateTimerInterval("daily", 0), logic.getUpdateTimerInterval(" weekly ", 0),
					logic.getUpdateTimerInterval("monthly", 0), logic.getUpdateTimerInterval("daily", 5000) });
		}
	}
}
