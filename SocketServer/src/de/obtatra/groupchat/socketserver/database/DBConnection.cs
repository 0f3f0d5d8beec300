using System;
using Npgsql;
using NpgsqlTypes;
using System.Data;
using System.Security.Cryptography;
using System.Text;

using de.obtatra.groupchat.gcconfig;
using Sessions;

namespace de.obtatra.groupchat.socketserver.database
{
    /// <summary>
    /// Database access of the socket server
    /// </summary>
    public class DBConnection
    {
        /// <summary>
        /// A single connection is shared by every method of the instance. Each method opens it and
        /// closes it in finally. Npgsql refuses to open a connection that is already open, so one
        /// instance must not run two calls at the same time or nest them.
        /// </summary>
        private NpgsqlConnection cnnDB = null;

        public DBConnection()
        {
            // define connection
            cnnDB = new NpgsqlConnection();
            // The connection string is read once, at construction. A later change to Config only
            // affects instances created after it.
            cnnDB.ConnectionString = Config.DBConnectionString;
        }

        /// <param name="strDBConString">DB Connection String</param>
        public DBConnection(string strDBConString)
        {
            // define connection
            cnnDB = new NpgsqlConnection();
            cnnDB.ConnectionString = strDBConString;
        }

        /// <summary>
        /// DB-Insert/Update
        /// </summary>
        private void execNonQueryDB(String strSQL, NpgsqlConnection cnnDB)
        {
            NpgsqlCommand cmdDBF = new NpgsqlCommand(strSQL, cnnDB);
            cmdDBF.ExecuteNonQuery();
            return;
        }

        /// <summary>
        /// DB-Select
        /// </summary>
        private DataSet getDB(String strSQL, NpgsqlConnection cnnDB) 
        {
            // execute sql	
            DataSet ds = new DataSet();
            // The adapter opens and closes the connection itself only if it is closed. Callers
            // here open it first, so it stays open until their finally block runs.
            NpgsqlDataAdapter oda = new NpgsqlDataAdapter(strSQL, cnnDB);
            oda.Fill(ds);
            return ds;
        }

        /// <summary>
        /// DB-Select
        /// </summary>
        private DataSet getDB(NpgsqlCommand cmdSQL) 
        {
            // execute sql	
            DataSet ds = new DataSet();
            NpgsqlDataAdapter oda = new NpgsqlDataAdapter(cmdSQL);
            oda.Fill(ds);
            return ds;
        }

        /// <summary>
        /// gets all users of the given roster of the given user
        /// </summary>
        /// <param name="strFromJID">transmitting user (owner of the presence data)</param>
        /// <returns>all users from the roster of the transmitting user</returns>
        public DataSet getPresenceMessageUsers(string strFromJID)
        {
            String strSQL;
            DataSet ds = null;

            try
            {
                // The PersonalRoster setting picks between two stored procedures. Both receive the
                // same single JID parameter, so the flag only changes which procedure answers.
                if (Config.PersonalRoster)
                {
                    strSQL = Strings.getPresenceMessageUsersP();
                }
                else
                {
                    strSQL = Strings.getPresenceMessageUsers();
                }
 
                // DB open 
                this.cnnDB.Open();

                // CommandObject
                NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
                cmdSQL.CommandType = CommandType.StoredProcedure;
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamFromJID(), NpgsqlDbType.Varchar));
                // JIDs are lowercased before every lookup so that stored and requested JIDs match
                // regardless of case. A null JID throws a NullReferenceException here, before any
                // query runs.
                cmdSQL.Parameters[Strings.getParamFromJID()].Value = strFromJID.ToLower();
                ds = getDB(cmdSQL);
            }
            catch (Exception lexc)
            {
                throw lexc;
            }
            finally
            {
                // The connection is closed on both the success path and the error path, so the
                // next call on this instance can open it again.
                if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
            }
            return ds;
        }

        /// <summary>
        /// zklogon method call. Returns authentication information
        /// </summary>
        /// <param name="strFromJID">called JID</param>
        /// <returns>authentication information</returns>
        public DataSet getZeroKnowledgeData(string strFromJID)
        {
            String strSQL;
            DataSet ds = null;

            try
            {
                strSQL = Strings.getZeroKnowledgeData();

                // DB open 
                this.cnnDB.Open();

                // CommandObject
                NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
                cmdSQL.CommandType = CommandType.StoredProcedure;
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamFromJID(), NpgsqlDbType.Varchar));
                cmdSQL.Parameters[Strings.getParamFromJID()].Value = strFromJID.ToLower();
                ds = getDB(cmdSQL);
            }
            catch (Exception lexc)
            {
                throw lexc;
            }
            finally
            {
                if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
            }
            return ds;
        }

        /// <summary>
        /// plainauth method call. Returns authentication information
        /// </summary>
        /// <param name="strFromJID">called JID</param>
        /// <returns>authentication information</returns>
        public DataSet getPlainAuthData(string strFromJID)
        {
            String strSQL;
            DataSet ds = null;

            try
            {
                strSQL = Strings.getPlainAuthData();

                // DB open 
                this.cnnDB.Open();

                // CommandObject
                NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
                cmdSQL.CommandType = CommandType.StoredProcedure;
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamFromJID(), NpgsqlDbType.Varchar));
                cmdSQL.Parameters[Strings.getParamFromJID()].Value = strFromJID.ToLower();
                ds = getDB(cmdSQL);
            }
            catch (Exception lexc)
            {
                throw lexc;
            }
            finally
            {
                if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
            }
            return ds;
        }

        /// <summary>
        /// digestauth method call. Returns authentication information
        /// </summary>
        /// <param name="strFromJID">called JID</param>
        /// <returns>authentication information</returns>
		public DataSet getDigestAuthData(string strFromJID)
		{
			String strSQL;
			DataSet ds = null;

			try
			{
				// This uses the same stored procedure name as getPlainAuthData.
				strSQL = Strings.getPlainAuthData();

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamFromJID(), NpgsqlDbType.Varchar));
				cmdSQL.Parameters[Strings.getParamFromJID()].Value = strFromJID.ToLower();
				ds = getDB(cmdSQL);
			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}
			return ds;
		}

        /// <summary>
        /// gets all roster data (jids, nicks, group names, groups, subscriptions, pending, askunsubscription) of the given user
        /// </summary>
        /// <param name="strFromJID">transmitting user</param>
        /// <returns>all roster data of the requested user</returns>
		public DataSet getRosterData(string strFromJID)
		{
			String strSQL;
			DataSet ds = null;

			try
			{
                if (Config.PersonalRoster)
                {
                    strSQL = Strings.getRosterDataP();
                }
                else
                {
                    strSQL = Strings.getRosterData();
                }

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamFromJID(), NpgsqlDbType.Varchar));
				cmdSQL.Parameters[Strings.getParamFromJID()].Value = strFromJID.ToLower();
				ds = getDB(cmdSQL);
			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}
			return ds;
		}

        /// <summary>
        /// gets the avatar belonging to the given avatarhash
        /// </summary>
        /// <param name="strJID">hashstring</param>
        /// <returns>avatar</returns>
        public DataSet getAvatarFromHash(string strJID)
		{
			String strSQL;
			DataSet ds = null;

			try
			{
				strSQL = Strings.getAvatarFromHash();

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamHash(), NpgsqlDbType.Varchar));
				cmdSQL.Parameters[Strings.getParamHash()].Value = strJID.ToLower();
				ds = getDB(cmdSQL);

			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}
			return ds;
		}

        /// <summary>
        /// gets all informations (jid, nick, group name, group, subscription state, pending state, ask state) of the given roster item of the given user
        /// </summary>
        /// <param name="strFromJID">transmitting user</param>
        /// <returns>roster item of the given user and contact</returns>
		public DataSet getRosterItemData(string strFromJID)
		{
			String strSQL;
			DataSet ds = null;

			try
			{
				strSQL = Strings.getRosterItemData();

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamFromJID(), NpgsqlDbType.Varchar));
				cmdSQL.Parameters[Strings.getParamFromJID()].Value = strFromJID.ToLower();
				ds = getDB(cmdSQL);
			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}
			return ds;
		}

        /// <summary>
        /// creates a new guest account with the given name
        /// </summary>
        /// <param name="strGuest">name of the new guest</param>
        /// <returns>success</returns>
        public bool createGuestAccount(string strGuest)
		{
			String strSQL;
			// Unlike the other writers, this method swallows every failure, including a failed
			// Open, and reports it only as false.
			bool success = false;

			try
			{
				strSQL = Strings.editCreateGuest();

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamRoomName(), NpgsqlDbType.Varchar));
				// The guest name is passed through the room-name parameter and lowercased, the
				// same way JIDs are.
				cmdSQL.Parameters[Strings.getParamRoomName()].Value = strGuest.ToLower();
				cmdSQL.ExecuteNonQuery();

				success = true;
			}
			catch (Exception)
			{
				success = false;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}
			return success;
		}

        /// <summary>
        /// deletes the given guest account
        /// </summary>
        /// <param name="strGuest">name of the guest</param>
		public void deleteGuestAccount(string strGuest)
		{
			String strSQL;

			try
			{
				strSQL = Strings.editDeleteGuest();

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamRoomName(), NpgsqlDbType.Varchar));
				cmdSQL.Parameters[Strings.getParamRoomName()].Value = strGuest.ToLower();
				cmdSQL.ExecuteNonQuery();
			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}
		}

        /// <summary>
        /// deletes all guest accounts in the database
        /// </summary>
		public void deleteAllGuestAccounts()
		{
			String strSQL;

			try
			{
				strSQL = Strings.getDeleteAllGuestAccounts();

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				cmdSQL.ExecuteNonQuery();
			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}
		}

        /// <summary>
        /// gets the informations of the given requesting presence sender
        /// </summary>
        /// <param name="strFromJID">jid of the requesting user</param>
        /// <returns>presence information of the sender</returns>
		public DataSet getPresenceData(string strFromJID)
		{
			String strSQL;
			DataSet ds = null;

			try
			{
                if (Config.PersonalRoster)
                {
                    strSQL = Strings.getPresenceDataP();
                }
                else
                {
                    strSQL = Strings.getPresenceData();
                }

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamFromJID(), NpgsqlDbType.Varchar));
				cmdSQL.Parameters[Strings.getParamFromJID()].Value = strFromJID.ToLower();
				ds = getDB(cmdSQL);
			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}
			return ds;
		}

        /// <summary>
        /// returns wether the given JID belongs to a user with operator rights
        /// </summary>
        /// <param name="strJID">called JID</param>
        /// <returns>true, if it is an operator</returns>
		public bool isOperator(string strJID)
		{
			String strSQL;
			DataSet ds = null;

			try
			{
				strSQL = Strings.getIsOperator();

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamJID(), NpgsqlDbType.Varchar));
				cmdSQL.Parameters[Strings.getParamJID()].Value = strJID.ToLower();
				ds = getDB(cmdSQL);
			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}

			// return value of the result
			if ((int)ds.Tables[0].Rows[0][0] == 1)
				return true;
			else
				return false;
		}

        /// <summary>
        /// returns whether the given JID belongs to a guest account 
        /// </summary>
        /// <param name="strJID">called JID</param>
        /// <returns>true, if it is a guest</returns>
		public bool isGuest(string strJID)
		{
			String strSQL;
			DataSet ds = null;

			try
			{
				strSQL = Strings.getIsGuest();

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamJID(), NpgsqlDbType.Varchar));
				cmdSQL.Parameters[Strings.getParamJID()].Value = strJID.ToLower();
				ds = getDB(cmdSQL);
			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}

			// return value of the result
			if ((int)ds.Tables[0].Rows[0][0] == 1)
				return true;
			else
				return false;
		}

        /// <summary>
        /// returns the current database schema version
        /// </summary>
        /// <returns>current schema version</returns>
        public string getDBSchemaVer()
        {
            String strSQL;

            try
            {
                strSQL = Strings.getCurrentDBSchemaVer();

                // DB open 
                this.cnnDB.Open();

                // CommandObject
                NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);

                // No CommandType is set, so the command text is run as plain SQL rather than as a
                // stored procedure. Only the first column of the first row is read.
                NpgsqlDataReader dataReader = cmdSQL.ExecuteReader();
                String schemaVer = Strings.getDefaultSchemaVer();
                if (dataReader.Read())
                {
                    schemaVer = System.Convert.ToString(dataReader[0]);
                    return schemaVer;
                }

                // When the query returns no rows, the default version from Strings is returned
                // instead.
                return schemaVer;
            }
            catch (Exception lexc)
            {
                throw lexc;
            }
            finally
            {
                if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
            }
        }

        /// <summary>
        /// upgrades the database schema to the new version. sets all information in the version table
        /// </summary>
        /// <param name="strSQL">strSQL to update the schema</param>
        public void upgradeDBSchemaVer(string strSQL)
        {
            try
            {
                // DB open 
                this.cnnDB.Open();

                // CommandObject
                execNonQueryDB(strSQL, cnnDB);
            }
            catch (Exception lexc)
            {
                throw lexc;
            }
            finally
            {
                if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
            }
        }

        /// <summary>
        /// gets the foreign presence data of the given user
        /// </summary>
        /// <param name="strFromJID">jid</param>
        /// <returns>foreign presence data</returns>
        public DataSet getForeignPresenceData(string strFromJID)
        {
            String strSQL;
            DataSet ds = null;

            try
            {
                strSQL = Strings.getForeignPresenceData();

                // DB open 
                this.cnnDB.Open();

                // CommandObject
                NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
                cmdSQL.CommandType = CommandType.StoredProcedure;
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamFromJID(), NpgsqlDbType.Varchar));
                cmdSQL.Parameters[Strings.getParamFromJID()].Value = strFromJID.ToLower();
                ds = getDB(cmdSQL);
            }
            catch (Exception lexc)
            {
                throw lexc;
            }
            finally
            {
                if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
            }
            return ds;
        }

        /// <summary>
        /// gets the stored presences of the given user
        /// </summary>
        /// <param name="strFromJID">jid</param>
        /// <returns>stored presences</returns>
        public DataSet getStoredPresence(string strFromJID)
        {
            String strSQL;
            DataSet ds = null;

            try
            {
                strSQL = Strings.getStoredPresence();

                // DB open 
                this.cnnDB.Open();

                // CommandObject
                NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
                cmdSQL.CommandType = CommandType.StoredProcedure;
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamFromJID(), NpgsqlDbType.Varchar));
                cmdSQL.Parameters[Strings.getParamFromJID()].Value = strFromJID.ToLower();
                ds = getDB(cmdSQL);
            }
            catch (Exception lexc)
            {
                throw lexc;
            }
            finally
            {
                if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
            }
            return ds;
        }

        /// <summary>
        /// deletes the given detection results
        /// </summary>
        /// <param name="strJID">jid</param>
		public void deleteDetectionResults(string strJID)
		{
			String strSQL;

			try
			{
				strSQL = Strings.getDeleteDetectionResults();

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamJID(), NpgsqlDbType.Varchar));
				// The JID is passed unchanged, without lowercasing, so the caller decides the
				// case.
				cmdSQL.Parameters[Strings.getParamJID()].Value = strJID;
				cmdSQL.ExecuteNonQuery();
			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}
		}

        /// <summary>
        /// gets the detection results of the given user
        /// </summary>
        /// <param name="strJID">user</param>
        /// <returns>results</returns>
        public DataSet getDetectionResults(string strJID)
        {
            String strSQL;
            DataSet ds = null;

            try
            {
                strSQL = Strings.getDetectionResults();

                // DB open 
                this.cnnDB.Open();

                NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
                cmdSQL.CommandType = CommandType.StoredProcedure;
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamJID(), NpgsqlDbType.Varchar));
                // Passed unchanged, as in deleteDetectionResults. Only setBDresult lowercases its
                // JIDs.
                cmdSQL.Parameters[Strings.getParamJID()].Value = strJID;
                ds = getDB(cmdSQL);
            }
            catch (Exception lexc)
            {
                throw lexc;
            }
            finally
            {
                if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
            }
            return ds;
        }

        /// <summary>
        /// gets all offline messages of the given user
        /// </summary>
        /// <param name="strFromJID">jid</param>
        /// <returns>offline msgs</returns>
        public DataSet getStoredMessage(string strFromJID)
		{
			String strSQL;
			DataSet ds = null;

			try
			{
				strSQL = Strings.getStoredMessage();

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamFromJID(), NpgsqlDbType.Varchar));
				cmdSQL.Parameters[Strings.getParamFromJID()].Value = strFromJID.ToLower();
				ds = getDB(cmdSQL);
			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}
			return ds;
		}

        /// <summary>
        /// returns all online operators
        /// </summary>
        /// <returns>operators</returns>
		public DataSet getOperatorsOnline()
		{
			String strSQL;
			DataSet dsUsersOnline = null;

			try
			{
				strSQL = Strings.getOperatorsOnline();

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				dsUsersOnline = getDB(cmdSQL);
			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}
			return dsUsersOnline;
		}

        /// <summary>
        /// updates the current user status
        /// </summary>
        /// <param name="intStatus">0=offline, 1=online</param>
        /// <param name="strJID">jid</param>
        public void updateUserStatus(int intStatus, string strJID)
        {
            String strSQL;

            try
            {
                strSQL = Strings.getUpdateUserStatus();

                // DB open 
                this.cnnDB.Open();

                // CommandObject
                NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
                cmdSQL.CommandType = CommandType.StoredProcedure;
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamFromJID(), NpgsqlDbType.Varchar)); 
                cmdSQL.Parameters[Strings.getParamFromJID()].Value = strJID.ToLower();
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamStatus(), NpgsqlDbType.Integer));
                // The status is passed as an integer. The method summary documents 0 as offline
                // and 1 as online, and no other range check is made here.
                cmdSQL.Parameters[Strings.getParamStatus()].Value = intStatus;

                cmdSQL.ExecuteNonQuery();

            }
            catch (Exception lexc)
            {
                throw lexc;
            }
            finally
            {
                if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
            }
        }

        /// <summary>
        /// deletes the stored presence of the given JID
        /// </summary>
        /// <param name="strJID">jid</param>
		public void DeleteStoredPresence(string strJID)
		{
			String strSQL;

			try
			{
				strSQL = Strings.getDeleteStoredPresence();

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamFromJID(), NpgsqlDbType.Varchar));
				cmdSQL.Parameters[Strings.getParamFromJID()].Value = strJID.ToLower();
				cmdSQL.ExecuteNonQuery();
			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}
		}

        /// <summary>
        /// deletes all offline messages of the given user
        /// </summary>
        /// <param name="strJID">jid</param>
		public void DeleteStoredMessages(string strJID)
		{
			String strSQL;

			try
			{
				strSQL = Strings.getDeleteStoredMessage();

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamFromJID(), NpgsqlDbType.Varchar));
				cmdSQL.Parameters[Strings.getParamFromJID()].Value = strJID.ToLower();
				cmdSQL.ExecuteNonQuery();
			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}
		}

        /// <summary>
        /// deletes the given contact in the roster of the requesting user
        /// </summary>
        /// <param name="strJID">requesting user</param>
        /// <param name="strContactJID">jid of the contact</param>
        public void DeleteCONTACTLIST(string strJID, string strContactJID)
        {
            String strSQL;

            try
            {
                strSQL = Strings.getDeleteContactList();

                // DB open 
                this.cnnDB.Open();

                // CommandObject
                NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
                cmdSQL.CommandType = CommandType.StoredProcedure;
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamFromJID(), NpgsqlDbType.Varchar));
                cmdSQL.Parameters[Strings.getParamFromJID()].Value = strJID.ToLower();
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamContactJID(), NpgsqlDbType.Varchar));
                cmdSQL.Parameters[Strings.getParamContactJID()].Value = strContactJID.ToLower();
                cmdSQL.ExecuteNonQuery();
            }
            catch (Exception lexc)
            {
                throw lexc;
            }
            finally
            {
                if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
            }
        }

        /// <summary>
        /// resets the online states of all users to 0
        /// </summary>
        public void updateUserStatusAllZero()
        {
            String strSQL;

            try
            {
                strSQL = Strings.getUpdateUserStatusAllZero();

                // DB open 
                this.cnnDB.Open();

                // CommandObject
                NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamStatusAllZero(), NpgsqlDbType.Integer));
                // The zero status is supplied as a parameter, so the stored procedure sets every
                // user to this value.
                cmdSQL.Parameters[Strings.getParamStatusAllZero()].Value = 0;
                cmdSQL.ExecuteNonQuery();

            }
            catch (Exception lexc)
            {
                throw lexc;
            }
            finally
            {
                if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
            }
        }


        /// <summary>
        /// store a message in the database
        /// </summary>
        public void storeOfflineMessage(string strFromJID, string strToJID, string strMessage)
        {
            String strSQL;

            try
            {
                strSQL = Strings.getInsertMessage();

                // DB open 
                this.cnnDB.Open();

                // CommandObject
                NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
                cmdSQL.CommandType = CommandType.StoredProcedure;
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamFromJID(), NpgsqlDbType.Varchar));
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamToJID(), NpgsqlDbType.Varchar));
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamMessage(), NpgsqlDbType.Varchar));
                cmdSQL.Parameters[Strings.getParamFromJID()].Value = strFromJID.ToLower();
                cmdSQL.Parameters[Strings.getParamToJID()].Value = strToJID.ToLower();
                // The message body keeps its case. Only the sender and recipient JIDs are
                // lowercased.
                cmdSQL.Parameters[Strings.getParamMessage()].Value = strMessage;
                cmdSQL.ExecuteNonQuery();

            }
            catch (Exception lexc)
            {
                throw lexc;
            }
            finally
            {
                if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
            }
        }
        



        /// <summary>
        /// store a presence in the database
        /// </summary>
        public void storePresence(string strFromJID, string strToJID, string strType)
        {
            String strSQL;

            try
            {
                strSQL = Strings.getInsertPresence();

                // DB open 
                this.cnnDB.Open();

                // CommandObject
                NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
                cmdSQL.CommandType = CommandType.StoredProcedure;
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamFromJID(), NpgsqlDbType.Varchar));
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamToJID(), NpgsqlDbType.Varchar));
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamType(), NpgsqlDbType.Varchar));
                cmdSQL.Parameters[Strings.getParamFromJID()].Value = strFromJID.ToLower();
                cmdSQL.Parameters[Strings.getParamToJID()].Value = strToJID.ToLower();
                // The presence type keeps its case. Only the two JIDs are lowercased.
                cmdSQL.Parameters[Strings.getParamType()].Value = strType;
                cmdSQL.ExecuteNonQuery();

            }
            catch (Exception lexc)
            {
                throw lexc;
            }
            finally
            {
                if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
            }
        }

		/// <summary>
		/// store the detection results
		/// </summary>
		public void setBDresult(string strFromJID, string strToJID, string strDetectionResults)
		{
			String strSQL;

			try
			{
				strSQL = Strings.getSetDetectionResults();

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamJID(), NpgsqlDbType.Varchar));
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamDetectionJID(), NpgsqlDbType.Varchar));
				// The results are sent as text, so their length is not limited by a varchar
				// parameter type.
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamDetectionResults(), NpgsqlDbType.Text));
				cmdSQL.Parameters[Strings.getParamJID()].Value = strFromJID.ToLower();
				cmdSQL.Parameters[Strings.getParamDetectionJID()].Value = strToJID.ToLower();
				cmdSQL.Parameters[Strings.getParamDetectionResults()].Value = strDetectionResults;
				cmdSQL.ExecuteNonQuery();

			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}
		}

        /// <summary>
        /// add a contact to the roster of a user
        /// </summary>
		public void addContactList(string strJID, string strCONTACTJID, string strGroup)
		{
			String strSQL;

			try
			{
				strSQL = Strings.getaddContactList();

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamAddContactFromJID(), NpgsqlDbType.Varchar));
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamAddContactToJID(), NpgsqlDbType.Varchar));
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamGROUPNAME(), NpgsqlDbType.Varchar));
				cmdSQL.Parameters[Strings.getParamAddContactFromJID()].Value = strJID.ToLower();
				cmdSQL.Parameters[Strings.getParamAddContactToJID()].Value = strCONTACTJID.ToLower();
				// The group name keeps its case. Only the owner and contact JIDs are lowercased.
				cmdSQL.Parameters[Strings.getParamGROUPNAME()].Value = strGroup;
				cmdSQL.ExecuteNonQuery();

			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}
		}

        /// <summary>
        /// returns a Dataset containing all rooms and last reply status which use the twitter plugin
        /// </summary>
		public DataSet getRooms2Twitter()
		{
			String strSQL;
			DataSet ds = null;

			try
			{
				strSQL = Strings.getRooms2Twitter();

				// DB open 
				this.cnnDB.Open();

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				ds = getDB(cmdSQL);

			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}
			return ds;
		}

        /// <summary>
        /// update the lastreply status of an room which is using the twitter plugin in the database
        /// </summary>
        /// <param name="strRoom">roomname</param>
        /// <param name="strLastReply">id of the last tweet in the room</param>
        public void updateTwitterLastReply(string strRoom, string strLastReply)
        {
            String strSQL;

            try
            {
                strSQL = Strings.getUpdateLastreply();

                // DB open 
                this.cnnDB.Open();

                // CommandObject
                NpgsqlCommand cmdSQL = new NpgsqlCommand(strSQL, cnnDB);
                cmdSQL.CommandType = CommandType.StoredProcedure;
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamTwitterRoomName(), NpgsqlDbType.Varchar));
                // The room name and the last reply id are passed without lowercasing, unlike the
                // JID-based methods.
                cmdSQL.Parameters[Strings.getParamTwitterRoomName()].Value = strRoom;
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamLastreply(), NpgsqlDbType.Varchar));
                cmdSQL.Parameters[Strings.getParamLastreply()].Value = strLastReply;
                cmdSQL.ExecuteNonQuery();

            }
            catch (Exception lexc)
            {
                throw lexc;
            }
            finally
            {
                if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
            }
        }

		/// <summary>
		/// returns the server address, port, application name and scope password for a rtmp based stream
		/// </summary>
		public GCVideo GetRtmpServer(string strScope)
		{
			try
			{
				this.cnnDB.Open();

				//build streamname
				StringBuilder randomStr = new StringBuilder();
                // Builds a 100-letter string of lowercase a to z from a cryptographic random
                // source and passes it to the stored procedure as the scope password. Each letter
                // takes four fresh random bytes read as an unsigned 32-bit value, reduced modulo
                // 26 and added to 97. For example, a value of 27 gives 27 % 26 = 1, and 97 + 1 is
                // 'b'.
                RandomNumberGenerator rand = RandomNumberGenerator.Create();
                byte[] randomBytes = new byte[4];

				for( int i = 0; i < 100; i++ )
				{
					rand.GetBytes(randomBytes);
					// The modulo result is always in 0..25, so the cast to int and the addition
					// always produce a character between 'a' and 'z'.
					randomStr.Append( Convert.ToChar(97 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 26)) );
				}

				// CommandObject
				NpgsqlCommand cmdSQL = new NpgsqlCommand(Strings.getRtmpServer(), cnnDB);
				cmdSQL.CommandType = CommandType.StoredProcedure;
				cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamNickname(), NpgsqlDbType.Varchar));
                cmdSQL.Parameters[Strings.getParamNickname()].Value = strScope;
                cmdSQL.Parameters.Add(new NpgsqlParameter(Strings.getParamPassword(), NpgsqlDbType.Varchar));
                // The builder's text is sent as the scope password.
                cmdSQL.Parameters[Strings.getParamPassword()].Value = randomStr.ToString();
				DataSet ds = new DataSet();
				NpgsqlDataAdapter oda = new NpgsqlDataAdapter(cmdSQL);
				oda.Fill(ds);

				GCVideo server = new GCVideo();
				// Only the first column is tested for null. When it is null, the returned GCVideo
				// keeps its default field values, and the caller cannot tell this apart from an
				// unset server. If the result has no rows at all, this indexing throws instead.
				if (ds.Tables[0].Rows[0][0] != DBNull.Value)
				{
					server.server = ds.Tables[0].Rows[0][0].ToString();
					// The port is read from the second column through its string form. A
					// non-numeric value throws a FormatException, which is rethrown from this
					// method.
					server.port = Convert.ToInt32(ds.Tables[0].Rows[0][1].ToString());  
					server.appname = ds.Tables[0].Rows[0][2].ToString();
					server.scopepw = ds.Tables[0].Rows[0][3].ToString();
				}

				return server;
			}
			catch (Exception lexc)
			{
				throw lexc;
			}
			finally
			{
				if ((this.cnnDB.State == ConnectionState.Open)) cnnDB.Close();
			}
		}

    }
}
