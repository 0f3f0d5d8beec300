/*
 * Polls a Twitter account's replies on a timer, answers each reply with a public tweet that echoes
 * it, and raises OnNewTwitterReply so the server can pass the text on. Before the first reply
 * fetch, and again on each tick of an optional full-sync timer, it follows every follower who is
 * not yet a friend. An exception in any timer step calls fallBackProcedure, which pauses both
 * timers for five minutes and then restarts them. The last seen reply ID is kept in the client
 * object and written to the database, and the constructor can seed it so polling resumes from
 * there.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Timers;

using Sessions;
using de.obtatra.groupchat.socketserver.database;

namespace de.obtatra.api.twitter
{
    public class TwitterChatroom
    {
        /// <summary>
        /// Besides sending requests, this object carries state between ticks: _strLastReply (the
        /// newest handled reply ID) and _cntFollowers, which elapsed compares with the loaded
        /// followers table.
        /// </summary>
        private TwitterClient _objTwitterAPI = new TwitterClient();
        /// <summary>
        /// Stays true until a full sync succeeds inside elapsed, so a failed sync is retried on the
        /// next tick; runTwitterRoom sets it again.
        /// </summary>
        private bool _bolActivateFullSync = true;
        public string strRoom, strUsername;
        private string _strPassword;
        private DBConnection _objServerDB;
        public delegate void NewTwitterReply(TwitterChatroom objTwitterChatRoom, string strFromTwitterUser, string strMessage);
        public event NewTwitterReply OnNewTwitterReply;
        /// <summary>
        /// Both tables map screen name to user ID (long); the load methods replace them, and
        /// syncAllFollowersWithFriends(false) reuses the friends table from the previous load.
        /// </summary>
        private Hashtable _hashFollowers;
        private Hashtable _hashFriends;
        private Timer _objTimer = null;
        private Timer _objTimerFullSync = null;
        private Timer _objFallbackTimer = null;

        public TwitterChatroom(string strUsername, string strPassword)
        {
            this.strUsername = strUsername;
            _strPassword = strPassword;
        }

        /// <summary>
        /// A null strLastReply makes the first poll fetch all replies instead of only newer ones.
        /// </summary>
        public TwitterChatroom(string strUsername, string strPassword, string strRoom, DBConnection dbCon, string strLastReply)
            : this(strUsername, strPassword)
        {
            this.strRoom = strRoom;

            _objServerDB = dbCon;
            _objTwitterAPI._strLastReply = strLastReply;
        }

        /// <summary>
        /// Rebuilds the table from scratch; a null list leaves it empty. Each item must be a
        /// dictionary with "screen_name" and "id", and Hashtable.Add throws on a repeated name,
        /// which reaches the caller's catch.
        /// </summary>
        private void loadFollowersList()
        {
            _hashFollowers = new Hashtable();

            List<object> lstFollowers = _objTwitterAPI.getFollowers(strUsername, _strPassword);

            if (lstFollowers != null)
            {
                for (int i = 0; i < lstFollowers.Count; i++)
                {
                    Dictionary<string, object> dict = (Dictionary<string, object>) lstFollowers[i];

                    string strFollower = (string) dict["screen_name"];
                    long lngUserID = (long) dict["id"];

                    _hashFollowers.Add(strFollower, lngUserID);
                }
            }
        }

        private void loadFriendsList()
        {
            _hashFriends = new Hashtable();

            List<object> lstFriends = _objTwitterAPI.getFriends(strUsername, _strPassword);

            if (lstFriends != null)
            {
                for (int i = 0; i < lstFriends.Count; i++)
                {
                    Dictionary<string, object> dict = (Dictionary<string, object>) lstFriends[i];

                    string strFriend = (string) dict["screen_name"];
                    long lngUserID = (long) dict["id"];

                    _hashFriends.Add(strFriend, lngUserID);
                }
            }
        }

        /// <summary>
        /// Sends a public tweet and discards any exception, so the caller never learns whether it
        /// failed.
        /// </summary>
        public void sendMsgWOE(string strMsg)
        {
            try
            {
                _objTwitterAPI.sendPublicTweet(strUsername, _strPassword, strMsg);
            }
            catch(Exception){}
        }

        /// <summary>
        /// Starts reply polling with the interval in seconds, for example 30 gives 30000 ms; the
        /// full-sync timer must be started separately through enableFullSyncTimer.
        /// </summary>
        public void runTwitterRoom(int intIntervalInSecs)
        {
            _bolActivateFullSync = true;
            enableTwitterTimer(intIntervalInSecs);
        }

        /// <summary>
        /// Pauses polling and full sync for 300000 ms (5 minutes), then elapsedFallback re-enables
        /// both. Each call replaces the fallback timer, stopping the one before.
        /// </summary>
        private void fallBackProcedure()
        {
            if (_objFallbackTimer != null)
                _objFallbackTimer.Dispose();
            _objFallbackTimer = new Timer();
            _objFallbackTimer.Elapsed += new ElapsedEventHandler(this.elapsedFallback);
            _objFallbackTimer.Interval = 300000;

            // Timers that were never created are skipped; they are only disabled, so
            // elapsedFallback can re-enable the same instances.
            if (_objTimer != null)
                _objTimer.Enabled = false;
            if (_objTimerFullSync != null)
                _objTimerFullSync.Enabled = false;

            _objFallbackTimer.Enabled = true;
        }

        /// <summary>
        /// The interval is in minutes: 15 gives 60000 * 15 = 900000 ms. The field then points to
        /// the new timer, which disableFullSyncTimer and the fallback pause control.
        /// </summary>
        public void enableFullSyncTimer(int intIntervalInMins)
        {
            _objTimerFullSync = new System.Timers.Timer();
            _objTimerFullSync.Elapsed += new System.Timers.ElapsedEventHandler(this.elapsedFullSync);
            _objTimerFullSync.Interval = 60000*intIntervalInMins;
            _objTimerFullSync.Enabled = true;
        }

        public void disableFullSyncTimer()
        {
            if(_objTimerFullSync != null)
                _objTimerFullSync.Enabled = false;
        }

        /// <summary>
        /// The field then points to the new timer, which elapsed, disableTwitterTimer and the
        /// fallback pause control.
        /// </summary>
        public void enableTwitterTimer(int intIntervalInSecs)
        {
            _objTimer = new System.Timers.Timer();
            _objTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.elapsed);
            _objTimer.Interval = 1000 * intIntervalInSecs;
            _objTimer.Enabled = true;
        }

        public void disableTwitterTimer()
        {
            if (_objTimer != null)
                _objTimer.Enabled = false;
        }

        public void syncAllFollowersWithFriends()
        {
            syncAllFollowersWithFriends(true);
        }

        /// <summary>
        /// Exceptions from loading or following are not caught here; every caller in this class
        /// catches them and starts the fallback pause.
        /// </summary>
        public void syncAllFollowersWithFriends(bool bolUpdateFriendsHT)
        {
            loadFollowersList();

            if(bolUpdateFriendsHT)
                loadFriendsList();

            // Step 1: Falls Follower nicht friend -> folgen
            foreach(string strFollower in _hashFollowers.Keys)
            {
                // The Hashtable indexer returns null for a missing key, so null means the follower
                // is not yet followed.
                object objFollowingTime = _hashFriends[strFollower];
                if (objFollowingTime == null)
                {
                    // follow
                    long lngUserID = (long)_hashFollowers[strFollower];
                    _objTwitterAPI.followUser(strUsername, _strPassword, strFollower, lngUserID);
                    // Recording the new friend keeps a later pass that skips reloading friends
                    // from following the same user again.
                    _hashFriends.Add(strFollower, lngUserID);
                }
            }

            // Step 2: End FullSync-Vorgang
            _objTwitterAPI.followUser(strUsername, _strPassword, "ENDFULLSYNC", 123);
        }

        /// <summary>
        /// Main polling tick. The steps run in order: stop the timer, optionally run the full sync,
        /// fetch replies, answer and report them, and restart the timer unless a fallback pause is
        /// running.
        /// </summary>
        private void elapsed(object source, ElapsedEventArgs e)
        {
            // Disable timer until replies have been answered
            _objTimer.Enabled = false;

            if (_bolActivateFullSync)
            {
                try
                {
                    syncAllFollowersWithFriends();

                    _bolActivateFullSync = false;
                }
                catch (Exception) {
                    // The reply fetch below still runs in this same tick after a failed sync.
                    fallBackProcedure();
                }
            }

            // Step 1: Get API Replies
            List<object> lstReplies = null;
            try
            {
                // With no stored ID all replies are fetched; otherwise only those newer than the
                // stored ID.
                if (_objTwitterAPI._strLastReply == null)
                {
                    lstReplies = _objTwitterAPI.getAllReplies(strUsername, _strPassword);
                }
                else
                {
                    lstReplies = _objTwitterAPI.getAllRepliesSinceID(strUsername, _strPassword, _objTwitterAPI._strLastReply);
                }
            }
            catch (Exception)
            {
                // lstReplies stays null, so the processing block below is skipped.
                fallBackProcedure();
            }

            try
            {
                if (lstReplies != null && lstReplies.Count > 0)
                {
                    // Step 2: Set new last_id in api-object and wirte new one into db
                    _objTwitterAPI._strLastReply = (string)((Dictionary<string, object>) lstReplies[0])["id_str"];
                    _objServerDB.updateTwitterLastReply(strRoom, _objTwitterAPI._strLastReply);

                    // Walks from the end of the list so the oldest reply is answered and reported
                    // first.
                    for (int i = lstReplies.Count - 1; i >= 0; i--)
                    {
                        Dictionary<string, object> currentReply = (Dictionary<string, object>) lstReplies[i];

                        string strFromTwitterUser = (string)((Dictionary<string, object>)currentReply["user"])["screen_name"];
                        string strCurrentReply = (string)currentReply["text"];
                        long lngNextCursor = (long)currentReply["id"];

                        // The match ignores case. It removes "@", the name and one following
                        // character, so for name "bot" the text "@bot hi" becomes "hi" and "@bot" "".
                        if (strCurrentReply.StartsWith("@" + strUsername, true, null))
                            strCurrentReply = strCurrentReply.Remove(0, Math.Min(strUsername.Length + 2, strCurrentReply.Length));
                        // The public answer echoes the reply text after stripping the account
                        // mention.
                        string strMsgToTwitterUser = "@" + strFromTwitterUser + " Deine Nachricht: " + strCurrentReply;

                        _objTwitterAPI.sendPublicTweet(strUsername, _strPassword, strMsgToTwitterUser);
                        _objTwitterAPI.setNextFollowerCursor(strUsername, _strPassword, lngNextCursor);

                        // Notify server for message with key strFromUser
                        if (OnNewTwitterReply != null)
                            OnNewTwitterReply(this, strFromTwitterUser, strCurrentReply);
                    }

                    // When the client's follower count is higher than the loaded table, followers
                    // were added since the last load, so a sync runs that reloads followers but
                    // keeps the friends table.
                    if (_objTwitterAPI._cntFollowers > _hashFollowers.Count)
                        syncAllFollowersWithFriends(false);
                }
            }
            catch (Exception)
            {
                fallBackProcedure();
            }


            // A fallback pause started above re-enables the timer itself when it ends.
            if (_objFallbackTimer == null || !_objFallbackTimer.Enabled)
                _objTimer.Enabled = true;
        }

        /// <summary>
        /// Full-sync tick: stopping its own timer first keeps a slow sync from overlapping the next
        /// tick.
        /// </summary>
        private void elapsedFullSync(object source, ElapsedEventArgs e)
        {
            _objTimerFullSync.Enabled = false;

            try
            {
                syncAllFollowersWithFriends();
            }
            catch (Exception)
            {
                fallBackProcedure();
            }

            // A fallback pause started above re-enables the timer itself when it ends.
            if (_objFallbackTimer == null || !_objFallbackTimer.Enabled)
                _objTimerFullSync.Enabled = true;
        }

        /// <summary>
        /// Runs once per pause: it stops its own timer, so the checks in elapsed and
        /// elapsedFullSync see no running pause, and then restarts whichever timers have been
        /// created.
        /// </summary>
        private void elapsedFallback(object source, ElapsedEventArgs e)
        {
            _objFallbackTimer.Enabled = false;

            // reactivate timer
            if (_objTimer != null)
            {
                _objTimer.Enabled = true;
            }

            // reactivate fullsync timer
            if(_objTimerFullSync != null)
            {
                _objTimerFullSync.Enabled = true;
            }
        }
    }
}
