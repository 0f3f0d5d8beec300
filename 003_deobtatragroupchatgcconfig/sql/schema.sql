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
