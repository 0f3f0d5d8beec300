/*
 * Runs TwitterChatroom against a local Python service on port 18095 with the Twitter API paths.
 * The first test checks that the room follows back and answers mentions. The second uses a
 * listener that drops every connection and counts how many connections one timer tick makes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using de.obtatra.api.twitter;
using de.obtatra.groupchat.socketserver.database;
using Xunit;

namespace GroupChat.Tests
{
	/// <summary>TwitterChatroom against the Twitter stand-in (stubs/twitter) on the port App.config names.</summary>
	public class TwitterChatroomTests
	{
		/// <summary>
		/// Each call logs in with Basic authentication as the given user with the password pw; a
		/// post body turns the call into a POST.
		/// </summary>
		static string Api(string user, string path, string post = null)
		{
			var client = new WebClient { Encoding = Encoding.UTF8 };
			client.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":pw"));
			return post == null ? client.DownloadString("http://127.0.0.1:18095/" + path)
				: client.UploadString("http://127.0.0.1:18095/" + path, post);
		}

		[Fact]
		public void RoomFollowsBackAndAnswersMentions()
		{
			Process stub = Process.Start(new ProcessStartInfo("python3", Path.Combine(TestEnv.Root, "stubs", "twitter", "twitter_stub.py") + " 18095") { UseShellExecute = false });
			TestEnv.Psql("DELETE FROM twitter_rooms; INSERT INTO twitter_rooms VALUES ('lobby', 'gcbot', 'pw', NULL)");
			try
			{
				Assert.True(TestEnv.WaitForPort(18095, 20));
				// Alice and carl follow gcbot, and gcbot already follows carl, so only alice needs
				// following back.
				Api("alice", "friendships/create.json", "screen_name=gcbot");
				Api("carl", "friendships/create.json", "screen_name=gcbot");
				Api("gcbot", "friendships/create.json", "screen_name=carl");
				// Carl's mention has no text and alice's has some; both are expected as replies,
				// in the order they were posted.
				Api("carl", "statuses/update.json", "status=%40gcbot");
				Api("alice", "statuses/update.json", "status=%40gcbot%20hello%20room");

				var room = new TwitterChatroom("gcbot", "pw", "lobby", new DBConnection(TestEnv.DBConString), null);
				var got = new List<string>();
				room.OnNewTwitterReply += (r, from, text) => { lock (got) got.Add(from + ": " + text); };
				room.runTwitterRoom(1);
				// Waits up to 100 × 100 ms = 10 s for both replies.
				for (int i = 0; i < 100 && got.Count < 2; i++) Thread.Sleep(100);
				room.disableTwitterTimer();

				Assert.Equal(new[] { "carl: ", "alice: hello room" }, got);
				Assert.Contains("\"screen_name\": \"alice\"", Api("gcbot", "statuses/friends.json?screen_name=gcbot"));
				string answer = Api("alice", "statuses/mentions.json");
				Assert.Contains("@alice Deine Nachricht: hello room", answer);
				// lastreply holds the id of the last mention handled, which must be alice's.
				string mention = TestEnv.Psql("SELECT lastreply FROM twitter_rooms WHERE room = 'lobby'");
				Assert.Contains("\"id_str\": \"" + mention + "\", \"text\": \"@gcbot hello room\"", Api("gcbot", "statuses/mentions.json"));
			}
			finally { stub.Kill(); stub.WaitForExit(); }
		}

		[Fact]
		public void RoomFallsBackWhenTheServiceFails()
		{
			// a service that closes every connection: each call fails
			var listener = new TcpListener(IPAddress.Loopback, 18095);
			// ReuseAddress lets this listener take port 18095 right after the Python service of
			// the other test has held it.
			listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			listener.Start();
			int connections = 0;
			// Every connection is closed as soon as it is accepted. The loop ends when Stop makes
			// the accept call throw.
			var accept = new Thread(() => { try { while (true) { listener.AcceptTcpClient().Close(); Interlocked.Increment(ref connections); } } catch (SocketException) { } });
			accept.Start();
			try
			{
				var room = new TwitterChatroom("gcbot", "pw", "lobby", new DBConnection(TestEnv.DBConString), null);
				room.runTwitterRoom(1);
				// 4.5 s is enough for the first tick, and the two connections expected show that
				// no further call was made.
				Thread.Sleep(4500);
				room.disableTwitterTimer();
				// one tick: the sync and the reply poll fail, then polling pauses for five minutes
				Assert.Equal(2, connections);
			}
			finally { listener.Stop(); accept.Join(); }
		}
	}
}
