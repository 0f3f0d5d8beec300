-- Database of GroupChat Server: tables and the stored functions that DBConfig and
-- DBConnection call. Parameter names are those the C# code passes (Npgsql quotes them).

-- Config reads the names without regard to case, so a name is stored once in any case
CREATE TABLE configs (
	name varchar(100) PRIMARY KEY,
	value varchar(1000)
);
CREATE UNIQUE INDEX configs_lower_name ON configs (lower(name));

INSERT INTO configs (name, value) VALUES
	('Authentication', 'internal'),
	('UserListMode', 'open'),
	('fallbackAuth', '0'),
	('serverName', 'localhost'),
	('webControlAllowAccess', '127.0.0.1'),
	('authTimeOut', '30000'),
	('idleTimeOut', '600'),
	('personalRoster', '0'),
	('messageHistory', '20'),
	('messageTimeOut', '3600'),
	('s2s', '0'),
	('s2sPort', '5269'),
	('allowForeignClients', '0'),
	('isAD', '0'),
	('ddomainName', ''),
	('isGuestAllowed', '0'),
	('guestIndexTimeOut', '3600'),
	('connectionCheckTime', '60'),
	('guestCleanUpTimeOut', '86400'),
	('allowExternalAvatars', '0'),
	('pastUnAvailableMsg', '0'),
	('pastUnAvailableMsgBatchToAll', '0'),
	('pastUnAvailableMsgSize', '10'),
	('saveSUCMessageHistory', '1'),
	('saveMUCMessageHistory', '1'),
	('allowMixedAuthURL', ''),
	('allowMixedAuthType', ''),
	('extAvatarHandlerURL', '');

CREATE FUNCTION gc_get_configs() RETURNS TABLE (name varchar, value varchar) AS $$
	SELECT name, value FROM configs ORDER BY name;
$$ LANGUAGE sql;

CREATE FUNCTION gc_set_configs("in_strConfigName" varchar, "in_strConfigValue" varchar) RETURNS void AS $$
	INSERT INTO configs (name, value) VALUES ("in_strConfigName", "in_strConfigValue")
	ON CONFLICT (lower(name)) DO UPDATE SET value = EXCLUDED.value;
$$ LANGUAGE sql;

-- users: affiliation 1 owner, 2 admin, 3 member, 4 outcast, 5 none
CREATE TABLE users (
	jid varchar(255) PRIMARY KEY,
	password varchar(255),
	affiliation int NOT NULL DEFAULT 5,
	operator int NOT NULL DEFAULT 0,
	guest int NOT NULL DEFAULT 0,
	status int NOT NULL DEFAULT 0,
	avatar varchar(1000),
	mimetype int
);

CREATE TABLE rooms (
	name varchar(255) PRIMARY KEY,
	enabled int NOT NULL DEFAULT 1,
	description varchar(1000),
	maxusers int NOT NULL DEFAULT 0,
	validfrom date,
	validto date,
	validfromtime time,
	validtotime time,
	roomtype int NOT NULL DEFAULT 0,
	salutation varchar(1000)
);

-- who is in a room now (kept by the chat server)
CREATE TABLE room_occupants (
	room varchar(255) REFERENCES rooms (name) ON DELETE CASCADE,
	jid varchar(255),
	nick varchar(255),
	PRIMARY KEY (room, jid)
);

CREATE TABLE room_affiliations (
	room varchar(255) REFERENCES rooms (name) ON DELETE CASCADE,
	jid varchar(255),
	affiliation int,
	PRIMARY KEY (room, jid, affiliation)
);

CREATE TABLE contactlist (
	jid varchar(255),
	contactjid varchar(255),
	groupname varchar(255),
	subscription varchar(20) NOT NULL DEFAULT 'both',
	pending int NOT NULL DEFAULT 0,
	ask varchar(20),
	PRIMARY KEY (jid, contactjid)
);

-- messages of rooms (roomname set) and of one-to-one sessions: the message history and chat log
CREATE TABLE messages (
	id serial PRIMARY KEY,
	created timestamp NOT NULL DEFAULT localtimestamp,
	jidfrom varchar(255),
	jidto varchar(255),
	message text,
	jid varchar(255),
	ip varchar(50),
	roomname varchar(255)
);

CREATE FUNCTION gc_affiliation_text(int) RETURNS text AS $$
	SELECT (ARRAY['owner', 'admin', 'member', 'outcast', 'none'])[$1];
$$ LANGUAGE sql IMMUTABLE;

CREATE FUNCTION gc_get_room_list() RETURNS TABLE (name varchar, enabled int, description varchar, maxusers int,
	validfrom date, validto date, validfromtime time, validtotime time, roomtype int, salutation varchar) AS $$
	SELECT name, enabled, description, maxusers, validfrom, validto, validfromtime, validtotime, roomtype, salutation
	FROM rooms ORDER BY name;
$$ LANGUAGE sql;

CREATE FUNCTION gc_get_room("in_strRoomName" varchar) RETURNS TABLE (name varchar, enabled int, description varchar, maxusers int,
	validfrom date, validto date, validfromtime time, validtotime time, roomtype int, salutation varchar) AS $$
	SELECT name, enabled, description, maxusers, validfrom, validto, validfromtime, validtotime, roomtype, salutation
	FROM rooms WHERE name = "in_strRoomName";
$$ LANGUAGE sql;

CREATE FUNCTION gc_add_room("in_strRoomName" varchar, "in_bolRoomEnabled" int, "in_strRoomDesc" varchar, "in_intMaxUsers" int,
	"in_dtValidFrom" date, "in_dtValidTo" date, "in_tmValidFrom" time, "in_tmValidTo" time, "in_intRoomType" int,
	"in_strRoomSalutation" varchar) RETURNS void AS $$
	INSERT INTO rooms (name, enabled, description, maxusers, validfrom, validto, validfromtime, validtotime, roomtype, salutation)
	VALUES ("in_strRoomName", "in_bolRoomEnabled", "in_strRoomDesc", "in_intMaxUsers", "in_dtValidFrom", "in_dtValidTo",
		"in_tmValidFrom", "in_tmValidTo", "in_intRoomType", "in_strRoomSalutation");
$$ LANGUAGE sql;

CREATE FUNCTION gc_change_room("in_strRoomName" varchar, "in_bolRoomEnabled" int, "in_strRoomDesc" varchar, "in_intMaxUsers" int,
	"in_dtValidFrom" date, "in_dtValidTo" date, "in_tmValidFrom" time, "in_tmValidTo" time, "in_intRoomType" int,
	"in_strRoomSalutation" varchar) RETURNS void AS $$
	UPDATE rooms SET enabled = "in_bolRoomEnabled", description = "in_strRoomDesc", maxusers = "in_intMaxUsers",
		validfrom = "in_dtValidFrom", validto = "in_dtValidTo", validfromtime = "in_tmValidFrom", validtotime = "in_tmValidTo",
		roomtype = "in_intRoomType", salutation = "in_strRoomSalutation"
	WHERE name = "in_strRoomName";
$$ LANGUAGE sql;

CREATE FUNCTION gc_delete_room("in_strRoomName" varchar) RETURNS void AS $$
	DELETE FROM rooms WHERE name = "in_strRoomName";
$$ LANGUAGE sql;

CREATE FUNCTION gc_get_occupants("in_strRoomName" varchar) RETURNS int AS $$
	SELECT count(*)::int FROM room_occupants WHERE room = "in_strRoomName";
$$ LANGUAGE sql;

CREATE FUNCTION gc_get_all_occupants() RETURNS int AS $$
	SELECT count(*)::int FROM room_occupants;
$$ LANGUAGE sql;

CREATE FUNCTION gc_get_max_user("in_strRoomName" varchar) RETURNS int AS $$
	SELECT maxusers FROM rooms WHERE name = "in_strRoomName";
$$ LANGUAGE sql;

CREATE FUNCTION gc_get_room_salutation("in_strRoomName" varchar) RETURNS TABLE (salutation varchar) AS $$
	SELECT salutation FROM rooms WHERE name = "in_strRoomName";
$$ LANGUAGE sql;

CREATE FUNCTION gc_get_room_affiliation("in_strRoomName" varchar) RETURNS TABLE (affiliation text, jid varchar) AS $$
	SELECT gc_affiliation_text(affiliation), jid FROM room_affiliations WHERE room = "in_strRoomName" ORDER BY affiliation, jid;
$$ LANGUAGE sql;

-- in_intDeleteOption: 0 adds the affiliation; 1 deletes the records with the same room, jid and
-- affiliation; 2 those with the same room and jid; 3 those with the same jid
CREATE FUNCTION gc_set_room_affiliation("in_strRoomName" varchar, "in_intAffiliation" int, "in_strJID" varchar,
	"in_intDeleteOption" int) RETURNS void AS $$
	DELETE FROM room_affiliations WHERE jid = "in_strJID" AND (
		("in_intDeleteOption" = 1 AND room = "in_strRoomName" AND affiliation = "in_intAffiliation")
		OR ("in_intDeleteOption" = 2 AND room = "in_strRoomName")
		OR "in_intDeleteOption" = 3);
	INSERT INTO room_affiliations (room, jid, affiliation)
	SELECT "in_strRoomName", "in_strJID", "in_intAffiliation" WHERE "in_intDeleteOption" = 0
	ON CONFLICT DO NOTHING;
$$ LANGUAGE sql;

CREATE FUNCTION gc_get_users() RETURNS TABLE (jid varchar) AS $$
	SELECT jid FROM users WHERE guest = 0 ORDER BY jid;
$$ LANGUAGE sql;

CREATE FUNCTION gc_get_user_paging("in_Number" int, "in_Position" int) RETURNS TABLE (jid varchar) AS $$
	SELECT jid FROM users WHERE guest = 0 ORDER BY jid LIMIT "in_Number" OFFSET "in_Position";
$$ LANGUAGE sql;

-- one row: users in all, page size, position, number of pages
CREATE FUNCTION gc_get_user_paging_info("in_Number" int, "in_Position" int)
	RETURNS TABLE (records int, pagesize int, startposition int, pages int) AS $$
	SELECT count(*)::int, "in_Number", "in_Position",
		CASE WHEN "in_Number" > 0 THEN ((count(*) + "in_Number" - 1) / "in_Number")::int ELSE 0 END
	FROM users WHERE guest = 0;
$$ LANGUAGE sql;

-- adds a user or changes the password and affiliation of an existing one
CREATE FUNCTION gc_add_user("in_strJID" varchar, "in_strPassword" varchar, "in_intAffiliation" int) RETURNS void AS $$
	INSERT INTO users (jid, password, affiliation) VALUES (lower("in_strJID"), "in_strPassword", "in_intAffiliation")
	ON CONFLICT (jid) DO UPDATE SET password = EXCLUDED.password, affiliation = EXCLUDED.affiliation;
$$ LANGUAGE sql;

CREATE FUNCTION gc_delete_user("in_strJID" varchar) RETURNS void AS $$
	DELETE FROM contactlist WHERE jid = lower("in_strJID") OR contactjid = lower("in_strJID");
	DELETE FROM room_affiliations WHERE jid = lower("in_strJID");
	DELETE FROM users WHERE jid = lower("in_strJID");
$$ LANGUAGE sql;

CREATE FUNCTION gc_set_operator_status("in_strJID" varchar, "in_intOperator" int) RETURNS void AS $$
	UPDATE users SET operator = "in_intOperator" WHERE jid = lower("in_strJID");
$$ LANGUAGE sql;

CREATE FUNCTION gc_add_contact_list_double("in_strUserName1" varchar, "in_strUserName2" varchar, "in_strGroup" varchar) RETURNS void AS $$
	INSERT INTO contactlist (jid, contactjid, groupname)
	VALUES (lower("in_strUserName1"), lower("in_strUserName2"), "in_strGroup"), (lower("in_strUserName2"), lower("in_strUserName1"), "in_strGroup")
	ON CONFLICT (jid, contactjid) DO UPDATE SET groupname = EXCLUDED.groupname, subscription = 'both', pending = 0;
$$ LANGUAGE sql;

CREATE FUNCTION gc_delete_contact_list_double("in_strUserName1" varchar, "in_strUserName2" varchar) RETURNS void AS $$
	DELETE FROM contactlist WHERE (jid = lower("in_strUserName1") AND contactjid = lower("in_strUserName2"))
		OR (jid = lower("in_strUserName2") AND contactjid = lower("in_strUserName1"));
$$ LANGUAGE sql;

CREATE FUNCTION gc_set_avatar("in_strJID" varchar, "in_strAvatar" varchar, "in_intMimeType" int) RETURNS void AS $$
	UPDATE users SET avatar = "in_strAvatar", mimetype = "in_intMimeType" WHERE jid = lower("in_strJID");
$$ LANGUAGE sql;

CREATE FUNCTION gc_set_jid_domain("in_strJidDomain" varchar) RETURNS void AS $$
	SELECT gc_set_configs('serverName', "in_strJidDomain");
$$ LANGUAGE sql;

-- a room message: in_strJidTo is the room's jid, in_strJID the sender's own jid
CREATE FUNCTION gc_set_message_history("in_strJidFrom" varchar, "in_strJidTo" varchar, "in_strMessage" varchar, "in_strJID" varchar) RETURNS void AS $$
	INSERT INTO messages (jidfrom, jidto, message, jid, roomname)
	VALUES ("in_strJidFrom", "in_strJidTo", "in_strMessage", "in_strJID", split_part("in_strJidTo", '@', 1));
$$ LANGUAGE sql;

-- a one-to-one message and the sender's address
CREATE FUNCTION gc_set_suc_message_history("in_strJidFrom" varchar, "in_strJidTo" varchar, "in_strMessage" varchar, "in_strIP" varchar) RETURNS void AS $$
	INSERT INTO messages (jidfrom, jidto, message, jid, ip) VALUES ("in_strJidFrom", "in_strJidTo", "in_strMessage", "in_strJidFrom", "in_strIP");
$$ LANGUAGE sql;

-- the last in_intHistory messages of a room, oldest first
CREATE FUNCTION gc_get_message_history("in_strRoom" varchar, "in_intHistory" int)
	RETURNS TABLE (jidfrom varchar, jidto varchar, message text, jid varchar, created timestamp) AS $$
	SELECT jidfrom, jidto, message, jid, created FROM (
		SELECT * FROM messages WHERE roomname = "in_strRoom" ORDER BY id DESC LIMIT "in_intHistory") last
	ORDER BY id;
$$ LANGUAGE sql;

-- the chat log filters; a null filter is not used, inbooljid 1 compares the jid, 0 the nick
CREATE FUNCTION gc_chat_log_filter(fromdate date, todate date, fromtime time, totime time, strjidornick varchar,
	inbooljid int, strroomname varchar, strbodycontent varchar) RETURNS SETOF messages AS $$
	SELECT * FROM messages
	WHERE (fromdate IS NULL OR created::date >= fromdate) AND (todate IS NULL OR created::date <= todate)
		AND (fromtime IS NULL OR created::time >= fromtime) AND (totime IS NULL OR created::time <= totime)
		AND (strjidornick IS NULL OR (inbooljid = 1 AND (jid = strjidornick OR jidfrom = strjidornick))
			OR (inbooljid = 0 AND split_part(jidfrom, '/', 2) = strjidornick))
		AND (strroomname IS NULL OR roomname = strroomname)
		AND (strbodycontent IS NULL OR strpos(message, strbodycontent) > 0)
	ORDER BY id;
$$ LANGUAGE sql;

CREATE FUNCTION gc_get_chat_log_all(fromdate date, todate date, fromtime time, totime time, strjidornick varchar,
	inbooljid int, strroomname varchar, strbodycontent varchar)
	RETURNS TABLE (logdate date, logtime time, jidfrom varchar, jidto varchar, message text, jid varchar) AS $$
	SELECT created::date, created::time, jidfrom, jidto, message, jid
	FROM gc_chat_log_filter(fromdate, todate, fromtime, totime, strjidornick, inbooljid, strroomname, strbodycontent);
$$ LANGUAGE sql;

CREATE FUNCTION gc_get_chat_log("in_Number" int, "in_Position" int, fromdate date, todate date, fromtime time, totime time,
	strjidornick varchar, inbooljid int, strroomname varchar, strbodycontent varchar)
	RETURNS TABLE (logdate date, logtime time, jidfrom varchar, jidto varchar, message text, jid varchar) AS $$
	SELECT * FROM gc_get_chat_log_all(fromdate, todate, fromtime, totime, strjidornick, inbooljid, strroomname, strbodycontent)
	LIMIT "in_Number" OFFSET "in_Position";
$$ LANGUAGE sql;

-- one row: matching messages in all, page size, position, number of pages
CREATE FUNCTION gc_get_chat_log_count("in_Number" int, "in_Position" int, fromdate date, todate date, fromtime time, totime time,
	strjidornick varchar, inbooljid int, strroomname varchar, strbodycontent varchar)
	RETURNS TABLE (records int, pagesize int, startposition int, pages int) AS $$
	SELECT count(*)::int, "in_Number", "in_Position",
		CASE WHEN "in_Number" > 0 THEN ((count(*) + "in_Number" - 1) / "in_Number")::int ELSE 0 END
	FROM gc_chat_log_filter(fromdate, todate, fromtime, totime, strjidornick, inbooljid, strroomname, strbodycontent);
$$ LANGUAGE sql;

-- ==== the socket server (DBConnection) ====

CREATE TABLE schema_version (
	version varchar(20) NOT NULL,
	installed timestamp NOT NULL DEFAULT localtimestamp
);
INSERT INTO schema_version (version) VALUES ('1.0');

-- messages and presences kept for a user who is offline
CREATE TABLE offline_messages (
	id serial PRIMARY KEY,
	fromjid varchar(255),
	tojid varchar(255),
	message text,
	created timestamp NOT NULL DEFAULT localtimestamp
);

CREATE TABLE offline_presences (
	id serial PRIMARY KEY,
	fromjid varchar(255),
	tojid varchar(255),
	type varchar(50)
);

CREATE TABLE detection_results (
	jid varchar(255),
	detectionjid varchar(255),
	results text,
	PRIMARY KEY (jid, detectionjid)
);

-- rooms bridged to a Twitter account, with the id of the last reply handled
CREATE TABLE twitter_rooms (
	room varchar(255) PRIMARY KEY,
	account varchar(255),
	password varchar(255),
	lastreply varchar(50)
);

CREATE TABLE rtmp_servers (
	server varchar(255),
	port int,
	appname varchar(255)
);

-- the password a scope (nickname) was last given for the video server
CREATE TABLE rtmp_scopes (
	nickname varchar(255) PRIMARY KEY,
	password varchar(255)
);

-- who gets the presences of in_strFromJID: everyone else (shared roster) or those who have
-- the user in their contact list (personal roster)
CREATE FUNCTION ss_get_presence_message_users("in_strFromJID" varchar) RETURNS TABLE (jid varchar) AS $$
	SELECT jid FROM users WHERE jid <> "in_strFromJID" AND guest = 0 ORDER BY jid;
$$ LANGUAGE sql;

CREATE FUNCTION ss_get_presence_message_users_p("in_strFromJID" varchar) RETURNS TABLE (jid varchar) AS $$
	SELECT jid FROM contactlist WHERE contactjid = "in_strFromJID" ORDER BY jid;
$$ LANGUAGE sql;

-- what a login check needs: jid, password, guest and operator flags
CREATE FUNCTION ss_get_plain_auth_data("in_strFromJID" varchar) RETURNS TABLE (jid varchar, password varchar, guest int, operator int) AS $$
	SELECT jid, password, guest, operator FROM users WHERE jid = "in_strFromJID";
$$ LANGUAGE sql;

-- zero-knowledge login: jid and password, from which the server derives the hash it checks
CREATE FUNCTION ss_get_zero_knowledge_data("in_strFromJID" varchar) RETURNS TABLE (jid varchar, password varchar) AS $$
	SELECT jid, password FROM users WHERE jid = "in_strFromJID";
$$ LANGUAGE sql;

-- roster: jid, nick, group name, group, subscription, pending, ask
CREATE FUNCTION ss_get_roster_data("in_strFromJID" varchar) RETURNS TABLE (jid varchar, nick text, groupname varchar,
	grp varchar, subscription varchar, pending int, ask varchar) AS $$
	SELECT jid, split_part(jid, '@', 1), NULL::varchar, NULL::varchar, 'both'::varchar, 0, NULL::varchar
	FROM users WHERE jid <> "in_strFromJID" AND guest = 0 ORDER BY jid;
$$ LANGUAGE sql;

CREATE FUNCTION ss_get_roster_data_p("in_strFromJID" varchar) RETURNS TABLE (jid varchar, nick text, groupname varchar,
	grp varchar, subscription varchar, pending int, ask varchar) AS $$
	SELECT contactjid, split_part(contactjid, '@', 1), groupname, groupname, subscription, pending, ask
	FROM contactlist WHERE jid = "in_strFromJID" ORDER BY contactjid;
$$ LANGUAGE sql;

-- one user as a roster item: jid, nick, status, avatar, mime type
CREATE FUNCTION ss_get_roster_item_data("in_strFromJID" varchar) RETURNS TABLE (jid varchar, nick text, status int,
	avatar varchar, mimetype int) AS $$
	SELECT jid, split_part(jid, '@', 1), status, avatar, mimetype FROM users WHERE jid = "in_strFromJID";
$$ LANGUAGE sql;

-- the avatar whose hash (md5 of the jid) or jid is given
CREATE FUNCTION ss_get_avatar_from_hash("in_strHash" varchar) RETURNS TABLE (avatar varchar, mimetype int) AS $$
	SELECT avatar, mimetype FROM users WHERE md5(jid) = "in_strHash" OR jid = "in_strHash";
$$ LANGUAGE sql;

CREATE FUNCTION ss_create_guest("in_strRoomName" varchar) RETURNS void AS $$
	INSERT INTO users (jid, guest) VALUES ("in_strRoomName", 1);
$$ LANGUAGE sql;

CREATE FUNCTION ss_delete_guest("in_strRoomName" varchar) RETURNS void AS $$
	DELETE FROM users WHERE jid = "in_strRoomName" AND guest = 1;
$$ LANGUAGE sql;

CREATE FUNCTION ss_delete_all_guests() RETURNS void AS $$
	DELETE FROM users WHERE guest = 1;
$$ LANGUAGE sql;

-- presence data (jid, status) of the users the sender sees
CREATE FUNCTION ss_get_presence_data("in_strFromJID" varchar) RETURNS TABLE (jid varchar, status int) AS $$
	SELECT jid, status FROM users WHERE jid <> "in_strFromJID" AND guest = 0 ORDER BY jid;
$$ LANGUAGE sql;

CREATE FUNCTION ss_get_presence_data_p("in_strFromJID" varchar) RETURNS TABLE (jid varchar, status int) AS $$
	SELECT c.contactjid, coalesce(u.status, 0) FROM contactlist c LEFT JOIN users u ON u.jid = c.contactjid
	WHERE c.jid = "in_strFromJID" ORDER BY c.contactjid;
$$ LANGUAGE sql;

CREATE FUNCTION ss_is_operator("in_strJID" varchar) RETURNS int AS $$
	SELECT count(*)::int FROM users WHERE jid = "in_strJID" AND operator = 1;
$$ LANGUAGE sql;

CREATE FUNCTION ss_is_guest("in_strJID" varchar) RETURNS int AS $$
	SELECT count(*)::int FROM users WHERE jid = "in_strJID" AND guest = 1;
$$ LANGUAGE sql;

-- contacts of another server (jid, subscription)
CREATE FUNCTION ss_get_foreign_presence_data("in_strFromJID" varchar) RETURNS TABLE (jid varchar, subscription varchar) AS $$
	SELECT contactjid, subscription FROM contactlist
	WHERE jid = "in_strFromJID" AND split_part(contactjid, '@', 2) <> (SELECT value FROM configs WHERE name = 'serverName');
$$ LANGUAGE sql;

CREATE FUNCTION ss_get_stored_presence("in_strFromJID" varchar) RETURNS TABLE (fromjid varchar, type varchar) AS $$
	SELECT fromjid, type FROM offline_presences WHERE tojid = "in_strFromJID" ORDER BY id;
$$ LANGUAGE sql;

CREATE FUNCTION ss_insert_presence("in_strFromJID" varchar, "in_strToJID" varchar, "in_strType" varchar) RETURNS void AS $$
	INSERT INTO offline_presences (fromjid, tojid, type) VALUES ("in_strFromJID", "in_strToJID", "in_strType");
$$ LANGUAGE sql;

CREATE FUNCTION ss_delete_stored_presence("in_strFromJID" varchar) RETURNS void AS $$
	DELETE FROM offline_presences WHERE tojid = "in_strFromJID";
$$ LANGUAGE sql;

CREATE FUNCTION ss_get_stored_message("in_strFromJID" varchar) RETURNS TABLE (fromjid varchar, tojid varchar, message text, created timestamp) AS $$
	SELECT fromjid, tojid, message, created FROM offline_messages WHERE tojid = "in_strFromJID" ORDER BY id;
$$ LANGUAGE sql;

CREATE FUNCTION ss_insert_message("in_strFromJID" varchar, "in_strToJID" varchar, "in_strMessage" varchar) RETURNS void AS $$
	INSERT INTO offline_messages (fromjid, tojid, message) VALUES ("in_strFromJID", "in_strToJID", "in_strMessage");
$$ LANGUAGE sql;

CREATE FUNCTION ss_delete_stored_message("in_strFromJID" varchar) RETURNS void AS $$
	DELETE FROM offline_messages WHERE tojid = "in_strFromJID";
$$ LANGUAGE sql;

CREATE FUNCTION ss_set_detection_results("in_strJID" varchar, "in_strDetectionJID" varchar, "in_txtDetectionResults" text) RETURNS void AS $$
	INSERT INTO detection_results (jid, detectionjid, results) VALUES ("in_strJID", "in_strDetectionJID", "in_txtDetectionResults")
	ON CONFLICT (jid, detectionjid) DO UPDATE SET results = EXCLUDED.results;
$$ LANGUAGE sql;

CREATE FUNCTION ss_get_detection_results("in_strJID" varchar) RETURNS TABLE (detectionjid varchar, results text) AS $$
	SELECT detectionjid, results FROM detection_results WHERE jid = "in_strJID" ORDER BY detectionjid;
$$ LANGUAGE sql;

CREATE FUNCTION ss_delete_detection_results("in_strJID" varchar) RETURNS void AS $$
	DELETE FROM detection_results WHERE jid = "in_strJID";
$$ LANGUAGE sql;

CREATE FUNCTION ss_get_operators_online() RETURNS TABLE (jid varchar) AS $$
	SELECT jid FROM users WHERE operator = 1 AND status = 1 ORDER BY jid;
$$ LANGUAGE sql;

-- in_intStatus: 0 offline, 1 online
CREATE FUNCTION ss_update_user_status("in_strFromJID" varchar, "in_intStatus" int) RETURNS void AS $$
	UPDATE users SET status = "in_intStatus" WHERE jid = "in_strFromJID";
$$ LANGUAGE sql;

CREATE FUNCTION ss_update_user_status_all("in_intStatus" int) RETURNS void AS $$
	UPDATE users SET status = "in_intStatus";
$$ LANGUAGE sql;

CREATE FUNCTION ss_add_contact_list("in_strJID" varchar, "in_strContactJID" varchar, "in_strGroupName" varchar) RETURNS void AS $$
	INSERT INTO contactlist (jid, contactjid, groupname) VALUES ("in_strJID", "in_strContactJID", "in_strGroupName")
	ON CONFLICT (jid, contactjid) DO UPDATE SET groupname = EXCLUDED.groupname;
$$ LANGUAGE sql;

CREATE FUNCTION ss_delete_contact_list("in_strFromJID" varchar, "in_strContactJID" varchar) RETURNS void AS $$
	DELETE FROM contactlist WHERE jid = "in_strFromJID" AND contactjid = "in_strContactJID";
$$ LANGUAGE sql;

-- each Twitter room: room, account, password, last reply
CREATE FUNCTION ss_get_rooms_2_twitter() RETURNS TABLE (room varchar, account varchar, password varchar, lastreply varchar) AS $$
	SELECT room, account, password, lastreply FROM twitter_rooms ORDER BY room;
$$ LANGUAGE sql;

CREATE FUNCTION ss_update_last_reply("in_strRoomName" varchar, "in_strLastReply" varchar) RETURNS void AS $$
	UPDATE twitter_rooms SET lastreply = "in_strLastReply" WHERE room = "in_strRoomName";
$$ LANGUAGE sql;

-- stores the scope password of a nickname and answers server, port, application name and that
-- password; the server columns are NULL when no video server is set up
CREATE FUNCTION ss_get_rtmp_server("in_strNickname" varchar, "in_strPassword" varchar)
	RETURNS TABLE (server varchar, port int, appname varchar, scopepw varchar) AS $$
	INSERT INTO rtmp_scopes (nickname, password) VALUES ("in_strNickname", "in_strPassword")
	ON CONFLICT (nickname) DO UPDATE SET password = EXCLUDED.password;
	SELECT s.server, s.port, s.appname, "in_strPassword" FROM (SELECT 1) one LEFT JOIN (SELECT * FROM rtmp_servers LIMIT 1) s ON true;
$$ LANGUAGE sql;
