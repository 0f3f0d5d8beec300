/*
 * Tests GCAdmin and DBConfig against the local database, as the server uses them. Config is static
 * and loaded in every constructor, and the rooms table is emptied there. Test parallelization is
 * turned off for the whole assembly, since all tests share one database and the static Config.
 * Where a test changes shared tables or static settings, it saves and restores them in finally.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using de.obtatra.groupchat.gcadminserverlib;
using de.obtatra.groupchat.gcconfig;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GroupChat.Tests
{
	/// <summary>GCAdmin, as the server uses it, against the local database.</summary>
	public class GCAdminTests
	{
		/// <summary>
		/// Built from Config.DBConnectionString after loadConfig, so it uses the loaded settings.
		/// </summary>
		readonly GCAdmin admin;

		public GCAdminTests()
		{
			// The 5222 passed here is what getJabberServerPort returns later.
			Config.loadConfig(TestEnv.DBConString, "localhost", "5222");
			TestEnv.Psql("DELETE FROM rooms");
			admin = new GCAdmin(Config.DBConnectionString);
		}

		/// <summary>
		/// The time fields use today's date with the wanted hour; only their HH:mm part is
		/// compared.
		/// </summary>
		static GCRoom Room(string name)
		{
			return new GCRoom { strRoomName = name, strRoomDesc = "about " + name, bolRoomEnabled = true, intMaxUsers = 7,
				intRoomType = 2, strRoomSalutation = "Hello", dtVAlidFrom = new DateTime(2026, 1, 2), dtVAlidTo = new DateTime(2026, 3, 4),
				dtVAlidFromTime = DateTime.Today.AddHours(8).AddMinutes(30), dtVAlidToTime = DateTime.Today.AddHours(17) };
		}

		[Fact]
		public void RoomsAreAddedListedChangedAndDeleted()
		{
			admin.addRoom(Room("lobby"));
			// getRoom gives a list: elements 0 to 3 are name, enabled as "1", description and
			// maximum users, and element 8 is the room type.
			Assert.Equal("lobby 1 about lobby 7 2", string.Join(" ", admin.getRoom("lobby").GetRange(0, 4).ToArray()) + " " + admin.getRoom("lobby")[8]);
			GCRoom got = (GCRoom)admin.getRoomList().ToArray().First(r => ((GCRoom)r).strRoomName == "lobby");
			Assert.Equal(new object[] { "about lobby", true, 7, 2, "Hello", new DateTime(2026, 1, 2), new DateTime(2026, 3, 4), "08:30", "17:00" },
				new object[] { got.strRoomDesc, got.bolRoomEnabled, got.intMaxUsers, got.intRoomType, got.strRoomSalutation,
					got.dtVAlidFrom, got.dtVAlidTo, got.dtVAlidFromTime.ToString("HH:mm"), got.dtVAlidToTime.ToString("HH:mm") });

			GCRoom changed = Room("lobby");
			changed.intMaxUsers = 9;
			changed.bolRoomEnabled = false;
			// A null salutation is read back as an empty string, while a room that does not exist
			// gives null.
			changed.strRoomSalutation = null;
			admin.changeRoom(changed);
			DBConfig db = new DBConfig(Config.DBConnectionString);
			Assert.Equal(9, db.GetMaxUser("lobby"));
			Assert.Equal("0", admin.getRoom("lobby")[1]);
			Assert.Equal("", db.getRoomSalutation("lobby"));
			Assert.Null(db.getRoomSalutation("no such room"));
			// a DBConfig uses the connection string it is given
			Assert.ThrowsAny<Exception>(() => new DBConfig(TestEnv.DBConString.Replace("Port=5432", "Port=1")).makeDBTestConnect());

			admin.deleteRoom("lobby");
			// The constructor emptied rooms, so removing lobby leaves the list empty.
			Assert.Empty(admin.getRoomList());
		}

		[Fact]
		public void DateAndTimePairsWithOneMinValueRoundTripAsMinValue()
		{
			// Only one side of each date pair is MinValue, yet the asserts below expect all four
			// values to come back as MinValue.
			GCRoom room = Room("pairs");
			room.dtVAlidTo = DateTime.MinValue;
			room.dtVAlidFromTime = DateTime.MinValue;
			admin.addRoom(room);
			GCRoom got = (GCRoom)admin.getRoomList().ToArray().First(r => ((GCRoom)r).strRoomName == "pairs");
			admin.deleteRoom("pairs");
			Assert.Equal(new[] { DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue },
				new[] { got.dtVAlidFrom, got.dtVAlidTo, got.dtVAlidFromTime, got.dtVAlidToTime });
		}

		[Fact]
		public void OccupantsAreCountedPerRoomAndInAll()
		{
			admin.addRoom(Room("busy"));
			// Occupants are inserted directly, since the admin API has no call to add them.
			TestEnv.Psql("INSERT INTO room_occupants VALUES ('busy', 'a@localhost', 'a'), ('busy', 'b@localhost', 'b')");
			try
			{
				Assert.Equal(2, admin.getOccupants("busy"));
				// getAllOccupants must equal the count over the whole table, whatever other rows
				// it holds.
				Assert.Equal(int.Parse(TestEnv.Psql("SELECT count(*) FROM room_occupants")), admin.getAllOccupants());
			}
			finally { admin.deleteRoom("busy"); }
			// Once the room is deleted its occupants count as 0.
			Assert.Equal(0, admin.getOccupants("busy"));
		}

		[Fact]
		public void RoomAffiliationsFollowTheDeleteOptions()
		{
			admin.addRoom(Room("aff"));
			admin.addRoom(Room("aff2"));
			try
			{
				// A bare nick gets @localhost added, while a jid with a domain stays as given. The
				// asserts show the numbers 2 and 4 stored as admin and outcast, and the last
				// argument 0 adds without deleting.
				admin.setRoomAffiliation("aff", "mod", 2, 0);
				admin.setRoomAffiliation("aff", "out@elsewhere", 4, 0);
				admin.setRoomAffiliation("aff2", "mod", 4, 0);
				Assert.Equal(new[] { "admin mod@localhost", "outcast out@elsewhere" }, Affiliations("aff"));

				admin.setRoomAffiliation("aff", "mod", 4, 1);    // no such record: nothing goes
				Assert.Equal(2, Affiliations("aff").Length);
				admin.setRoomAffiliation("aff", "mod", 2, 1);    // same room, jid and affiliation
				Assert.Equal(new[] { "outcast out@elsewhere" }, Affiliations("aff"));
				admin.setRoomAffiliation("aff", "out@elsewhere", 0, 2);    // same room and jid
				Assert.Empty(Affiliations("aff"));
				admin.setRoomAffiliation("aff", "mod", 2, 0);
				admin.setRoomAffiliation("aff", "mod", 0, 3);    // same jid in every room
				Assert.Empty(Affiliations("aff"));
				Assert.Empty(Affiliations("aff2"));
			}
			finally { admin.deleteRoom("aff"); admin.deleteRoom("aff2"); }
		}

		/// <summary>
		/// Returns each affiliation of the room as its affiliation name, a space and its jid.
		/// </summary>
		string[] Affiliations(string room)
		{
			ArrayList list = admin.getRoomAffiliation(room);
			string[] result = new string[list.Count];
			for (int i = 0; i < list.Count; i++)
				result[i] = ((GCRoomAffiliation)list[i]).strRoomAffiliatin + " " + ((GCRoomAffiliation)list[i]).strJID;
			return result;
		}

		[Fact]
		public void UsersAreAddedPagedMadeOperatorsAndDeleted()
		{
			// All users are removed first, so the counts and pages below hold only these six
			// users.
			TestEnv.Psql("DELETE FROM users");
			foreach (string name in new[] { "ann", "bob", "cid", "dan", "eve" })
				admin.addUser(name, "pw", "Member");
			// Adding an existing name overwrites it: the password becomes new and the affiliation
			// 4.
			admin.addUser("bob", "new", "outcast");
			Assert.Equal("new 4", TestEnv.Psql("SELECT password || ' ' || affiliation FROM users WHERE jid = 'bob@localhost'"));
			// An affiliation name that is not recognised is stored as 5.
			admin.addUser("zed", "pw", "unknown");
			Assert.Equal("5", TestEnv.Psql("SELECT affiliation FROM users WHERE jid = 'zed@localhost'"));

			Assert.Equal(6, admin.getUsers().Count);
			// getUserPaging(2, 2) gives the third and fourth user, and (2, 5) only the sixth, in
			// the order they were added.
			Assert.Equal(new[] { "cid@localhost", "dan@localhost" }, admin.getUserPaging(2, 2).ToArray());
			Assert.Equal(new[] { "zed@localhost" }, admin.getUserPaging(2, 5).ToArray());
			// For six users the info holds the total of six, the numbers four and one, and two
			// pages.
			Assert.Equal(new[] { "6", "4", "1", "2" }, admin.getUserPagingInfo(4, 1).ToArray());

			admin.setOperatorStatus("ann");
			Assert.Equal("1", TestEnv.Psql("SELECT operator FROM users WHERE jid = 'ann@localhost'"));
			admin.deleteOperatorStatus("ann");
			Assert.Equal("0", TestEnv.Psql("SELECT operator FROM users WHERE jid = 'ann@localhost'"));

			// One relation writes a row for each side, and deleting it with the names swapped
			// removes both rows.
			admin.addContactListRelation("ann", "bob");
			Assert.Equal("2", TestEnv.Psql("SELECT count(*) FROM contactlist WHERE jid IN ('ann@localhost', 'bob@localhost')"));
			admin.deleteContactListRelation("bob", "ann");
			Assert.Equal("0", TestEnv.Psql("SELECT count(*) FROM contactlist"));

			admin.setAvatar("ann", "http://127.0.0.1/a.png", 2);
			Assert.Equal("http://127.0.0.1/a.png 2", TestEnv.Psql("SELECT avatar || ' ' || mimetype FROM users WHERE jid = 'ann@localhost'"));

			admin.deleteUser("ann");
			Assert.DoesNotContain("ann@localhost", admin.getUsers().ToArray());
		}

		[Fact]
		public void SettingsAreKeptStoredAndReloaded()
		{
			// Config.OnForceServiceRestart is static, so the handler is removed in finally.
			bool restarted = false;
			Config.ForceServiceRestart handler = () => restarted = true;
			Config.OnForceServiceRestart += handler;
			// configs is copied aside, because the setters below write straight into it.
			TestEnv.Psql("DROP TABLE IF EXISTS configs_saved; CREATE TABLE configs_saved AS SELECT * FROM configs");
			try
			{
				admin.setJidDomain("chat.example");
				admin.setAuthType("mixed");
				admin.setUserListMode("closed");
				admin.setExternalAuthURL("http://127.0.0.1/auth");
				admin.setExternalAvatarURL("http://127.0.0.1/avatar");
				admin.setAuthTimeout(31);
				admin.setMessageHistory(32);
				admin.setMessageTimeOut(33);
				admin.setIdleTimeout(34);
				admin.setS2SPort(35);
				admin.allowAuthFallback(true);
				admin.allowExternalAvatars(true);
				admin.allowS2S(true);
				admin.allowForeignClient(true);
				Assert.Equal(new object[] { "chat.example", "mixed", "closed", "http://127.0.0.1/auth", "http://127.0.0.1/avatar",
					31, 32, 33, 34, 35, 5222, true, true, true, true },
					new object[] { admin.getJidDomain(), admin.getAuthType(), admin.getUserListMode(), admin.getExternalAuthURL(),
					admin.getExternalAvatarURL(), admin.getAuthTimeout(), admin.getMessageHistory(), admin.getMessageTimeOut(),
					admin.getIdleTimeout(), admin.getS2SPort(), admin.getJabberServerPort(), admin.isAuthFallbackAllowed(),
					admin.isExternalAvatarsAllowed(), admin.isS2SAllowed(), admin.isForeignClientAllowed() });
				// Only the ten text and number settings are counted by value; the boolean switches
				// are not included.
				Assert.Equal("10", TestEnv.Psql("SELECT count(*) FROM configs WHERE value IN ('chat.example', 'mixed', 'closed', " +
					"'http://127.0.0.1/auth', 'http://127.0.0.1/avatar', '31', '32', '33', '34', '35')"));

				// The row is changed behind GCAdmin's back, so reading 77 afterwards shows that
				// forceServiceRestart reloads Config from the database.
				TestEnv.Psql("UPDATE configs SET value = '77' WHERE name = 'connectionCheckTime'");
				admin.forceServiceRestart();
				Assert.True(restarted);
				Assert.Equal(77, Config.ConnectionCheckTime);
				Assert.Equal("chat.example", admin.getJidDomain());
			}
			finally
			{
				Config.OnForceServiceRestart -= handler;
				TestEnv.Psql("DELETE FROM configs; INSERT INTO configs SELECT * FROM configs_saved; DROP TABLE configs_saved");
				// After configs is restored, Config is reloaded again so later tests see the
				// original settings.
				Config.forceServiceRestart();
			}
		}

		[Fact]
		public void MessageHistoryKeepsTheLastRoomMessages()
		{
			TestEnv.Psql("DELETE FROM messages");
			DBConfig db = new DBConfig(Config.DBConnectionString);
			// Two more messages than the history limit are written, so the history keeps m3 up to
			// the last one.
			for (int i = 1; i <= Config.MessageHistory + 2; i++)
				db.setMessageHistory("lobby@conference.localhost/ann", "lobby@conference.localhost", "m" + i, "ann@localhost");
			// A single-user chat message is stored with the sender's IP, and it does not show up
			// in the room history.
			db.setSUCMessageHistory("ann@localhost", "bob@localhost", "hi bob", "127.0.0.1");
			ArrayList history = db.getMessageHistory("lobby");
			Assert.Equal(Config.MessageHistory, history.Count);
			Assert.Equal("m3", ((ArrayList)history[0])[2]);
			Assert.Equal("127.0.0.1", TestEnv.Psql("SELECT ip FROM messages WHERE jidto = 'bob@localhost'"));
		}

		[Fact]
		public void ChatLogIsFilteredAndPaged()
		{
			TestEnv.Psql("DELETE FROM messages");
			DBConfig db = new DBConfig(Config.DBConnectionString);
			db.setMessageHistory("lobby@conference.localhost/ann", "lobby@conference.localhost", "hello all", "ann@localhost");
			db.setMessageHistory("lobby@conference.localhost/bob", "lobby@conference.localhost", "hello ann", "bob@localhost");
			db.setMessageHistory("cafe@conference.localhost/bob", "cafe@conference.localhost", "coffee", "bob@localhost");
			TestEnv.Psql("INSERT INTO messages (created, jidfrom, jidto, message, jid, roomname) VALUES " +
				"('2020-05-06 03:04', 'lobby@conference.localhost/ann', 'lobby@conference.localhost', 'old', 'ann@localhost', 'lobby')");
			DateTime none = DateTime.MinValue;

			// Table 0 is one row of four counts; table 1, named chatlog, holds the rows, with the
			// message text in column 4.
			DataSet page = admin.getChatLog(1, 1, none, none, none, none, "ann", false, "lobby", "");
			Assert.Equal("2 1 1 2", string.Join(" ", page.Tables[0].Rows[0].ItemArray));
			Assert.Equal("chatlog", page.Tables[1].TableName);
			Assert.Equal("old", page.Tables[1].Rows[0][4]);

			// With true the user must match the jid exactly: bob has two messages.
			Assert.Equal(2, admin.getChatLogAll(none, none, none, none, "bob@localhost", true, "", "").Tables[0].Rows.Count);
			Assert.Equal("hello all", admin.getChatLogAll(none, none, none, none, "ann@localhost", true, null, "hello").Tables[0].Rows[0][4]);
			// A user given as a single space and a null text filter are ignored, so only the room
			// filter applies.
			Assert.Equal(1, admin.getChatLogAll(none, none, none, none, " ", true, "cafe", null).Tables[0].Rows.Count);
			Assert.Equal("old", admin.getChatLogAll(new DateTime(2020, 5, 1), new DateTime(2020, 5, 31), none, none, null, false, null, null).Tables[0].Rows[0][4]);
			// A time-of-day range from 03:00 to 03:04 still finds the row created at 03:04.
			Assert.Equal("old", admin.getChatLogAll(none, none, DateTime.Today.AddHours(3), DateTime.Today.AddHours(3).AddMinutes(4), null, false, null, null).Tables[0].Rows[0][4]);
			// With no filters at all, all four stored messages are returned.
			Assert.Equal(4, admin.getChatLogAll(none, none, none, none, null, false, null, null).Tables[0].Rows.Count);
		}

		[Fact]
		public void CensoredRoomRotatesItsModerators()
		{
			// Moderators are handed out in turn. Adding a name twice keeps one entry, and with
			// none an empty string is returned.
			GCCensored censored = new GCCensored();
			Assert.Equal("", censored.getNextModerator());
			censored.addModerator("a");
			censored.addModerator("b");
			censored.addModerator("b");
			censored.addModerator("c");
			Assert.Equal(new[] { "a", "b", "c", "a", "b" }, new[] { censored.getNextModerator(), censored.getNextModerator(),
				censored.getNextModerator(), censored.getNextModerator(), censored.getNextModerator() });
			// After a is removed the turn goes on among the rest, starting again at b.
			censored.removeModerator("a");
			Assert.Equal(new[] { "b", "c", "b" }, new[] { censored.getNextModerator(), censored.getNextModerator(), censored.getNextModerator() });
		}
	}
}
