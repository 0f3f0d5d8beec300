/*
 * Drives the configuration window and the web control opener through reflection on a real display.
 * A static constructor points Mono at a registry copy with test ports. Each test instance rewrites
 * postgresql.conf and the registry values, so every test starts from the same settings. Ok opens
 * the window, applies delegate changes, presses OK and returns the message box text. Registry and
 * file contents are then read back to see what was saved before a check failed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using de.obtatra.groupchat;
using Microsoft.Win32;
using Npgsql;
using Xunit;

namespace GroupChat.Tests
{
	/// <summary>GroupChat Config and GCWebControlOpener on the display DISPLAY names (Xvfb in CI).</summary>
	public class DesktopTests
	{
		/// <summary>
		/// This is the postgresql.conf beside the configuration assembly, under DBEngine/data,
		/// where the window reads and writes the database port.
		/// </summary>
		static readonly string PgConf;

		/// <summary>
		/// This must run before any window is made, because the registry path is read from the
		/// environment variable.
		/// </summary>
		static DesktopTests()
		{
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH",
				TestEnv.MakeRegistry(">8085<", ">18111<", ">8080<", ">18112<", ">5222<", ">18113<"));
			string dir = Path.Combine(Path.GetDirectoryName(typeof(GroupChatConfig).Assembly.Location), "DBEngine", "data");
			Directory.CreateDirectory(dir);
			PgConf = Path.Combine(dir, "postgresql.conf");
		}

		public DesktopTests()
		{
			// Port 15432 here is the DB port the window must show on opening.
			File.WriteAllText(PgConf, "listen_addresses = 'localhost'\nport = 15432\n");
			RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\GroupChat_Server");
			key.SetValue("strtcpport", "18111");
			key.SetValue("CassiniPort", "18112");
			key.SetValue("strjabberport", "18113");
			key.SetValue("MailAllErrors", "no");
			key.SetValue("SMTPServer", "localhost");
			key.SetValue("AdminEMail", "admin@localhost");
			key.Close();
		}

		/// <summary>
		/// The controls are private fields. A wrong name makes GetField return null and the call
		/// throw, so the test fails instead of passing silently.
		/// </summary>
		static T Control<T>(GroupChatConfig form, string name)
		{
			return (T)typeof(GroupChatConfig).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		/// <summary>Opens the window, sets the given text boxes, presses OK and answers the messages shown.</summary>
		static string Ok(Action<GroupChatConfig> change)
		{
			GroupChatConfig form = new GroupChatConfig();
			try
			{
				form.Show();
				change(form);
				Control<Button>(form, "btnOk").PerformClick();
				return Control<RichTextBox>(form, "richTextBoxMessages").Text;
			}
			finally { form.Dispose(); }
		}

		/// <summary>
		/// Delegates made here can be joined with +; the joined delegate runs each change in the
		/// order written.
		/// </summary>
		static Action<GroupChatConfig> Set(string box, string text)
		{
			return form => Control<TextBox>(form, box).Text = text;
		}

		/// <summary>
		/// Returns null when the value is missing; if the key itself is missing, the using line
		/// throws.
		/// </summary>
		static string Reg(string name)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\GroupChat_Server"))
				return (string)key.GetValue(name);
		}

		[Fact]
		public void ConfigShowsTheSettingsAndRejectsBadPorts()
		{
			GroupChatConfig form = new GroupChatConfig();
			form.Show();
			Assert.Equal(new[] { "18111", "18112", "18113", "15432" }, new[] { Control<TextBox>(form, "txtAdminPort").Text,
				Control<TextBox>(form, "txtWebControlPort").Text, Control<TextBox>(form, "txtChatPort").Text, Control<TextBox>(form, "textBoxDBPort").Text });
			form.Dispose();

			Assert.Equal("The Admin port is not a number.\n", Ok(Set("txtAdminPort", "abc")));
			Assert.Equal("The Admin port must be below 65535.\n", Ok(Set("txtAdminPort", "70000")));
			Assert.Equal("The TCP port must be greater than 0.\n", Ok(Set("txtAdminPort", "0")));
			// Port 0 makes the system pick a free port, which stays busy while the listener runs.
			TcpListener busy = new TcpListener(IPAddress.Loopback, 0);
			busy.Start();
			string port = ((IPEndPoint)busy.LocalEndpoint).Port.ToString();
			Assert.Equal("Port " + port + " is already in use.\n", Ok(Set("txtAdminPort", port)));
			busy.Stop();
			Assert.Equal("The DB port is not a number.\n", Ok(Set("textBoxDBPort", "x")));
			// None of the rejected inputs above reached the registry or the database config file.
			Assert.Equal("18111", Reg("strtcpport"));
			Assert.Contains("port = 15432", File.ReadAllText(PgConf));

			// the admin port is stored before the conflict with the chat port is found
			Assert.Equal("Two connections use the same port.\n", Ok(Set("txtAdminPort", "18113")));
			Assert.Equal("18113", Reg("strtcpport"));
		}

		[Fact]
		public void ConfigChecksTheMailSettings()
		{
			// Turning on mail reports makes the window check the SMTP server and the e-mail
			// address.
			Action<GroupChatConfig> mail = form => Control<CheckBox>(form, "checkBoxReportAllErrorsPerMail").Checked = true;
			// A server name of a single space counts as missing.
			Assert.Equal("An SMTP server is needed to report errors by e-mail.\n", Ok(mail + Set("txtBoxSmtpServer", " ")));
			// The flag is saved as yes even though the check after it failed.
			Assert.Equal("yes", Reg("MailAllErrors"));
			Assert.Equal("The e-mail address is not valid.\n", Ok(mail + Set("txtBoxSmtpServer", "mail.example") + Set("txtBoxEmail", "admin")));
			// The new SMTP server is saved, while the rejected address keeps its old value.
			Assert.Equal(new[] { "mail.example", "admin@localhost" }, new[] { Reg("SMTPServer"), Reg("AdminEMail") });
		}

		[Fact]
		public void ConfigWritesValidChangesAndRestartsTheServices()
		{
			Assert.Equal("The settings were saved and the services restarted.", Ok(Set("txtAdminPort", "18114") + Set("textBoxDBPort", "15433") + Set("txtChatPort", "18115")
				+ (form => Control<CheckBox>(form, "checkBoxautoUpdate").Checked = true) + (form => Control<RadioButton>(form, "radioweekly").Checked = true)));
			// MailAllErrors stays no, because this test never ticks the mail box.
			Assert.Equal(new[] { "18114", "18115", "weekly", "no" }, new[] { Reg("strtcpport"), Reg("strjabberport"), Reg("strupdatebutton"), Reg("MailAllErrors") });
			Assert.Contains("port = 15433", File.ReadAllText(PgConf));
			// The saved connection string is rebuilt with the new DB port and names the groupchat
			// database, with no Encoding part.
			var connection = new NpgsqlConnectionStringBuilder(Reg("strjabberdbconstring"));
			Assert.Equal(15433, connection.Port);
			Assert.Equal("groupchat", connection.Database);
			Assert.DoesNotContain("Encoding", Reg("strjabberdbconstring"));
		}

		[Fact]
		public void ConfigReportsWhatItCannotSave()
		{
			// postgresql.conf cannot be written: the error shows, nothing else is saved
			string data = Path.GetDirectoryName(PgConf);
			// Moving the data folder makes writing postgresql.conf fail with a missing-path error.
			Directory.Move(data, data + ".moved");
			try
			{
				string text = Ok(Set("txtAdminPort", "18116") + Set("textBoxDBPort", "15434"));
				Assert.Contains("Could not find a part of the path", text);
				Assert.DoesNotContain("saved", text);
			}
			finally { Directory.Move(data + ".moved", data); }
			// The admin port entered in the same run was not saved.
			Assert.Equal("18111", Reg("strtcpport"));
		}

		/// <summary>
		/// Runs the opener under Mono with its own registry copy and working directory, and without
		/// the shell, so the environment variable takes effect.
		/// </summary>
		static Process Opener(string registry, string workingDirectory)
		{
			var psi = new ProcessStartInfo("mono", Path.Combine(TestEnv.Root, "GCWebControlOpener", "bin", "GCWebControlOpener.exe"))
			{ WorkingDirectory = workingDirectory, UseShellExecute = false };
			psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
			return Process.Start(psi);
		}

		[Fact]
		public void OpenerHandsTheIndexAddressOn()
		{
			// Mono runs a URL it is asked to open as a command first: a recording command stands there
			string dir = Path.Combine(Path.GetTempPath(), "gcopener-" + Guid.NewGuid().ToString("N"));
			// The URL, split at its slashes, becomes a relative path under the working directory.
			// The script there writes its own path ($0) to the opened file.
			string command = Path.Combine(dir, "http:", "localhost:18080", "GCWebControl", "index.html");
			Directory.CreateDirectory(Path.GetDirectoryName(command));
			File.WriteAllText(command, "#!/bin/sh\necho \"$0\" > \"" + dir + "/opened\"\n");
			Process.Start("chmod", "+x \"" + command + "\"").WaitForExit();

			// The registry copy turns 8080 into 18080, which must then appear as the port of the
			// index address.
			Process opener = Opener(TestEnv.MakeRegistry(">8080<", ">18080<"), dir);
			Assert.True(opener.WaitForExit(30000));
			Assert.Equal(0, opener.ExitCode);
			// $0 is the full path of the script, so only its end must be the address.
			Assert.EndsWith("/http://localhost:18080/GCWebControl/index.html", File.ReadAllText(Path.Combine(dir, "opened")).Trim());
		}

		[Fact]
		public void OpenerWithoutAddressLogsAndShowsFormError()
		{
			string log = Path.GetTempFileName();
			// The CassiniPort value is removed, so reading the registry fails. The log path value
			// is also pointed at a temporary file.
			string reg = TestEnv.MakeRegistry("<value name=\"CassiniPort\" type=\"string\">8080</value>", "", "/tmp/groupchat-server.log", log);
			Process opener = Opener(reg, Path.GetTempPath());
			try
			{
				// Polls for up to 100 × 200 ms = 20 s until the error code reaches the log.
				for (int i = 0; i < 100 && !File.ReadAllText(log).Contains("ERR-GCWO"); i++) Thread.Sleep(200);
				Assert.Contains("description:<Error reading registry values for GroupChat WebControl Opener.>", File.ReadAllText(log));
				string windows = "";
				// xwininfo lists all windows on the display; the loop waits, again up to 20 s, for
				// the error form's title.
				for (int i = 0; i < 100 && !windows.Contains("\"WebControl Opener\""); i++)
				{
					Thread.Sleep(200);
					var xwininfo = Process.Start(new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true });
					windows = xwininfo.StandardOutput.ReadToEnd();
				}
				Assert.Contains("\"WebControl Opener\"", windows);
				// The opener stays running while the error form is open, so finally must kill it.
				Assert.False(opener.HasExited);
			}
			finally { if (!opener.HasExited) opener.Kill(); }
		}
	}
}
