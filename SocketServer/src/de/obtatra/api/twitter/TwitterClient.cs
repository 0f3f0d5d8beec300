using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace de.obtatra.api.twitter
{
	/// <summary>
	/// Client of the Twitter JSON API for TwitterChatroom. The base address is the appSettings
	/// value TwitterApiUrl; every call authenticates with the account's name and password. Lists
	/// come back as List&lt;object&gt; of Dictionary&lt;string, object&gt;, with ids as long.
	/// </summary>
	public class TwitterClient
	{
		/// <summary>id_str of the newest reply handled, the since-id of the next poll</summary>
		public string _strLastReply;
		/// <summary>followers the account had at the last poll of its replies</summary>
		public int _cntFollowers;
		private long _lngNextFollowerCursor = -1;
		private string _strBaseUrl = ConfigurationManager.AppSettings["TwitterApiUrl"] ?? "http://api.twitter.com/1/";

		public List<object> getFollowers(string strUsername, string strPassword)
		{
			return getList(strUsername, strPassword, "statuses/followers.json?screen_name=" + Uri.EscapeDataString(strUsername)
				+ "&cursor=" + _lngNextFollowerCursor);
		}

		public List<object> getFriends(string strUsername, string strPassword)
		{
			return getList(strUsername, strPassword, "statuses/friends.json?screen_name=" + Uri.EscapeDataString(strUsername));
		}

		public List<object> getAllReplies(string strUsername, string strPassword)
		{
			return getReplies(strUsername, strPassword, "statuses/mentions.json");
		}

		public List<object> getAllRepliesSinceID(string strUsername, string strPassword, string strSinceID)
		{
			return getReplies(strUsername, strPassword, "statuses/mentions.json?since_id=" + Uri.EscapeDataString(strSinceID));
		}

		public void sendPublicTweet(string strUsername, string strPassword, string strMessage)
		{
			call(strUsername, strPassword, "statuses/update.json", "status=" + Uri.EscapeDataString(strMessage));
		}

		/// <summary>
		/// Follows the given user. The name ENDFULLSYNC marks the end of a full sync and is not
		/// sent.
		/// </summary>
		public void followUser(string strUsername, string strPassword, string strScreenName, long lngUserID)
		{
			if (strScreenName == "ENDFULLSYNC")
				return;
			call(strUsername, strPassword, "friendships/create.json", "screen_name=" + Uri.EscapeDataString(strScreenName) + "&user_id=" + lngUserID);
		}

		/// <summary>The cursor that the next getFollowers sends.</summary>
		public void setNextFollowerCursor(string strUsername, string strPassword, long lngCursor)
		{
			_lngNextFollowerCursor = lngCursor;
		}

		private List<object> getReplies(string strUsername, string strPassword, string strPath)
		{
			List<object> lstReplies = getList(strUsername, strPassword, strPath);
			Dictionary<string, object> account = (Dictionary<string, object>)call(strUsername, strPassword,
				"users/show.json?screen_name=" + Uri.EscapeDataString(strUsername), null);
			_cntFollowers = Convert.ToInt32(account["followers_count"]);
			return lstReplies;
		}

		private List<object> getList(string strUsername, string strPassword, string strPath)
		{
			List<object> lstResult = new List<object>();
			foreach (object item in (object[])call(strUsername, strPassword, strPath, null))
			{
				Dictionary<string, object> dict = (Dictionary<string, object>)item;
				dict["id"] = Convert.ToInt64(dict["id"]);
				lstResult.Add(dict);
			}
			return lstResult;
		}

		/// <summary>GET, or POST of the form data when strPostData is given; answers the parsed JSON.</summary>
		private object call(string strUsername, string strPassword, string strPath, string strPostData)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_strBaseUrl + strPath);
			request.Timeout = 10000;
			request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(strUsername + ":" + strPassword));
			if (strPostData != null)
			{
				byte[] data = Encoding.UTF8.GetBytes(strPostData);
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				request.ContentLength = data.Length;
				using (Stream stream = request.GetRequestStream())
					stream.Write(data, 0, data.Length);
			}
			using (WebResponse response = request.GetResponse())
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
				return new JavaScriptSerializer().DeserializeObject(reader.ReadToEnd());
		}
	}
}
