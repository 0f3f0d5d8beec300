-- Database of GroupChat Server: tables and the stored functions that DBConfig and
-- DBConnection call. Parameter names are those the C# code passes (Npgsql quotes them).

CREATE TABLE configs (
	name varchar(100) PRIMARY KEY,
	value varchar(1000)
);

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
	ON CONFLICT (name) DO UPDATE SET value = EXCLUDED.value;
$$ LANGUAGE sql;
