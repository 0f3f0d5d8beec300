/*
 * Runs the socket server's DBConnection against the local PostgreSQL database, one feature per
 * test. Each test instance wipes the tables it touches and seeds three users, so results do not
 * depend on test order. Some checks read the database back through psql instead of DBConnection.
 * The last test covers the performance counters in the same assembly.
 */
using System.Data;
using System.Diagnostics;
using System.Linq;
using de.obtatra.groupchat.gcconfig;
using de.obtatra.groupchat.socketserver;
using de.obtatra.groupchat.socketserver.database;
using Xunit;

namespace GroupChat.Tests
{
	/// <summary>The socket server's database access, against the local database.</summary>
	public class DBConnectionTests
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so each test gets its own connection object
		/// and a freshly seeded database.
		/// </summary>
		readonly DBConnection db = new DBConnection(TestEnv.DBConString);

		/// <summary>
		/// Ann is the only operator, and cid has a foreign domain; the roster and presence tests
		/// depend on exactly these three rows.
		/// </summary>
		public DBConnectionTests()
		{
			TestEnv.Psql("DELETE FROM users; DELETE FROM contactlist; DELETE FROM offline_messages; DELETE FROM offline_presences; " +
				"DELETE FROM detection_results; DELETE FROM twitter_rooms; DELETE FROM rtmp_servers; " +
				"INSERT INTO users (jid, password, operator) VALUES ('ann@localhost', 'pa', 1), ('bob@localhost', 'pb', 0), ('cid@elsewhere', 'pc', 0)");
		}

		/// <summary>
		/// Turns one column of the first result table into strings, so result sets can be compared
		/// as arrays; an empty result gives an empty array.
		/// </summary>
		static string[] Column(DataSet ds, int column = 0)
		{
			return ds.Tables[0].Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray();
		}

		[Fact]
		public void GuestsAreCreatedSeenAndDeleted()
		{
			Assert.True(db.createGuestAccount("Guest1"));
			// The guest name is matched without regard to case: created as Guest1, found as
			// guest1, deleted as GUEST1.
			Assert.True(db.isGuest("guest1"));
			Assert.False(db.isGuest("ann@localhost"));
			Assert.False(db.createGuestAccount("guest1"));    // already there: the error path answers false
			db.deleteGuestAccount("GUEST1");
			Assert.False(db.isGuest("guest1"));
			db.createGuestAccount("guest2");
			db.createGuestAccount("guest3");
			db.deleteAllGuestAccounts();
			// Guests carry guest = 1 in users, so zero such rows means every guest went, including
			// ones never checked one by one.
			Assert.Equal("0", TestEnv.Psql("SELECT count(*) FROM users WHERE guest = 1"));
		}

		[Fact]
		public void OfflineMessagesAndPresencesAreStoredReadAndDeleted()
		{
			// The jids are stored in lower case, since the reads below use bob@localhost and
			// BOB@localhost and still find the rows.
			db.storeOfflineMessage("Ann@localhost", "Bob@localhost", "see you");
			db.storePresence("ann@localhost", "bob@localhost", "subscribe");
			// Column 2 of a stored message row is its text; column 0 of a stored presence row is
			// the sender.
			Assert.Equal(new[] { "see you" }, Column(db.getStoredMessage("bob@localhost"), 2));
			Assert.Equal(new[] { "ann@localhost" }, Column(db.getStoredPresence("BOB@localhost")));
			db.DeleteStoredMessages("bob@localhost");
			db.DeleteStoredPresence("bob@localhost");
			Assert.Empty(Column(db.getStoredMessage("bob@localhost")));
			Assert.Empty(Column(db.getStoredPresence("bob@localhost")));
		}

		[Fact]
		public void RosterAndPresenceFollowThePersonalRosterSetting()
		{
			// PersonalRoster is static configuration shared by all tests, so its value is saved
			// here and restored in finally.
			bool personal = Config.PersonalRoster;
			try
			{
				db.addContactList("ann@localhost", "cid@elsewhere", "Friends");
				Config.PersonalRoster = true;
				// With a personal roster only the contactlist rows count: ann sees cid alone, and
				// column 2 holds the group name.
				Assert.Equal(new[] { "cid@elsewhere" }, Column(db.getRosterData("ann@localhost")));
				Assert.Equal("Friends", db.getRosterData("ann@localhost").Tables[0].Rows[0][2]);
				Assert.Equal(new[] { "ann@localhost" }, Column(db.getPresenceMessageUsers("cid@elsewhere")));
				Assert.Equal(new[] { "cid@elsewhere" }, Column(db.getPresenceData("ann@localhost")));
				Assert.Equal(new[] { "cid@elsewhere" }, Column(db.getForeignPresenceData("ann@localhost")));

				Config.PersonalRoster = false;
				// Without a personal roster every other user appears, whether or not a contactlist
				// row exists.
				Assert.Equal(new[] { "bob@localhost", "cid@elsewhere" }, Column(db.getRosterData("ann@localhost")));
				Assert.Equal(new[] { "ann@localhost", "bob@localhost" }, Column(db.getPresenceMessageUsers("cid@elsewhere")));
				Assert.Equal(new[] { "bob@localhost", "cid@elsewhere" }, Column(db.getPresenceData("ann@localhost")));

				// After the row is deleted the personal roster is empty again, showing the delete
				// hit the pair added above.
				db.DeleteCONTACTLIST("ann@localhost", "cid@elsewhere");
				Config.PersonalRoster = true;
				Assert.Empty(Column(db.getRosterData("ann@localhost")));
			}
			finally { Config.PersonalRoster = personal; }
		}

		[Fact]
		public void StatusOperatorsAndAuthData()
		{
			Assert.True(db.isOperator("Ann@localhost"));
			Assert.False(db.isOperator("bob@localhost"));
			// Both users are set online, but only ann is listed next, because getOperatorsOnline
			// also needs the operator flag.
			db.updateUserStatus(1, "ann@localhost");
			db.updateUserStatus(1, "bob@localhost");
			Assert.Equal(new[] { "ann@localhost" }, Column(db.getOperatorsOnline()));
			// Column 2 of a roster item row is the status just written.
			Assert.Equal("1", db.getRosterItemData("bob@localhost").Tables[0].Rows[0][2].ToString());
			db.updateUserStatusAllZero();
			Assert.Empty(Column(db.getOperatorsOnline()));

			// The password is in column 1 for all three authentication lookups, and the jid lookup
			// ignores case.
			Assert.Equal("pa", db.getPlainAuthData("ANN@localhost").Tables[0].Rows[0][1]);
			Assert.Equal("pa", db.getDigestAuthData("ann@localhost").Tables[0].Rows[0][1]);
			Assert.Equal("pa", db.getZeroKnowledgeData("ann@localhost").Tables[0].Rows[0][1]);
			Assert.Empty(Column(db.getPlainAuthData("nobody@localhost")));

			TestEnv.Psql("UPDATE users SET avatar = 'http://127.0.0.1/a.png', mimetype = 2 WHERE jid = 'ann@localhost'");
			// The hash that getAvatarFromHash takes is the MD5 of the jid, computed here by the
			// database itself.
			Assert.Equal(new[] { "http://127.0.0.1/a.png" }, Column(db.getAvatarFromHash(TestEnv.Psql("SELECT md5('ann@localhost')"))));
		}

		[Fact]
		public void DetectionResultsAreSetReadAndDeleted()
		{
			db.setBDresult("Ann@localhost", "Bob@localhost", "<result/>");
			// The second call replaces the first, so only one row with the newer result is left
			// for the pair.
			db.setBDresult("ann@localhost", "bob@localhost", "<result>2</result>");
			Assert.Equal(new[] { "<result>2</result>" }, Column(db.getDetectionResults("ann@localhost"), 1));
			db.deleteDetectionResults("ann@localhost");
			Assert.Empty(Column(db.getDetectionResults("ann@localhost")));
		}

		[Fact]
		public void SchemaVersionIsReadAndUpgraded()
		{
			// Only the 1.0 row is left, so the version read first is 1.0.
			TestEnv.Psql("DELETE FROM schema_version WHERE version <> '1.0'");
			Assert.Equal("1.0", db.getDBSchemaVer());
			// upgradeDBSchemaVer runs the SQL it is given. This row is installed one second later,
			// and the version read afterwards is 1.1.
			db.upgradeDBSchemaVer("INSERT INTO schema_version (version, installed) VALUES ('1.1', localtimestamp + interval '1 second')");
			Assert.Equal("1.1", db.getDBSchemaVer());
			TestEnv.Psql("DELETE FROM schema_version WHERE version <> '1.0'");
		}

		[Fact]
		public void TwitterRoomsAndRtmpServer()
		{
			TestEnv.Psql("INSERT INTO twitter_rooms VALUES ('lobby', 'gcbot', 'secret', NULL)");
			// The reply id becomes the fourth column, which the seeded row left NULL.
			db.updateTwitterLastReply("lobby", "1234");
			Assert.Equal("lobby gcbot secret 1234", string.Join(" ", db.getRooms2Twitter().Tables[0].Rows[0].ItemArray));

			GCVideo none = db.GetRtmpServer("ann");
			// Without any rtmp_servers row the call still returns a GCVideo, but with no server.
			Assert.Null(none.server);
			TestEnv.Psql("INSERT INTO rtmp_servers VALUES ('127.0.0.1', 1935, 'live')");
			GCVideo video = db.GetRtmpServer("ann");
			Assert.Equal("127.0.0.1 1935 live", video.server + " " + video.port + " " + video.appname);
			// The scope password is 100 lower-case letters and is also stored in rtmp_scopes under
			// the nickname.
			Assert.Matches("^[a-z]{100}$", video.scopepw);
			Assert.Equal(video.scopepw, TestEnv.Psql("SELECT password FROM rtmp_scopes WHERE nickname = 'ann'"));
		}

		[Fact]
		public void PerfCounterCountsUsersAndMessages()
		{
			// The counters persist outside the process, so all three are reset first; 3 added and
			// 1 removed then reads back as 2.
			PerfCounter perf = new PerfCounter();
			perf.resetConnectedUsers();
			perf.resetIncomingMessages();
			perf.resetOutgoingMessages();
			perf.incConnectedUsers(3);
			perf.decConnectedUsers(1);
			perf.incIncomingMessages(4);
			perf.incOutgoingMessages(5);
			// The counter is opened read-only; RawValue is the plain stored count.
			long Read(string counter) => new PerformanceCounter(Strings.CategoryName(), counter, true).RawValue;
			Assert.Equal(new long[] { 2, 4, 5 }, new[] { Read(Strings.ConnectedUsersCounterName()),
				Read(Strings.IncomingMessagesCounterName()), Read(Strings.OutgoingMessagesCounterName()) });
		}
	}
}
