/*
 * Runs the GroupChat server and the WebControl front end as real processes, then drives them over
 * HTTP. The constructor builds a registry with TestEnv.MakeRegistry, starts the server on it, and
 * starts the web start.sh with that registry path and a FastCGI port in its environment. Every
 * test waits until all three ports answer, and Dispose stops both processes. The SOAP test posts
 * raw envelopes to the service. The page test walks the WebForms page through postbacks that carry
 * forward its hidden state fields, and it checks both validator messages and the error text shown
 * when the server refuses a request.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace GroupChat.Tests
{
	/// <summary>GroupChat WebControl on nginx and fastcgi-mono-server4, started as the README says.</summary>
	public class WebControlTests : IDisposable
	{
		const string Url = "http://127.0.0.1:18080/GCWebControl/";
		/// <summary>
		/// xUnit creates a new instance for each test, so each test gets its own server and web
		/// processes, and Dispose ends them.
		/// </summary>
		readonly Process server, web;

		public WebControlTests()
		{
			string reg = TestEnv.MakeRegistry(">8085<", ">18087<", ">8080<", ">18080<");
			server = TestEnv.StartServer(reg);
			var psi = new ProcessStartInfo(Path.Combine(TestEnv.Root, "GCWebControl", "web", "start.sh")) { UseShellExecute = false };
			psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = reg;
			psi.EnvironmentVariables["GC_FCGI_PORT"] = "19000";
			web = Process.Start(psi);
			// All three ports must accept connections before a test runs, each with a wait of 30
			// passed to WaitForPort.
			Assert.True(TestEnv.WaitForPort(18087, 30));
			Assert.True(TestEnv.WaitForPort(18080, 30));
			Assert.True(TestEnv.WaitForPort(19000, 30));
		}

		public void Dispose()
		{
			// The addUser test kills the server itself, so the server may already have exited
			// here.
			if (!server.HasExited) server.Kill();
			// Sends SIGTERM to the start.sh process through kill, then waits up to 10 seconds for
			// it to end.
			Process.Start("kill", "-TERM " + web.Id).WaitForExit();
			web.WaitForExit(10000);
		}

		/// <summary>
		/// Wraps body in a SOAP 1.1 envelope and posts it to the asmx endpoint, with a SOAPAction
		/// header naming the method, and returns the response text.
		/// </summary>
		static string Soap(string method, string body)
		{
			var client = new WebClient { Encoding = Encoding.UTF8 };
			client.Headers["Content-Type"] = "text/xml; charset=utf-8";
			client.Headers["SOAPAction"] = "\"norterex::GCWebControlServicePortType#" + method + "\"";
			return client.UploadString(Url + "GCWebControlService.asmx",
				"<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
				+ body + "</soap:Body></soap:Envelope>");
		}

		[Fact]
		public void AddUserAnswersTheRefusalAndTheConnectionError()
		{
			const string request = "<objReq xmlns=\"http://www.chatadmin.example/gcwebcontrol/AddUserRequest.xsd\" xmlns:m=\"http://www.chatadmin.example/gcwebcontrol/AddUserRequestMessage.xsd\">"
				+ "<m:Username>Bob</m:Username><m:Password>PW</m:Password><m:Affiliation>member</m:Affiliation></objReq>";
			string refused = Soap("addUser", request);
			Assert.Contains(">false</Success>", refused);
			// The expected text shows "bob" in lower case although the request sends "Bob", so the
			// username is lowercased before it reaches the server call.
			Assert.Contains("An error occured in addUser(bob, PW, member) method. ### Exception: <", refused);

			// With the server gone, the same request must come back as a SOAP answer that reports
			// the refused connection.
			server.Kill();
			server.WaitForExit();
			Assert.Contains("### Exception: Connection refused<", Soap("addUser", request));
		}

		[Fact]
		public void PageOpensAndItsValidatorsRejectBadInput()
		{
			// Uses a single CookieClient so the ASP.NET session survives across all the postbacks
			// below.
			var client = new CookieClient { Encoding = Encoding.UTF8 };
			Assert.Contains("GCWebControlPage.aspx", client.DownloadString(Url));
			string page = client.DownloadString(Url + "GCWebControlPage.aspx");
			foreach (string section in new[] { ">Rooms<", ">Room details<", ">Room users<", ">Server settings<", ">Chat log<" })
				Assert.Contains(section, page);

			// Image buttons post their click as name.x and name.y coordinates with an empty event
			// target, and that is how this switches sections.
			page = PostBack(client, page, "", new NameValueCollection { { "ImageButtonRoomList.x", "1" }, { "ImageButtonRoomList.y", "1" } });
			page = PostBack(client, page, "lbCreateRoom", new NameValueCollection());
			NameValueCollection room = new NameValueCollection {
				{ "txbRoomName", "bad name" }, { "txbRoomDesc", "desc" }, { "txbMaxUser", "5" }, { "ddlRoomType", "2" }, { "radRoomEnabled", "true" } };
			// "bad name" contains a space, so the room-name validator rejects it before anything
			// is sent to the server.
			Assert.Contains("Room name: up to 50 letters, digits, _ or - (no spaces or umlauts).", PostBack(client, page, "lbRoomChange", room));
			// a valid room reaches the server, and its refusal is shown
			room["txbRoomName"] = "lobby";
			Assert.Contains(">lbRoomChange_Click(): <", PostBack(client, page, "lbRoomChange", room));

			page = PostBack(client, page, "", new NameValueCollection { { "ImageButtonServerConfig2.x", "1" }, { "ImageButtonServerConfig2.y", "1" } });
			NameValueCollection settings = new NameValueCollection {
				{ "txbJidDomain", "localhost" }, { "txbAuthTimeout", "abc" }, { "txbIdleTimeout", "5" }, { "txbMessageHistory", "a5" },
				{ "txbMessageTimeOut", "5" }, { "radAuthType", "Plain" } };
			// "abc" and "a5" each fail their numeric validators, so both messages appear on the
			// same response.
			string rejected = PostBack(client, page, "lbtSaveConfig2", settings);
			Assert.Contains("Authentication timeout: a number of up to 4 digits.", rejected);
			Assert.Contains("Message history: a number.", rejected);
			// The chained assignment sets both fields to "5", so the form passes validation and
			// reaches updateConfig.
			settings["txbAuthTimeout"] = settings["txbMessageHistory"] = "5";
			Assert.Contains(">updateConfig(): ", PostBack(client, page, "lbtSaveConfig2", settings));

			page = PostBack(client, page, "", new NameValueCollection { { "ImageButtonChatLog.x", "1" }, { "ImageButtonChatLog.y", "1" } });
			// 100 is just above the allowed 1 to 99 range.
			Assert.Contains("Results per page: a number from 1 to 99.", PostBack(client, page, "lbtShowLog", new NameValueCollection {
				{ "txtLogResultsPerPage", "100" }, { "txtLogResultsStartingFrom", "0" }, { "radIsJid", "true" } }));
			// a valid query reaches the server and comes back refused
			Assert.Contains(">getChatLog(): <", PostBack(client, page, "lbtShowLog", new NameValueCollection {
				{ "txtLogResultsPerPage", "5" }, { "txtLogResultsStartingFrom", "0" }, { "radIsJid", "true" } }));
		}

		/// <summary>Keeps the session cookie, as a browser does.</summary>
		class CookieClient : WebClient
		{
			/// <summary>
			/// Each client owns one container, and it is attached to every request so cookies set
			/// by earlier responses are sent back.
			/// </summary>
			readonly CookieContainer cookies = new CookieContainer();
			protected override WebRequest GetWebRequest(Uri address)
			{
				var request = (HttpWebRequest)base.GetWebRequest(address);
				request.CookieContainer = cookies;
				return request;
			}
		}

		static string PostBack(WebClient client, string page, string target, NameValueCollection fields)
		{
			// Copies every hidden field named "__" plus capitals, such as the view state, into
			// fields unless the caller already set it, HTML-decoding the attribute value first;
			// the caller's collection is modified in place.
			foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"(__[A-Z]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
				if (fields[m.Groups[1].Value] == null) fields[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
			// Always overwritten, so one collection can be reused for postbacks to different
			// controls.
			fields["__EVENTTARGET"] = target;
			return Encoding.UTF8.GetString(client.UploadValues(Url + "GCWebControlPage.aspx", fields));
		}
	}
}
