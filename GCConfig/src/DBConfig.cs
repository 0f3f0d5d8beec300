using System;
using System.Collections;
using System.Data;
using System.Data.Sql;
using Npgsql;
using System.Globalization;


namespace de.obtatra.groupchat.gcconfig
{
    /// <summary>
    /// This class provides a mechanism for querying and updating the PostgreSQL database.
    /// </summary>
    public class DBConfig
    {
       

        /// <summary>
        /// Nothing in this class reads this flag.
        /// </summary>
        static bool LoggingEnabled = false;

        private NpgsqlConnection m_objNpgsqlConnection;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strDBConString"></param>
        public DBConfig(string strDBConString)
        {

            // The connectionString property can replace the given connection string afterwards
            // while the connection is closed.
            // This one connection is shared by every method. Each public method opens it and
            // closes it again in its finally block, so calls on one instance must not overlap:
            // Open on a connection that is already open throws.
            m_objNpgsqlConnection = new NpgsqlConnection(strDBConString);
            

        }

        #region Properties
        
        /// <summary>
        /// The database connection string
        /// </summary>
        public string connectionString
        {
            // Reads the connection string of the shared connection, whatever the constructor or an
            // earlier set put there.
            get
            {
                return m_objNpgsqlConnection.ConnectionString;
            }
            // Assigning a connection string is only allowed while the connection is closed, which
            // holds between calls because every method closes it on exit.
            set
            {
                m_objNpgsqlConnection.ConnectionString = value;
            }

        }

        #endregion

        #region Methods
        /// <summary>
        /// The method is used for testing the database connection.
        /// 
        /// If the method cannot connect to the database a NpgsqlException exception is thrown
        /// </summary>
        public void makeDBTestConnect()
        {

            //Open a connection to the database
            //If any exceptions occur while trying to open a connection, the exception will be
            //handled by the calling class.
            try
            {
                // Any failure to open, such as a bad connection string, an unreachable server or a
                // login error, reaches the caller unchanged. The finally block still runs first
                // and only closes the connection if it actually reached the Open state.
                m_objNpgsqlConnection.Open();
            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }
        }

        /// <summary>
        /// This method gives the possibility to speicify SQL statement and execute it
        /// It should only be used for update, insert and delete queries
        /// </summary>
        /// 
        private void execSqlStatement(string strSqlQuery, NpgsqlConnection objConnection)
        {

            //Create a command
            NpgsqlCommand objCommand = new NpgsqlCommand(strSqlQuery, objConnection);

            //Execute the statement
            objCommand.ExecuteNonQuery();

        }

		
		/// <summary>
        /// This method takes a SQL query as a parameter and returns a specified data set
        /// </summary>
        /// <param name="strSqlQuery"></param>
        /// <returns></returns>
        private DataSet execSqlSelect(string strSqlQuery, NpgsqlConnection objConnection)
        {
            //Setup the DataSet to receive the result
            DataSet objDataSet = new DataSet();

            //Create the DataAdapter using the defined query and the connection
            //The data adapter is the component that transfer data from one component to another.
            NpgsqlDataAdapter objDataAdapter = new NpgsqlDataAdapter(strSqlQuery, objConnection);

            //Fill in the SQL query result into the DataSet
            objDataAdapter.Fill(objDataSet);

            // Return the data set
            return objDataSet;

        }


		//Command is used instead of strSQLQuery
        private DataSet execSqlSelect(NpgsqlCommand Command)
        {
            //Setup the DataSet to receive the result
            DataSet objDataSet = new DataSet();

            //Create the DataAdapter using the defined query and the connection
            //The data adapter is the component that transfer data from one component to another.
            //Just so that you know the NpgsqlCommand must be defined to use the connection...
            NpgsqlDataAdapter objDataAdapter = new NpgsqlDataAdapter(Command);

            //Fill in the SQL query result into the DataSet
            objDataAdapter.Fill(objDataSet);

            // Return the data set
            return objDataSet;

        }

        /// <summary>
        /// Returns the first column of every row as a string and ignores all other columns. An
        /// empty result gives an empty list. A DBNull cell becomes an empty string through
        /// ToString.
        /// </summary>
        private ArrayList execSqlSelectToArrayList(NpgsqlCommand Command)
        {

            // The caller must already have opened the connection the command uses; the adapter
            // only reads from it.
            ArrayList ReturnValue = new ArrayList();

             //Setup the DataSet to receive the result
            DataSet objDataSet = new DataSet();

            //Create the DataAdapter using the defined query and the connection
            //The data adapter is the component that transfer data from one component to another.
            NpgsqlDataAdapter objDataAdapter = new NpgsqlDataAdapter(Command);

            

            //Fill in the SQL query result into the DataSet
            objDataAdapter.Fill(objDataSet);

            // Row order is whatever the stored procedure returns; nothing is sorted here.
            for(int i = 0; i < objDataSet.Tables[0].Rows.Count; i++)
            {
                // Only column 0 is kept, so a procedure returning several columns loses the rest
                // here.
                ReturnValue.Add(objDataSet.Tables[0].Rows[i][0].ToString());
            }

            return ReturnValue;

        }


        //This method will return a arraylist with only one row
        private ArrayList execSqlSelectToArrayListOneLine(NpgsqlCommand Command)
        {

            // Returns every column of the first row as strings, in column order. Rows after the
            // first are ignored.
            ArrayList ReturnValue = new ArrayList();

            //Setup the DataSet to receive the result
            DataSet objDataSet = new DataSet();

            //Create the DataAdapter using the defined query and the connection
            //The data adapter is the component that transfer data from one component to another.
            NpgsqlDataAdapter objDataAdapter = new NpgsqlDataAdapter(Command);



            //Fill in the SQL query result into the DataSet
            objDataAdapter.Fill(objDataSet);

            // The loop runs over the columns, not the rows. If the result has no row, Rows[0]
            // throws instead of returning an empty list.
            for (int i = 0; i < objDataSet.Tables[0].Columns.Count; i++)
            {
                // DBNull cells become empty strings, so a null and an empty value cannot be told
                // apart afterwards.
                ReturnValue.Add(objDataSet.Tables[0].Rows[0][i].ToString());
            }

            return ReturnValue;

        }



        //the following fucntion uses rows, columns
        private ArrayList execSqlSelectToArrayListRowsColumns(NpgsqlCommand Command)
        {

            // Returns one inner ArrayList per row, each holding every cell of that row as a
            // string. For example two rows of three columns give a list of two lists of three
            // strings.
            ArrayList ReturnValue = new ArrayList();

            //Setup the DataSet to receive the result
            DataSet objDataSet = new DataSet();

            //Create the DataAdapter using the defined query and the connection
            //The data adapter is the component that transfer data from one component to another.
            NpgsqlDataAdapter objDataAdapter = new NpgsqlDataAdapter(Command);



            //Fill in the SQL query result into the DataSet
            objDataAdapter.Fill(objDataSet);

            // An empty result gives an empty outer list; it is never null.
            for (int i = 0; i < objDataSet.Tables[0].Rows.Count; i++)
            {
                ArrayList RowValue = new ArrayList();
                // Every inner list has the same length, the column count of the result table.
                for (int j = 0; j < objDataSet.Tables[0].Columns.Count; j++)
                {
                    // DBNull becomes an empty string here as in the other helpers.
                    RowValue.Add(objDataSet.Tables[0].Rows[i][j].ToString());
                }
                ReturnValue.Add(RowValue);
            }

            return ReturnValue;

        }

        /// <summary>
        /// Builds one GCRoom per row. The stored procedure must return the columns in this fixed
        /// order: 0 name, 1 enabled flag, 2 description, 3 maximum users, 4 and 5 valid-from and
        /// valid-to dates, 6 and 7 valid-from and valid-to times, 8 room type, 9 salutation.
        /// </summary>
        private ArrayList execSqlSelectToArrayListRooms(NpgsqlCommand Command)
        {

            // An empty room table gives an empty list.
            ArrayList ReturnValue = new ArrayList();

            //Setup the DataSet to receive the result
            DataSet objDataSet = new DataSet();

            //Create the DataAdapter using the defined query and the connection
            //The data adapter is the component that transfer data from one component to another.
            NpgsqlDataAdapter objDataAdapter = new NpgsqlDataAdapter(Command);



            //Fill in the SQL query result into the DataSet
            objDataAdapter.Fill(objDataSet);

            for (int i = 0; i < objDataSet.Tables[0].Rows.Count; i++)
            {
                GCRoom objGCRoom = new GCRoom();
                objGCRoom.strRoomName = objDataSet.Tables[0].Rows[i][0].ToString();
                // Convert.ToBoolean accepts a boolean column or a number, where any non-zero value
                // is true. A DBNull in this column makes Convert throw.
                objGCRoom.bolRoomEnabled = Convert.ToBoolean(objDataSet.Tables[0].Rows[i][1]);
                objGCRoom.strRoomDesc = objDataSet.Tables[0].Rows[i][2].ToString();
                // Convert.ToInt32 throws on DBNull, so the maximum user count and the room type
                // must never be null in the result.
                objGCRoom.intMaxUsers = Convert.ToInt32(objDataSet.Tables[0].Rows[i][3]);
                objGCRoom.intRoomType = Convert.ToInt32(objDataSet.Tables[0].Rows[i][8]);
                objGCRoom.strRoomSalutation = objDataSet.Tables[0].Rows[i][9].ToString();

                // The two dates are treated as a pair: if either is null, both are set to
                // DateTime.MinValue. addRoom and changeRoom send null for both when either is
                // MinValue, so this keeps a round trip stable.
                if (objDataSet.Tables[0].Rows[i][4] == DBNull.Value || objDataSet.Tables[0].Rows[i][5] == DBNull.Value)
                {
                    objGCRoom.dtVAlidFrom = DateTime.MinValue;
                    objGCRoom.dtVAlidTo = DateTime.MinValue;
                }
                else
                {
                    // The dates pass through their string form and are parsed back with the
                    // current culture, so the culture of the process decides how the text is read.
                    objGCRoom.dtVAlidFrom = Convert.ToDateTime(objDataSet.Tables[0].Rows[i][4].ToString());
                    objGCRoom.dtVAlidTo = Convert.ToDateTime(objDataSet.Tables[0].Rows[i][5].ToString());
                }

                // The two times are also a pair; one null clears both to DateTime.MinValue.
                if (objDataSet.Tables[0].Rows[i][6] == DBNull.Value || objDataSet.Tables[0].Rows[i][7] == DBNull.Value)
                {
                    objGCRoom.dtVAlidFromTime = DateTime.MinValue;
                    objGCRoom.dtVAlidToTime = DateTime.MinValue;
                }
                else
                {
                    // A time-only value parsed this way gets the current date as its date part;
                    // callers should only use the time of day.
                    objGCRoom.dtVAlidFromTime = Convert.ToDateTime(objDataSet.Tables[0].Rows[i][6].ToString());
                    objGCRoom.dtVAlidToTime = Convert.ToDateTime(objDataSet.Tables[0].Rows[i][7].ToString());
                }
                
                
                ReturnValue.Add(objGCRoom);
            }

            return ReturnValue;

        }

        //Each row holds the affiliation in the first column and the jid in the second
        private ArrayList execSqlSelectToArrayListRoomAffiliation(NpgsqlCommand Command)
        {

            // An empty result gives an empty list, never null.
            ArrayList ReturnValue = new ArrayList();

            //Setup the DataSet to receive the result
            DataSet objDataSet = new DataSet();

            //Create the DataAdapter using the defined query and the connection
            NpgsqlDataAdapter objDataAdapter = new NpgsqlDataAdapter(Command);

            //Fill in the SQL query result into the DataSet
            objDataAdapter.Fill(objDataSet);

            for (int i = 0; i < objDataSet.Tables[0].Rows.Count; i++)
            {
                GCRoomAffiliation objGCRoomAffiliation = new GCRoomAffiliation();
                // Column 1 is the jid.
                objGCRoomAffiliation.strJID = objDataSet.Tables[0].Rows[i][1].ToString();
                // Column 0 is the affiliation, kept as text exactly as the procedure returns it.
                objGCRoomAffiliation.strRoomAffiliatin = objDataSet.Tables[0].Rows[i][0].ToString();
                ReturnValue.Add(objGCRoomAffiliation);
            }

            return ReturnValue;

        }





        /// <summary>
        /// All user specific features are defined in the table configs
        /// </summary>
        /// <returns></returns>
        public DataSet getConfigs()
        {
            //create the return value
            DataSet objReturnValue = null;

            //Open a connection to the database
            //If any exceptions occur while trying to open a connection, the exception will be
            //handled by the calling class.
            try
            {
                // If Open throws, objReturnValue stays null but the exception propagates, so a
                // caller never receives a null DataSet from a normal return.
                m_objNpgsqlConnection.Open();

                //Fetch all the configuration defaults from the database
                NpgsqlCommand Command = new NpgsqlCommand(SQLConfigs.SQLgetConfigs(), m_objNpgsqlConnection);
                // The name from SQLConfigs is called as a stored procedure; parameters are bound
                // by name, not by position.
                Command.CommandType = CommandType.StoredProcedure;

                // The whole result is returned as a DataSet; callers read Tables[0].
                objReturnValue = execSqlSelect(Command);

                
            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }

            //Return the return value
            return objReturnValue;

        }

        /// <summary>
        /// Writes one named setting. Both name and value are passed as varchar; what happens for an
        /// unknown name is decided by the stored procedure.
        /// </summary>
        public void setConfigs(string strConfigName, string strConfigValue)
        {

            //Open a connection to the database
            //If any exceptions occur while trying to open a connection, the exception will be
            //handled by the calling class.
            try
            {
                // The connection is opened only for the duration of this call.
                m_objNpgsqlConnection.Open();

                // The parameter names come from SQLConfigs and must match the stored procedure's
                // parameter names exactly.
                NpgsqlCommand Command = new NpgsqlCommand(SQLConfigs.SQLsetConfigs(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //strConfigName
                Command.Parameters.Add(new NpgsqlParameter(SQLConfigs.SQLObject_strConfigName(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // A null value is handed on to Npgsql as is.
                Command.Parameters[SQLConfigs.SQLObject_strConfigName()].Value = strConfigName;

                //strConfigValue
                Command.Parameters.Add(new NpgsqlParameter(SQLConfigs.SQLObject_strConfigValue(), NpgsqlTypes.NpgsqlDbType.Varchar));
                Command.Parameters[SQLConfigs.SQLObject_strConfigValue()].Value = strConfigValue;

                // No result is read; the command succeeds or throws.
                Command.ExecuteNonQuery();

            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }


        }





        //Get the affiliation for a user in the group chat room
        public ArrayList getRoomAffiliation(string strRoomName)
        {

           



            //create the return value
            ArrayList objReturnValue = new ArrayList();

            //Open a connection to the database
            //If any exceptions occur while trying to open a connection, the exception will be
            //handled by the calling class.
            try
            {
                // Opening inside the try means the finally block closes the connection even if
                // opening or the query fails part way.
                m_objNpgsqlConnection.Open();

                // Returns one GCRoomAffiliation per row for the given room; an unknown room gives
                // an empty list.
                NpgsqlCommand Command = new NpgsqlCommand(SQLRoomAffiliation.SQLgetRoomAffiliation(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //strRoomName
                Command.Parameters.Add(new NpgsqlParameter(SQLRoomAffiliation.SQLObject_strRoomName(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // The room name is sent unchanged; no server name is added here, unlike the jid in
                // setRoomAffiliation.
                Command.Parameters[SQLRoomAffiliation.SQLObject_strRoomName()].Value = strRoomName;

                // The helper swaps the columns into the jid and affiliation fields.
                objReturnValue = execSqlSelectToArrayListRoomAffiliation(Command);


            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }

            //Return the return value
            return objReturnValue;

        }





        /// <summary>
        /// This function returns a list of all available chat rooms - enabled and disabled
        /// </summary>
        /// <returns></returns>
        public ArrayList getRoomList()
        {
            //create the return value
            ArrayList objReturnValue = new ArrayList();

            //Open a connection to the database
            //If any exceptions occur while trying to open a connection, the exception will be
            //handled by the calling class.
            try
            {
                // Lists enabled and disabled rooms alike; callers must check bolRoomEnabled
                // themselves.
                m_objNpgsqlConnection.Open();

                //Get the list of rooms from the database
                NpgsqlCommand Command = new NpgsqlCommand(SQLRooms.SQLgetRoomList(), m_objNpgsqlConnection);
                // The procedure takes no parameters.
                Command.CommandType = CommandType.StoredProcedure;

                
                // The column order must match the layout described at
                // execSqlSelectToArrayListRooms.
                objReturnValue = execSqlSelectToArrayListRooms(Command);

            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }

            //Return the return value
            return objReturnValue;

        }


        /// <summary>
        /// This method return a list of all attributes for a specified room
        /// </summary>
        /// <param name="strRoomName"></param>
        /// <returns></returns>
        public ArrayList getRoom(string strRoomName)
        {
            //create the return value
            ArrayList objReturnValue = new ArrayList();

            //Open a connection to the database
            //If any exceptions occur while trying to open a connection, the exception will be
            //handled by the calling class.
            try
            {
                // Returns the columns of the first row only, as strings.
                m_objNpgsqlConnection.Open();

                // An unknown room name gives no row, and the helper then throws on Rows[0].
                NpgsqlCommand Command = new NpgsqlCommand(SQLRooms.SQLGetRoom(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //strRoomName
                Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_strRoomName(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // Room names are matched however the procedure compares them; no trimming or case
                // change happens here.
                Command.Parameters[SQLRooms.SQLObject_strRoomName()].Value = strRoomName;

                // The list order follows the procedure's column order; callers index it by
                // position.
                objReturnValue = execSqlSelectToArrayListOneLine(Command);
                

            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }

            //Return the return value
            return objReturnValue;


        }



        /// <summary>
        /// Returns the first cell of the first row as the occupant count for one room.
        /// </summary>
        public int GetOccupants(string strRoomName)
        {

            //Open a connection to the database
            //If any exceptions occur while trying to open a connection, the exception will be
            //handled by the calling class.
            try
            {
                // The connection is closed in finally even though the method returns from inside
                // the try.
                m_objNpgsqlConnection.Open();

                // The result is read directly instead of through a helper because only a single
                // number is needed.
                NpgsqlCommand Command = new NpgsqlCommand(SQLRooms.SQLGetOccupants(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //strRoomName
                Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_strRoomName(), NpgsqlTypes.NpgsqlDbType.Varchar));
                Command.Parameters[SQLRooms.SQLObject_strRoomName()].Value = strRoomName;

                 //Setup the DataSet to receive the result
                DataSet objDataSet = new DataSet();

                //Create the DataAdapter using the defined query and the connection
                //The data adapter is the component that transfer data from one component to another.
                NpgsqlDataAdapter objDataAdapter = new NpgsqlDataAdapter(Command);

                //Fill in the SQL query result into the DataSet
                objDataAdapter.Fill(objDataSet);

                // The procedure must return at least one row; with none, Rows[0] throws. A DBNull
                // count makes Convert.ToInt32 throw.
                return Convert.ToInt32(objDataSet.Tables[0].Rows[0][0]);


            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }

            
            
        }

       /// <summary>
       /// Returns the total number of occupants over all rooms, taken from the first cell of the
       /// first row.
       /// </summary>
       public int GetAllOccupants()
        {

            // Assigned inside the try; if anything fails the exception leaves the method, so the
            // return below only runs with a value set.
            int intReturnValue;
            try
            {
                // The connection is shared, so this call must not overlap another method on the
                // same instance.
                m_objNpgsqlConnection.Open();

                NpgsqlCommand Command = new NpgsqlCommand(SQLRooms.SQLGetAllOccupants(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;


                //Setup the DataSet to receive the result
                DataSet objDataSet = new DataSet();

                //Create the DataAdapter using the defined query and the connection
                //The data adapter is the component that transfer data from one component to another.
                NpgsqlDataAdapter objDataAdapter = new NpgsqlDataAdapter(Command);

                //Fill in the SQL query result into the DataSet
                objDataAdapter.Fill(objDataSet);

                // The procedure must return at least one row with a non-null first cell.
                intReturnValue = Convert.ToInt32(objDataSet.Tables[0].Rows[0][0]);


            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }

                

            }
            // Returned after the finally block has closed the connection.
            return intReturnValue;

        }


        /// <summary>
        /// Returns the stored maximum user count of one room as an integer.
        /// </summary>
        public int GetMaxUser(string strRoomName)
        {

            //Open a connection to the database
            //If any exceptions occur while trying to open a connection, the exception will be
            //handled by the calling class.
            try
            {
                // The connection stays open only for this single query.
                m_objNpgsqlConnection.Open();

                // The room name is the only parameter.
                NpgsqlCommand Command = new NpgsqlCommand(SQLRooms.SQLGetMaxUser(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //strRoomName
                Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_strRoomName(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // The value is sent as varchar exactly as given.
                Command.Parameters[SQLRooms.SQLObject_strRoomName()].Value = strRoomName;

                //Setup the DataSet to receive the result
                DataSet objDataSet = new DataSet();

                //Create the DataAdapter using the defined query and the connection
                //The data adapter is the component that transfer data from one component to another.
                NpgsqlDataAdapter objDataAdapter = new NpgsqlDataAdapter(Command);

                //Fill in the SQL query result into the DataSet
                objDataAdapter.Fill(objDataSet);

                // An unknown room gives no row and Rows[0] throws; a null maximum makes
                // Convert.ToInt32 throw.
                return Convert.ToInt32(objDataSet.Tables[0].Rows[0][0]);


            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }



        }



        /// <summary>
        /// Returns the first row of the paging information for a page of intNumberOfRecords users
        /// starting at intPosition, one string per column.
        /// </summary>
        public ArrayList getUserPagingInfo(int intNumberOfRecords, int intPosition)
        {
            //create the return value
            ArrayList objReturnValue = new ArrayList();

            //Open a connection to the database
            //If any exceptions occur while trying to open a connection, the exception will be
            //handled by the calling class.
            try
            {
                // Opened here and closed in finally like every other method.
                m_objNpgsqlConnection.Open();

                // The parameter names in_Number and in_Position are written literally and must
                // match the procedure.
                NpgsqlCommand Command = new NpgsqlCommand(SQLUsers.SQLGetUserPagingInfo(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                // Page size, passed as integer.
                Command.Parameters.Add(new NpgsqlParameter("in_Number", NpgsqlTypes.NpgsqlDbType.Integer));
                Command.Parameters["in_Number"].Value = intNumberOfRecords;

                // Starting position, passed as integer. Whether it counts from zero or one is
                // decided by the procedure.
                Command.Parameters.Add(new NpgsqlParameter("in_Position", NpgsqlTypes.NpgsqlDbType.Integer));
                Command.Parameters["in_Position"].Value = intPosition;

                // Only the first row is kept; with no row the helper throws.
                objReturnValue = execSqlSelectToArrayListOneLine(Command);


            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }

            //Return the return value
            return objReturnValue;
        }



        /// <summary>
        /// Returns one page of users, one string per row taken from the first column. For example
        /// 20 and 40 request up to 20 entries starting at position 40.
        /// </summary>
        public ArrayList getUserPaging(int intNumberOfRecords, int intPosition)
        {
            //create the return value
            ArrayList objReturnValue = new ArrayList();

            //Open a connection to the database
            //If any exceptions occur while trying to open a connection, the exception will be
            //handled by the calling class.
            try
            {
                // Opened here and closed in finally.
                m_objNpgsqlConnection.Open();

                // Takes the same two parameters as getUserPagingInfo so the page and its paging
                // information refer to the same window.
                NpgsqlCommand Command = new NpgsqlCommand(SQLUsers.SQLGetUserPaging(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                // The literal names must stay equal to the procedure's parameter names.
                Command.Parameters.Add(new NpgsqlParameter("in_Number", NpgsqlTypes.NpgsqlDbType.Integer));
                Command.Parameters["in_Number"].Value = intNumberOfRecords;

                Command.Parameters.Add(new NpgsqlParameter("in_Position", NpgsqlTypes.NpgsqlDbType.Integer));
                Command.Parameters["in_Position"].Value = intPosition;

                // Columns after the first are dropped by the helper.
                objReturnValue = execSqlSelectToArrayList(Command);


            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }

            //Return the return value
            return objReturnValue;
        }



        /// <summary>
        /// This method returns a list of non deleted users located in the PostgreSQL database
        /// </summary>
        /// <returns></returns>
        public ArrayList getUsers()
        {

            //create the return value
            ArrayList objReturnValue = new ArrayList();

            //Open a connection to the database
            //If any exceptions occur while trying to open a connection, the exception will be
            //handled by the calling class.
            try
            {
                // Which users count as deleted is decided by the procedure; this method only reads
                // the first column.
                m_objNpgsqlConnection.Open();

                // No parameters are passed.
                NpgsqlCommand Command = new NpgsqlCommand(SQLUsers.SQLGetUsers(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                // An empty user table gives an empty list.
                objReturnValue = execSqlSelectToArrayList(Command);


            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }

            //Return the return value
            return objReturnValue;
        }



        /// <summary>
        /// This method set affiliation 
        /// </summary>
        /// <param name="strRoomName"></param>
        /// <returns></returns>
        public void setRoomAffiliation(string strRoomName, string strJidBare, int intAffiliation, int intDeleteOption)
        {

            //Open a connection to the database
            //If any exceptions occur while trying to open a connection, the exception will be
            //handled by the calling class.
            try
            {
                // The affiliation number and the delete option are passed on without any range
                // check here.
                m_objNpgsqlConnection.Open();

                // Parameters are added by name, so their order in the collection does not matter
                // to the call.
                NpgsqlCommand Command = new NpgsqlCommand(SQLRoomAffiliation.SQLsetRoomAffiliation(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //strRoomName
                Command.Parameters.Add(new NpgsqlParameter(SQLRoomAffiliation.SQLObject_strRoomName(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // The room name goes through unchanged.
                Command.Parameters[SQLRoomAffiliation.SQLObject_strRoomName()].Value = strRoomName;

                //intAffiliation
                Command.Parameters.Add(new NpgsqlParameter(SQLRoomAffiliation.SQLObject_intAffiliation(), NpgsqlTypes.NpgsqlDbType.Integer));
                // addUser maps owner to 1, admin to 2, member to 3, outcast to 4 and none to 5;
                // the same numbers are expected here.
                Command.Parameters[SQLRoomAffiliation.SQLObject_intAffiliation()].Value = intAffiliation;

                //strJidBare
                
                bool bolAtFound = false;
                // Looks for an at sign to tell a bare user name from a full jid.
                for (int i = 0; i < strJidBare.Length; i++)
                {
                     if (strJidBare[i] == '@')
                     {
                         // One at sign anywhere is enough; the text is not otherwise checked.
                         bolAtFound = true;
                         break;
                    }
                }
                
                
                // A name without an at sign gets the separator and the server name appended. For
                // example a user name bob becomes bob, the at character and Config.ServerName
                // joined together. A name that already contains an at sign is sent unchanged,
                // whatever domain it has.
                if (bolAtFound == false)
                    strJidBare = strJidBare + SQLCommon.SQLValueAtChar() + Config.ServerName;

                // The completed jid is bound after the room and affiliation parameters.
                Command.Parameters.Add(new NpgsqlParameter(SQLRoomAffiliation.SQLObject_strJID(), NpgsqlTypes.NpgsqlDbType.Varchar));
                Command.Parameters[SQLRoomAffiliation.SQLObject_strJID()].Value = strJidBare;

                //intDeleteOption
                //0=Do not delete
                //1=Delete all records having the same attributes
                //2=Delete records having the same room
                //3=Delete records having the same jid
                Command.Parameters.Add(new NpgsqlParameter(SQLCommon.SQLObject_intDeleteOption(), NpgsqlTypes.NpgsqlDbType.Integer));
                // The meaning of 0 to 3 is listed above; other values are passed on unchecked.
                Command.Parameters[SQLCommon.SQLObject_intDeleteOption()].Value = intDeleteOption;


                // Delete and insert run in one procedure call, so whatever ordering the procedure
                // uses happens in one round trip.
                Command.ExecuteNonQuery();


            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }

 


            }

        }


        /// <summary>
        /// This method set jiddomain 
        /// </summary>
        /// <param name="strJidDomain"></param>
        /// <returns></returns>
        public void setJidDomain(string strJidDomain)
        {

            //Open a connection to the database
            //If any exceptions occur while trying to open a connection, the exception will be
            //handled by the calling class.
            try
            {
                // Sets the jid domain stored in the database; it does not change
                // Config.ServerName, which the jid building in this class still uses.
                m_objNpgsqlConnection.Open();

                // A single varchar parameter.
                NpgsqlCommand Command = new NpgsqlCommand(SQLCommon.SQLSetJidDomain(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //strJidDomain
                Command.Parameters.Add(new NpgsqlParameter(SQLCommon.SQLObject_strJidDomain(), NpgsqlTypes.NpgsqlDbType.Varchar));
                Command.Parameters[SQLCommon.SQLObject_strJidDomain()].Value = strJidDomain;

                // No result is read.
                Command.ExecuteNonQuery();
                
                
            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }




            }

        }









        /// <summary>
        /// This method adds a new chat room to the PostgreSQL database
        /// </summary>
        /// <param name="objRoom"></param>
        public void addRoom(GCRoom objRoom)
        {

            // The connection is opened inside the try so finally always closes it.
            try
            {
                // Opened before the parameters are built; a failure while building them still
                // closes it in finally.
                m_objNpgsqlConnection.Open();

                // The culture name from SQLValueShortDateFormat decides how the short date and
                // time strings below are parsed back.
                CultureInfo objCultureInfo = new CultureInfo(SQLCommon.SQLValueShortDateFormat(), false);

                // The second argument false makes the culture ignore user overrides from the
                // system settings.
                DateTimeFormatInfo objDateTimeFormat = objCultureInfo.DateTimeFormat;

                // Adds a room. Every parameter name comes from SQLRooms and must match the stored
                // procedure.
                NpgsqlCommand Command = new NpgsqlCommand(SQLRooms.SQLAddRoom(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                ////strRoomName
                Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_strRoomName(), NpgsqlTypes.NpgsqlDbType.Varchar));
                Command.Parameters[SQLRooms.SQLObject_strRoomName()].Value = objRoom.strRoomName;

                //		bolRoomEnabled	bool

                Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_bolRoomEnabled(), NpgsqlTypes.NpgsqlDbType.Integer));
                // The enabled flag is sent as an integer: true becomes 1, false becomes 0.
                Command.Parameters[SQLRooms.SQLObject_bolRoomEnabled()].Value = Convert.ToInt32(objRoom.bolRoomEnabled);

                ////in_strRoomDesc
                Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_strRoomDesc(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // A null description is passed on as is.
                Command.Parameters[SQLRooms.SQLObject_strRoomDesc()].Value = objRoom.strRoomDesc;


                Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_intMaxUsers(), NpgsqlTypes.NpgsqlDbType.Integer));
                // The maximum user count is sent unchecked; zero or negative values reach the
                // procedure.
                Command.Parameters[SQLRooms.SQLObject_intMaxUsers()].Value = objRoom.intMaxUsers;

                // DateTime.MinValue means no date range. If either end is MinValue both ends are
                // sent as null, so a half-open range is never stored.
                if (objRoom.dtVAlidFrom == DateTime.MinValue || objRoom.dtVAlidTo == DateTime.MinValue)
                {

                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_dtValidFrom(), NpgsqlTypes.NpgsqlDbType.Date));
                    Command.Parameters[SQLRooms.SQLObject_dtValidFrom()].Value = DBNull.Value;

                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_dtValidTo(), NpgsqlTypes.NpgsqlDbType.Date));
                    Command.Parameters[SQLRooms.SQLObject_dtValidTo()].Value = DBNull.Value;

                }
                else
                {

                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_dtValidFrom(), NpgsqlTypes.NpgsqlDbType.Date));
                    // The date goes through ToShortDateString in the current culture and is parsed
                    // back with the fixed culture, which drops the time of day. The two formats
                    // must read the same way, or day and month can swap or parsing throws.
                    DateTime objFromDate = DateTime.Parse(objRoom.dtVAlidFrom.ToShortDateString(), objDateTimeFormat);
                    Command.Parameters[SQLRooms.SQLObject_dtValidFrom()].Value = objFromDate;

                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_dtValidTo(), NpgsqlTypes.NpgsqlDbType.Date));
                    // The valid-to date is converted the same way; the order of the two dates is
                    // not checked.
                    DateTime objToDate = DateTime.Parse(objRoom.dtVAlidTo.ToShortDateString(), objDateTimeFormat);
                    Command.Parameters[SQLRooms.SQLObject_dtValidTo()].Value = objToDate;
                }

                // As with the dates, MinValue in either time sends both times as null.
                if (objRoom.dtVAlidFromTime == DateTime.MinValue || objRoom.dtVAlidToTime == DateTime.MinValue)
                {

                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_tmValidFrom(), NpgsqlTypes.NpgsqlDbType.Time));
                    Command.Parameters[SQLRooms.SQLObject_tmValidFrom()].Value = DBNull.Value;

                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_tmValidTo(), NpgsqlTypes.NpgsqlDbType.Time));
                    Command.Parameters[SQLRooms.SQLObject_tmValidTo()].Value = DBNull.Value;

                }
                else
                {

                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_tmValidFrom(), NpgsqlTypes.NpgsqlDbType.Time));
                    // ToShortTimeString drops the seconds; for example 14:35:50 is sent as 14:35.
                    // The parsed value gets the current date; only its time of day is sent.
                    DateTime objFromTime = DateTime.Parse(objRoom.dtVAlidFromTime.ToShortTimeString(), objDateTimeFormat);
                    Command.Parameters[SQLRooms.SQLObject_tmValidFrom()].Value = objFromTime.TimeOfDay;

                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_tmValidTo(), NpgsqlTypes.NpgsqlDbType.Time));
                    // The same conversion for the end time; an end before the start is not
                    // rejected here.
                    DateTime objToTime = DateTime.Parse(objRoom.dtVAlidToTime.ToShortTimeString(), objDateTimeFormat);
                    Command.Parameters[SQLRooms.SQLObject_tmValidTo()].Value = objToTime.TimeOfDay;
                }

                
                
                
                
                //intRoomType
                Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_intRoomType(), NpgsqlTypes.NpgsqlDbType.Integer));
                // The room type is sent unchecked.
                Command.Parameters[SQLRooms.SQLObject_intRoomType()].Value = objRoom.intRoomType;


                //strRoomSalutation
                if (objRoom.strRoomSalutation == "" || objRoom.strRoomSalutation == null)
                {
                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_strRoomSalutation(), NpgsqlTypes.NpgsqlDbType.Varchar));
                    Command.Parameters[SQLRooms.SQLObject_strRoomSalutation()].Value = DBNull.Value;
                }
                else
                {
                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_strRoomSalutation(), NpgsqlTypes.NpgsqlDbType.Varchar));
                    // A non-empty salutation, including one of only spaces, is stored as given.
                    Command.Parameters[SQLRooms.SQLObject_strRoomSalutation()].Value = objRoom.strRoomSalutation;
                }

                // A duplicate room name is handled, or rejected, by the procedure; the exception
                // then propagates.
                Command.ExecuteNonQuery();
            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }




            }

        }




        /// <summary>
        /// Returns null when the room has no row and an empty string when the salutation column is
        /// null.
        /// </summary>
        public string getRoomSalutation(string strRoomName)
        {
            try
            {
                // Opened inside the try; the return from inside still passes through finally.
                m_objNpgsqlConnection.Open();


                // Set on both branches below before it is returned.
                string strReturnValue;

                NpgsqlCommand Command = new NpgsqlCommand(SQLRooms.SQLGetRoomSalutation(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //strRoomName
                Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_strRoomName(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // The room name is matched as given.
                Command.Parameters[SQLRooms.SQLObject_strRoomName()].Value = strRoomName;



                //Setup the DataSet to receive the result
                DataSet objDataSet = new DataSet();

                //Create the DataAdapter using the defined query and the connection
                //The data adapter is the component that transfer data from one component to another.
                NpgsqlDataAdapter objDataAdapter = new NpgsqlDataAdapter(Command);



                //Fill in the SQL query result into the DataSet
                objDataAdapter.Fill(objDataSet);

                // No row means an unknown room.
                if (objDataSet.Tables[0].Rows.Count == 0)
                {
                    strReturnValue = null;
                }
                else
                {
                    // Only the first cell of the first row is read.
                    strReturnValue = objDataSet.Tables[0].Rows[0][0].ToString();
                }

                return strReturnValue;


            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }




            }

        }



        /// <summary>
        /// This method changes an existing chat room in the PostgreSQL database
        /// </summary>
        /// <param name="objRoom"></param>
        public void changeRoom(GCRoom objRoom)
        {

            // Same parameter layout and conversions as addRoom, so a room read with getRoomList
            // and written back keeps its values except for lost seconds in the times.
            try
            {
                // The connection stays open only for this call.
                m_objNpgsqlConnection.Open();

                // The same fixed culture as in addRoom, so dates and times are parsed back the
                // same way.
                CultureInfo objCultureInfo = new CultureInfo(SQLCommon.SQLValueShortDateFormat(), false);

                DateTimeFormatInfo objDateTimeFormat = objCultureInfo.DateTimeFormat;

                // The room is identified by strRoomName; renaming is not possible through this
                // call.
                NpgsqlCommand Command = new NpgsqlCommand(SQLRooms.SQLchangeRoom(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                ////strRoomName
                Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_strRoomName(), NpgsqlTypes.NpgsqlDbType.Varchar));
                Command.Parameters[SQLRooms.SQLObject_strRoomName()].Value = objRoom.strRoomName;

                //		bolRoomEnabled	bool

                Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_bolRoomEnabled(), NpgsqlTypes.NpgsqlDbType.Integer));
                // true becomes 1 and false 0, as in addRoom.
                Command.Parameters[SQLRooms.SQLObject_bolRoomEnabled()].Value = Convert.ToInt32(objRoom.bolRoomEnabled);

                ////in_strRoomDesc
                Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_strRoomDesc(), NpgsqlTypes.NpgsqlDbType.Varchar));
                Command.Parameters[SQLRooms.SQLObject_strRoomDesc()].Value = objRoom.strRoomDesc;


                Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_intMaxUsers(), NpgsqlTypes.NpgsqlDbType.Integer));
                // Sent unchecked, as in addRoom.
                Command.Parameters[SQLRooms.SQLObject_intMaxUsers()].Value = objRoom.intMaxUsers;

                // MinValue on either end clears both dates to null.
                if (objRoom.dtVAlidFrom == DateTime.MinValue || objRoom.dtVAlidTo == DateTime.MinValue)
                {

                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_dtValidFrom(), NpgsqlTypes.NpgsqlDbType.Date));
                    Command.Parameters[SQLRooms.SQLObject_dtValidFrom()].Value = DBNull.Value;

                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_dtValidTo(), NpgsqlTypes.NpgsqlDbType.Date));
                    Command.Parameters[SQLRooms.SQLObject_dtValidTo()].Value = DBNull.Value;

                }
                else
                {

                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_dtValidFrom(), NpgsqlTypes.NpgsqlDbType.Date));
                    // Drops the time of day; the current culture and the fixed culture must agree
                    // on the short date format.
                    DateTime objFromDate = DateTime.Parse(objRoom.dtVAlidFrom.ToShortDateString(), objDateTimeFormat);
                    Command.Parameters[SQLRooms.SQLObject_dtValidFrom()].Value = objFromDate;

                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_dtValidTo(), NpgsqlTypes.NpgsqlDbType.Date));
                    // The order of the two dates is not checked.
                    DateTime objToDate = DateTime.Parse(objRoom.dtVAlidTo.ToShortDateString(), objDateTimeFormat);
                    Command.Parameters[SQLRooms.SQLObject_dtValidTo()].Value = objToDate;
                }

                // MinValue on either end clears both times to null.
                if (objRoom.dtVAlidFromTime == DateTime.MinValue || objRoom.dtVAlidToTime == DateTime.MinValue)
                {

                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_tmValidFrom(), NpgsqlTypes.NpgsqlDbType.Time));
                    Command.Parameters[SQLRooms.SQLObject_tmValidFrom()].Value = DBNull.Value;

                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_tmValidTo(), NpgsqlTypes.NpgsqlDbType.Time));
                    Command.Parameters[SQLRooms.SQLObject_tmValidTo()].Value = DBNull.Value;

                }
                else
                {

                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_tmValidFrom(), NpgsqlTypes.NpgsqlDbType.Time));
                    // Seconds are dropped by ToShortTimeString.
                    DateTime objFromTime = DateTime.Parse(objRoom.dtVAlidFromTime.ToShortTimeString(), objDateTimeFormat);
                    Command.Parameters[SQLRooms.SQLObject_tmValidFrom()].Value = objFromTime.TimeOfDay;

                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_tmValidTo(), NpgsqlTypes.NpgsqlDbType.Time));
                    // An end before the start is not rejected here.
                    DateTime objToTime = DateTime.Parse(objRoom.dtVAlidToTime.ToShortTimeString(), objDateTimeFormat);
                    Command.Parameters[SQLRooms.SQLObject_tmValidTo()].Value = objToTime.TimeOfDay;
                }

                
                
                //intRoomType
                Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_intRoomType(), NpgsqlTypes.NpgsqlDbType.Integer));
                // Sent unchecked.
                Command.Parameters[SQLRooms.SQLObject_intRoomType()].Value = objRoom.intRoomType;


                //strRoomSalutation
                if (objRoom.strRoomSalutation == "" || objRoom.strRoomSalutation == null)
                {
                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_strRoomSalutation(), NpgsqlTypes.NpgsqlDbType.Varchar));
                    Command.Parameters[SQLRooms.SQLObject_strRoomSalutation()].Value = DBNull.Value;
                }
                else
                {
                    Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_strRoomSalutation(), NpgsqlTypes.NpgsqlDbType.Varchar));
                    // Whitespace-only text is stored as given.
                    Command.Parameters[SQLRooms.SQLObject_strRoomSalutation()].Value = objRoom.strRoomSalutation;
                }

                // Changing a room that does not exist is left to the procedure.
                Command.ExecuteNonQuery();
            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }




            }

        }




        /// <summary>
        /// This method deletes an existing chat room from the PostgreSQL database
        /// </summary>
        /// <param name="strRoomName"></param>
        public void deleteRoom(string strRoomName)
        {

            // Deletes the room by name; what happens to its affiliations is decided by the
            // procedure.
            try
            {
                // Opened here and closed in finally.
                m_objNpgsqlConnection.Open();

                NpgsqlCommand Command = new NpgsqlCommand(SQLRooms.SQLdeleteRoom(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //strRoomName
                Command.Parameters.Add(new NpgsqlParameter(SQLRooms.SQLObject_strRoomName(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // The name is matched as given.
                Command.Parameters[SQLRooms.SQLObject_strRoomName()].Value = strRoomName;

                // No result is read.
                Command.ExecuteNonQuery();


            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }




            }

        }


        /// <summary>
        /// This method adds a new user to the PostgreSQL database
        /// </summary>
        /// <param name="strUsername"></param>
        /// <param name="strPassword"></param>
        /// <param name="strDefaultAffiliation"></param>
        public void addUser(string strUsername, string strPassword, string strDefaultAffiliation)
        {


            // The user name must be given without a domain; the server name is always appended.
            try
            {
                // Opened here and closed in finally.
                m_objNpgsqlConnection.Open();

                //addUser
                NpgsqlCommand Command = new NpgsqlCommand(SQLUsers.SQLAddUser(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //in_strJID
                Command.Parameters.Add(new NpgsqlParameter(SQLCommon.SQLObject_strJID(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // The jid is the user name, the at character and Config.ServerName joined. A user
                // name that already contains an at sign gets a second one.
                Command.Parameters[SQLCommon.SQLObject_strJID()].Value = strUsername + SQLCommon.SQLValueAtChar() + Config.ServerName;

                //in_strPassword
                Command.Parameters.Add(new NpgsqlParameter(SQLCommon.SQLObject_strPassword(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // The password is passed to the procedure exactly as given.
                Command.Parameters[SQLCommon.SQLObject_strPassword()].Value = strPassword;

                //in_intAffiliation		int2
                Command.Parameters.Add(new NpgsqlParameter(SQLCommon.SQLObject_intAffiliation(), NpgsqlTypes.NpgsqlDbType.Integer));

                // Defaults to 5, the same value as none, so any unrecognised affiliation text is
                // stored as none.
                int intTemp = 5;

                // Lowercased before comparison, so Owner and OWNER both match; the SQLCommon
                // values must therefore be lowercase to ever match. ToLower uses the current
                // culture and throws if strDefaultAffiliation is null.
                string strAffiliation = strDefaultAffiliation.ToLower();

                // The numbers 1 to 5 must match the numbers setRoomAffiliation and the procedures
                // use.
                if (strAffiliation == SQLCommon.SQLValueOwner())
                {
                    intTemp = 1;
                }
                else if (strAffiliation == SQLCommon.SQLValueAdmin())
                {
                    intTemp = 2;
                }
                else if (strAffiliation == SQLCommon.SQLValueMember())
                {
                    intTemp = 3;
                }
                else if (strAffiliation == SQLCommon.SQLValueOutcast())
                {
                    intTemp = 4;
                }
                else if (strAffiliation == SQLCommon.SQLValueNone())
                {
                    intTemp = 5;
                }
                

                // Always a value from 1 to 5.
                Command.Parameters[SQLCommon.SQLObject_intAffiliation()].Value = intTemp;

                // A duplicate user is handled, or rejected, by the procedure.
                Command.ExecuteNonQuery();



            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }



        }







        /// <summary>
        /// This method marks a user as deleted in the PostgreSQL database
        /// </summary>
        /// <param name="strUsername"></param>
        public void deleteUser(string strUsername)
        {

            // Marks the user by jid; the user name must be given without a domain.
            try
            {
                // Opened here and closed in finally.
                m_objNpgsqlConnection.Open();

                NpgsqlCommand Command = new NpgsqlCommand(SQLUsers.SQLDeleteUser(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //in_strJID
                Command.Parameters.Add(new NpgsqlParameter(SQLCommon.SQLObject_strJID(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // Built the same way as in addUser, so the jid matches what addUser stored.
                Command.Parameters[SQLCommon.SQLObject_strJID()].Value = strUsername + SQLCommon.SQLValueAtChar() + Config.ServerName;

                // No result is read.
                Command.ExecuteNonQuery();

            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }


        }
        /// <summary>
        /// This method marks a user as operator in the PostgreSQL database
        /// </summary>
        /// <param name="strUsername"></param>
        public void setOperatorStatus(string strUsername)
        {

            // Sets the operator flag to 1 through the same procedure deleteOperatorStatus uses
            // with 0.
            try
            {
                // Opened here and closed in finally.
                m_objNpgsqlConnection.Open();

                NpgsqlCommand Command = new NpgsqlCommand(SQLUsers.SQLSetOperatorStatus(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //in_strJID
                Command.Parameters.Add(new NpgsqlParameter(SQLCommon.SQLObject_strJID(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // Both parameters are added before their values are set; lookup is by name, so the
                // order does not matter.
                Command.Parameters.Add(new NpgsqlParameter(SQLCommon.SQLObject_intOperator(), NpgsqlTypes.NpgsqlDbType.Integer));
                // The same jid form as addUser.
                Command.Parameters[SQLCommon.SQLObject_strJID()].Value = strUsername + SQLCommon.SQLValueAtChar() + Config.ServerName;
                // 1 marks the user as operator.
                Command.Parameters[SQLCommon.SQLObject_intOperator()].Value = 1;


                // No result is read.
                Command.ExecuteNonQuery();

            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }


        }


        /// <summary>
        /// This method removes the operator mark from a user in the PostgreSQL database
        /// </summary>
        /// <param name="strUsername"></param>
        public void deleteOperatorStatus(string strUsername)
        {

            // Clears the operator flag by calling the same procedure as setOperatorStatus with 0.
            try
            {
                // Opened here and closed in finally.
                m_objNpgsqlConnection.Open();

                // SQLSetOperatorStatus is used on purpose; the value 0 below is what removes the
                // status.
                NpgsqlCommand Command = new NpgsqlCommand(SQLUsers.SQLSetOperatorStatus(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //in_strJID
                Command.Parameters.Add(new NpgsqlParameter(SQLCommon.SQLObject_strJID(), NpgsqlTypes.NpgsqlDbType.Varchar));
                Command.Parameters.Add(new NpgsqlParameter(SQLCommon.SQLObject_intOperator(), NpgsqlTypes.NpgsqlDbType.Integer));
                // The same jid form as addUser.
                Command.Parameters[SQLCommon.SQLObject_strJID()].Value = strUsername + SQLCommon.SQLValueAtChar() + Config.ServerName;
                // 0 removes the operator mark.
                Command.Parameters[SQLCommon.SQLObject_intOperator()].Value = 0;


                // No result is read.
                Command.ExecuteNonQuery();

            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }


        }

        /// <summary>
        /// Adds two users to each other's contact lists in one procedure call, under the given
        /// group.
        /// </summary>
        public void addContactListDouble(string strUserName1, string strUserName2, string strGroup)
        {
            // The catch only rethrows; the finally still closes the connection.
            try
            {
                // The procedure name is fetched before the connection is opened.
                string strSQLFunction = SQLContactList.SQLaddContactListDouble();

                // Opened inside the try so finally always runs.
                m_objNpgsqlConnection.Open();

                NpgsqlCommand Command = new NpgsqlCommand(strSQLFunction, m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //strUserName1
                Command.Parameters.Add(new NpgsqlParameter(SQLContactList.SQLObject_strUserName1(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // Both names must be given without a domain; each gets the at character and
                // Config.ServerName appended.
                Command.Parameters[SQLContactList.SQLObject_strUserName1()].Value = strUserName1 + SQLCommon.SQLValueAtChar() + Config.ServerName;

                //strUserName2
                Command.Parameters.Add(new NpgsqlParameter(SQLContactList.SQLObject_strUserName2(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // The same jid form as the first user.
                Command.Parameters[SQLContactList.SQLObject_strUserName2()].Value = strUserName2 + SQLCommon.SQLValueAtChar() + Config.ServerName;

                //strGroup
                Command.Parameters.Add(new NpgsqlParameter(SQLContactList.SQLObject_strGroup(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // The group name is passed as given.
                Command.Parameters[SQLContactList.SQLObject_strGroup()].Value = strGroup;


                // No result is read.
                Command.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                // Rethrowing with throw ex restarts the stack trace at this line.
                throw ex;
            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }

        }

        /// <summary>
        /// Removes the contact entries between two users in one procedure call.
        /// </summary>
        public void deleteContactListDouble(string strUserName1, string strUserName2)
        {
            // The catch only rethrows; the finally still closes the connection.
            try
            {
                // The procedure name is fetched before the connection is opened.
                string strSQLFunction = SQLContactList.SQLdeleteContactListDouble();

                // Opened inside the try so finally always runs.
                m_objNpgsqlConnection.Open();

                NpgsqlCommand Command = new NpgsqlCommand(strSQLFunction, m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //strUserName1
                Command.Parameters.Add(new NpgsqlParameter(SQLContactList.SQLObject_strUserName1(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // Both names get the at character and Config.ServerName appended, as in
                // addContactListDouble.
                Command.Parameters[SQLContactList.SQLObject_strUserName1()].Value = strUserName1 + SQLCommon.SQLValueAtChar() + Config.ServerName;

                //strUserName2
                Command.Parameters.Add(new NpgsqlParameter(SQLContactList.SQLObject_strUserName2(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // The same jid form as the first user.
                Command.Parameters[SQLContactList.SQLObject_strUserName2()].Value = strUserName2 + SQLCommon.SQLValueAtChar() + Config.ServerName;


                // No result is read.
                Command.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                // Rethrowing with throw ex restarts the stack trace at this line.
                throw ex;
            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }

        }

        /// <summary>
        /// Stores an avatar reference and its mime type number for a user given without a domain.
        /// </summary>
        public void setAvatar(string strUsername, string strAvatarUrl, int intMimeType)
        {

            try
            {
                // Opened here and closed in finally.
                m_objNpgsqlConnection.Open();

                NpgsqlCommand Command = new NpgsqlCommand(SQLAvatar.SQLsetAvatar(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //in_strJID
                Command.Parameters.Add(new NpgsqlParameter(SQLCommon.SQLObject_strJID(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // The same jid form as addUser.
                Command.Parameters[SQLCommon.SQLObject_strJID()].Value = strUsername + SQLCommon.SQLValueAtChar() + Config.ServerName;

                Command.Parameters.Add(new NpgsqlParameter(SQLAvatar.SQLObject_strAvatar(), NpgsqlTypes.NpgsqlDbType.Varchar));
                // The avatar reference is passed as given.
                Command.Parameters[SQLAvatar.SQLObject_strAvatar()].Value = strAvatarUrl;


                Command.Parameters.Add(new NpgsqlParameter(SQLAvatar.SQLObject_intMimeType(), NpgsqlTypes.NpgsqlDbType.Integer));
                // The mime type number is passed unchecked.
                Command.Parameters[SQLAvatar.SQLObject_intMimeType()].Value = intMimeType;


                // No result is read.
                Command.ExecuteNonQuery();

            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }

        }

        /// <summary>
        /// Returns the stored messages of a room as a list of rows, each row a list of strings in
        /// the procedure's column order.
        /// </summary>
        public ArrayList getMessageHistory(string strRoomName)
        {

            // Stays an empty list if the procedure returns no rows.
            ArrayList objReturnValue = new ArrayList();


            try
            {
                // Opened here and closed in finally.
                m_objNpgsqlConnection.Open();

                // The parameter names in_strRoom and in_intHistory are literals and must match the
                // procedure.
                NpgsqlCommand Command = new NpgsqlCommand(SQLConfigs.SQLGetMessageHistory(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                Command.Parameters.Add(new NpgsqlParameter("in_strRoom", NpgsqlTypes.NpgsqlDbType.Varchar));
                // The room name is sent as given.
                Command.Parameters["in_strRoom"].Value = strRoomName;

                Command.Parameters.Add(new NpgsqlParameter("in_intHistory", NpgsqlTypes.NpgsqlDbType.Integer));
                // The history setting from Config is sent as an integer.
                Command.Parameters["in_intHistory"].Value = Config.MessageHistory;

                // Each cell becomes a string; DBNull becomes an empty string.
                objReturnValue = execSqlSelectToArrayListRowsColumns(Command);




            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }

            //Return the return value
            return objReturnValue;

        }

        /// <summary>
        /// Stores one message; the jids are passed as given with no server name appended.
        /// </summary>
        public void setMessageHistory(string strJidFrom, string strJidTo, string strMessage, string strJID)
        {

            try
            {
                // Opened here and closed in finally.
                m_objNpgsqlConnection.Open();

                // The four literal parameter names must match the procedure.
                NpgsqlCommand Command = new NpgsqlCommand(SQLConfigs.SQLsetMessageHistory(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //in_strJidFrom
                Command.Parameters.Add(new NpgsqlParameter("in_strJidFrom", NpgsqlTypes.NpgsqlDbType.Varchar));
                // The sender jid.
                Command.Parameters["in_strJidFrom"].Value = strJidFrom;

                //in_strJidTo
                Command.Parameters.Add(new NpgsqlParameter("in_strJidTo", NpgsqlTypes.NpgsqlDbType.Varchar));
                // The receiver jid.
                Command.Parameters["in_strJidTo"].Value = strJidTo;

                //in_strMessage
                Command.Parameters.Add(new NpgsqlParameter("in_strMessage", NpgsqlTypes.NpgsqlDbType.Varchar));
                // The message text.
                Command.Parameters["in_strMessage"].Value = strMessage;

                //in_strJID
                Command.Parameters.Add(new NpgsqlParameter("in_strJID", NpgsqlTypes.NpgsqlDbType.Varchar));
                // The fourth jid value, sent unchanged.
                Command.Parameters["in_strJID"].Value = strJID;

                // No result is read.
                Command.ExecuteNonQuery();




            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }

        }

        /// <summary>
        /// Stores one message together with an IP address string; nothing is checked or reformatted
        /// here.
        /// </summary>
        public void setSUCMessageHistory(string strJidFrom, string strJidTo, string strMessage, string strIP)
        {

            try
            {
                // Opened here and closed in finally.
                m_objNpgsqlConnection.Open();

                // The four literal parameter names must match the procedure.
                NpgsqlCommand Command = new NpgsqlCommand(SQLConfigs.SQLsetSUCMessageHistory(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                //in_strJidFrom
                Command.Parameters.Add(new NpgsqlParameter("in_strJidFrom", NpgsqlTypes.NpgsqlDbType.Varchar));
                // The sender jid.
                Command.Parameters["in_strJidFrom"].Value = strJidFrom;

                //in_strJidTo
                Command.Parameters.Add(new NpgsqlParameter("in_strJidTo", NpgsqlTypes.NpgsqlDbType.Varchar));
                // The receiver jid.
                Command.Parameters["in_strJidTo"].Value = strJidTo;

                //in_strMessage
                Command.Parameters.Add(new NpgsqlParameter("in_strMessage", NpgsqlTypes.NpgsqlDbType.Varchar));
                // The message text.
                Command.Parameters["in_strMessage"].Value = strMessage;

                //in_strIP
                Command.Parameters.Add(new NpgsqlParameter("in_strIP", NpgsqlTypes.NpgsqlDbType.Varchar));
                // The IP address is sent as a plain string.
                Command.Parameters["in_strIP"].Value = strIP;

                // No result is read.
                Command.ExecuteNonQuery();




            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }

        }

        /// <summary>
        /// Returns a page of the chat log together with a count. DateTime.MinValue in a date or
        /// time argument and a null or blank string both mean the matching filter is not used.
        /// </summary>
        public DataSet getChatLog(int intNumberOfRecords, int intPosition, DateTime FromDate, DateTime ToDate, DateTime FromTime, DateTime ToTime,
            string strJidOrNick, bool bolJid, string strRoomName, string strBodyContent)
        {

            //create the return value
            DataSet objReturnValueData = new DataSet();
            // The result DataSet holds the count procedure's table first and a copy of the log
            // rows second, under the name from SQLChatLog.SQLValueTableName.
            DataSet objReturnValue = new DataSet();

            //Open a connection to the database
            //If any exceptions occur while trying to open a connection, the exception will be
            //handled by the calling class.
            try
            {
                // Both commands below run one after the other on this single open connection.
                m_objNpgsqlConnection.Open();

                // Each filter is first turned into a string, or null when it is not used.
                string strFromDate;
                string strToDate;
                string strFromTime;
                string strToTime;
                string strForJidOrNick;
                // Stays 0 when no jid or nick filter is given, whatever bolJid says.
                int intBolJid = 0;
                string strroomname;
                string strbodycontent;



                // MinValue means no lower date bound.
                if (FromDate == DateTime.MinValue)
                {
                    strFromDate = null;
                }
                else
                {
                    // Goes through the current culture's short date text, which drops the time of
                    // day.
                    strFromDate = FromDate.ToShortDateString();
                }

                // MinValue means no upper date bound.
                if (ToDate == DateTime.MinValue)
                {
                    strToDate = null;
                }
                else
                {
                    strToDate = ToDate.ToShortDateString();
                }

                // MinValue means no lower time bound.
                if (FromTime == DateTime.MinValue)
                {
                    strFromTime = null;

                }
                else
                {
                    // ToShortTimeString drops the seconds.
                    strFromTime = FromTime.ToShortTimeString();
                }

                // MinValue means no upper time bound.
                if (ToTime == DateTime.MinValue)
                {

                    strToTime = null;
                }
                else
                {
                    strToTime = ToTime.ToShortTimeString();
                }

                // A null, empty or whitespace-only filter is treated as absent.
                if (strJidOrNick == null || strJidOrNick.Trim() == "")
                {

                    strForJidOrNick = null;
                }
                else
                {
                    // A non-blank filter is kept with its surrounding spaces.
                    strForJidOrNick = strJidOrNick;
                    // The flag is only sent as 1 or 0 when a filter text is present.
                    intBolJid = Convert.ToInt32(bolJid);
                }


                // A blank room name means all rooms.
                if (strRoomName == null || strRoomName.Trim() == "")
                {

                    strroomname = null;

                }
                else
                {
                    strroomname = strRoomName;

                }

                // A blank body filter means any message text.
                if (strBodyContent == null || strBodyContent.Trim() == "")
                {


                    strbodycontent = null;

                }
                else
                {

                    strbodycontent = strBodyContent;

                }

                // Page size and position are sent first; the remaining filters use literal names
                // that must match the procedure.
                NpgsqlCommand Command = new NpgsqlCommand(SQLChatLog.SQLgetChatLog(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                Command.Parameters.Add(new NpgsqlParameter(SQLChatLog.SQLObject_inNumber(), NpgsqlTypes.NpgsqlDbType.Integer));
                // Page size.
                Command.Parameters[SQLChatLog.SQLObject_inNumber()].Value = intNumberOfRecords;

                Command.Parameters.Add(new NpgsqlParameter(SQLChatLog.SQLObject_inPosition(), NpgsqlTypes.NpgsqlDbType.Integer));
                // Start position.
                Command.Parameters[SQLChatLog.SQLObject_inPosition()].Value = intPosition;

                // The fixed culture from SQLValueShortDateFormat parses the strings built above;
                // it must read the current culture's short date and time format the same way.
                CultureInfo objCultureInfo = new CultureInfo(SQLCommon.SQLValueShortDateFormat(), false);

                // Built once and used for every parse below.
                DateTimeFormatInfo objDateTimeFormat = objCultureInfo.DateTimeFormat;

                Command.Parameters.Add(new NpgsqlParameter("fromdate", NpgsqlTypes.NpgsqlDbType.Date));
                if (strFromDate != null)
                {
                    // Parsing back gives a date with the time of day removed.
                    DateTime objFromDate = DateTime.Parse(strFromDate, objDateTimeFormat);
                    Command.Parameters["fromdate"].Value = objFromDate;
                }
                else
                {
                    // An unused bound is sent with a null value.
                    Command.Parameters["fromdate"].Value = DBNull.Value;
                }

                Command.Parameters.Add(new NpgsqlParameter("todate", NpgsqlTypes.NpgsqlDbType.Date));
                if (strToDate != null)
                {
                    // Parsed the same way as the lower bound.
                    DateTime objToDate = DateTime.Parse(strToDate, objDateTimeFormat);
                    Command.Parameters["todate"].Value = objToDate;
                }
                else
                {
                    // An unused bound is sent with a null value.
                    Command.Parameters["todate"].Value = DBNull.Value;
                }

                Command.Parameters.Add(new NpgsqlParameter("fromtime", NpgsqlTypes.NpgsqlDbType.Time));
                if (strFromTime != null)
                {
                    // The parsed time gets the current date; only its time of day is sent.
                    DateTime objFromTime = DateTime.Parse(strFromTime, objDateTimeFormat);
                    Command.Parameters["fromtime"].Value = objFromTime.TimeOfDay;
                }
                else
                {
                    // An unused bound is sent with a null value.
                    Command.Parameters["fromtime"].Value = DBNull.Value;
                }

                Command.Parameters.Add(new NpgsqlParameter("totime", NpgsqlTypes.NpgsqlDbType.Time));
                if (strToTime != null)
                {
                    // Parsed the same way as the lower time.
                    DateTime objToTime = DateTime.Parse(strToTime, objDateTimeFormat);
                    Command.Parameters["totime"].Value = objToTime.TimeOfDay;
                }
                else
                {
                    // An unused bound is sent with a null value.
                    Command.Parameters["totime"].Value = DBNull.Value;
                }

                Command.Parameters.Add(new NpgsqlParameter("strjidornick", NpgsqlTypes.NpgsqlDbType.Varchar));
                // Null when no jid or nick filter is used.
                Command.Parameters["strjidornick"].Value = (object)strForJidOrNick ?? DBNull.Value;

                Command.Parameters.Add(new NpgsqlParameter("inbooljid", NpgsqlTypes.NpgsqlDbType.Integer));
                // 1 or 0 only when a filter text is present, otherwise 0.
                Command.Parameters["inbooljid"].Value = intBolJid;

                Command.Parameters.Add(new NpgsqlParameter("strroomname", NpgsqlTypes.NpgsqlDbType.Varchar));
                // Null when all rooms are wanted.
                Command.Parameters["strroomname"].Value = (object)strroomname ?? DBNull.Value;

                Command.Parameters.Add(new NpgsqlParameter("strbodycontent", NpgsqlTypes.NpgsqlDbType.Varchar));
                // Null when any message text is wanted.
                Command.Parameters["strbodycontent"].Value = (object)strbodycontent ?? DBNull.Value;

                // The rows for the requested page.
                objReturnValueData = execSqlSelect(Command);

                // a new dataset must be created to insert the count property
                // The table is copied because a DataTable can belong to only one DataSet; adding
                // the original to the second set would throw.
                DataTable objTable = objReturnValueData.Tables[0].Copy();
                // Callers find the log rows under this name.
                objTable.TableName = SQLChatLog.SQLValueTableName();


                // The count command gets exactly the same parameters so the count refers to the
                // same filters as the rows.
                NpgsqlCommand Command_new = new NpgsqlCommand(SQLChatLog.SQLgetChatLogCount(),
                     m_objNpgsqlConnection);
                Command_new.CommandType = CommandType.StoredProcedure;

                Command_new.Parameters.Add(new NpgsqlParameter(SQLChatLog.SQLObject_inNumber(), NpgsqlTypes.NpgsqlDbType.Integer));
                // Page size, as for the rows query.
                Command_new.Parameters[SQLChatLog.SQLObject_inNumber()].Value = intNumberOfRecords;

                Command_new.Parameters.Add(new NpgsqlParameter(SQLChatLog.SQLObject_inPosition(), NpgsqlTypes.NpgsqlDbType.Integer));
                // Start position, as for the rows query.
                Command_new.Parameters[SQLChatLog.SQLObject_inPosition()].Value = intPosition;

                Command_new.Parameters.Add(new NpgsqlParameter("fromdate", NpgsqlTypes.NpgsqlDbType.Date));
                // The same date conversion as for the rows query.
                if (strFromDate != null)
                {
                    DateTime objFromDate = DateTime.Parse(strFromDate, objDateTimeFormat);
                    Command_new.Parameters["fromdate"].Value = objFromDate;
                }
                else
                {
                    // An unused bound is sent with a null value.
                    Command_new.Parameters["fromdate"].Value = DBNull.Value;
                }

                Command_new.Parameters.Add(new NpgsqlParameter("todate", NpgsqlTypes.NpgsqlDbType.Date));
                // The same conversion as the lower bound.
                if (strToDate != null)
                {
                    DateTime objToDate = DateTime.Parse(strToDate, objDateTimeFormat);
                    Command_new.Parameters["todate"].Value = objToDate;
                }
                else
                {
                    // An unused bound is sent with a null value.
                    Command_new.Parameters["todate"].Value = DBNull.Value;
                }

                Command_new.Parameters.Add(new NpgsqlParameter("fromtime", NpgsqlTypes.NpgsqlDbType.Time));
                // The same time conversion as for the rows query.
                if (strFromTime != null)
                {
                    DateTime objFromTime = DateTime.Parse(strFromTime, objDateTimeFormat);
                    Command_new.Parameters["fromtime"].Value = objFromTime.TimeOfDay;
                }
                else
                {
                    // An unused bound is sent with a null value.
                    Command_new.Parameters["fromtime"].Value = DBNull.Value;
                }

                Command_new.Parameters.Add(new NpgsqlParameter("totime", NpgsqlTypes.NpgsqlDbType.Time));
                // The same conversion as the lower time.
                if (strToTime != null)
                {
                    DateTime objToTime = DateTime.Parse(strToTime, objDateTimeFormat);
                    Command_new.Parameters["totime"].Value = objToTime.TimeOfDay;
                }
                else
                {
                    // An unused bound is sent with a null value.
                    Command_new.Parameters["totime"].Value = DBNull.Value;
                }

                Command_new.Parameters.Add(new NpgsqlParameter("strjidornick", NpgsqlTypes.NpgsqlDbType.Varchar));
                // The same jid or nick filter as for the rows query.
                Command_new.Parameters["strjidornick"].Value = (object)strForJidOrNick ?? DBNull.Value;

                Command_new.Parameters.Add(new NpgsqlParameter("inbooljid", NpgsqlTypes.NpgsqlDbType.Integer));
                // The same flag as for the rows query.
                Command_new.Parameters["inbooljid"].Value = intBolJid;

                Command_new.Parameters.Add(new NpgsqlParameter("strroomname", NpgsqlTypes.NpgsqlDbType.Varchar));
                // The same room filter.
                Command_new.Parameters["strroomname"].Value = (object)strroomname ?? DBNull.Value;

                Command_new.Parameters.Add(new NpgsqlParameter("strbodycontent", NpgsqlTypes.NpgsqlDbType.Varchar));
                // The same body filter.
                Command_new.Parameters["strbodycontent"].Value = (object)strbodycontent ?? DBNull.Value;

                // This replaces the empty DataSet created at the top, so the count table becomes
                // Tables[0].
                objReturnValue = execSqlSelect(Command_new);

                // The log rows are added after the count, so they sit at Tables[1].
                objReturnValue.Tables.Add(objTable);


            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }


            }
            //Return the return value
            return objReturnValue;
        }



        /// <summary>
        /// Returns every chat log row that matches the filters, without paging and without a count
        /// table. The filters follow the same rules as in getChatLog.
        /// </summary>
        public DataSet getChatLogAll(
            DateTime FromDate, DateTime ToDate, DateTime FromTime, DateTime ToTime,
            string strJidOrNick, bool bolJid, string strRoomName, string strBodyContent)
        {

            //create the return value
            // Replaced by the query result; the log rows are in Tables[0].
            DataSet objReturnValue = new DataSet();

            // The culture is built before the connection is opened, so a bad culture name fails
            // without opening the connection.
            CultureInfo objCultureInfo = new CultureInfo(SQLCommon.SQLValueShortDateFormat(), false);

            // The same fixed culture as in getChatLog, used for every parse below.
            DateTimeFormatInfo objDateTimeFormat = objCultureInfo.DateTimeFormat;

            //Open a connection to the database
            //If any exceptions occur while trying to open a connection, the exception will be
            //handled by the calling class.
            try
            {
                // Opened inside the try so finally always closes it.
                m_objNpgsqlConnection.Open();

                // Each filter is first turned into a string, or null when it is not used.
                string strFromDate;
                string strToDate;
                string strFromTime;
                string strToTime;
                string strForJidOrNick;
                // Stays 0 unless a jid or nick filter is given.
                int intBolJid = 0;
                string strroomname;
                string strbodycontent;



                // MinValue means no lower date bound.
                if (FromDate == DateTime.MinValue)
                {
                    strFromDate = null;
                }
                else
                {
                    // The time of day is dropped here.
                    strFromDate = FromDate.ToShortDateString();
                }

                // MinValue means no upper date bound.
                if (ToDate == DateTime.MinValue)
                {
                    strToDate = null;
                }
                else
                {
                    strToDate = ToDate.ToShortDateString();
                }

                // MinValue means no lower time bound.
                if (FromTime == DateTime.MinValue)
                {
                    strFromTime = null;

                }
                else
                {
                    // ToShortTimeString drops the seconds.
                    strFromTime = FromTime.ToShortTimeString();
                }

                // MinValue means no upper time bound.
                if (ToTime == DateTime.MinValue)
                {

                    strToTime = null;
                }
                else
                {
                    strToTime = ToTime.ToShortTimeString();
                }

                // A null, empty or whitespace-only filter is treated as absent.
                if (strJidOrNick == null || strJidOrNick.Trim() == "")
                {

                    strForJidOrNick = null;
                }
                else
                {
                    // A non-blank filter is kept with its surrounding spaces.
                    strForJidOrNick = strJidOrNick;
                    // The flag only matters when a filter text is present.
                    intBolJid = Convert.ToInt32(bolJid);
                }


                // A blank room name means all rooms.
                if (strRoomName == null || strRoomName.Trim() == "")
                {

                    strroomname = null;

                }
                else
                {
                    strroomname = strRoomName;

                }

                // A blank body filter means any message text.
                if (strBodyContent == null || strBodyContent.Trim() == "")
                {


                    strbodycontent = null;

                }
                else
                {

                    strbodycontent = strBodyContent;

                }

                // No page size or position here; the rest of the parameter names match
                // getChatLog's.
                NpgsqlCommand Command = new NpgsqlCommand(SQLChatLog.SQLgetChatLogAll(), m_objNpgsqlConnection);
                Command.CommandType = CommandType.StoredProcedure;

                Command.Parameters.Add(new NpgsqlParameter("fromdate", NpgsqlTypes.NpgsqlDbType.Date));
                if (strFromDate != null)
                {
                    // Parsed back with the fixed culture, which drops the time of day.
                    DateTime objFromDate = DateTime.Parse(strFromDate, objDateTimeFormat);
                    Command.Parameters["fromdate"].Value = objFromDate;
                }
                else
                {
                    // An unused bound is sent with a null value.
                    Command.Parameters["fromdate"].Value = DBNull.Value;
                }

                Command.Parameters.Add(new NpgsqlParameter("todate", NpgsqlTypes.NpgsqlDbType.Date));
                if (strToDate != null)
                {
                    // Parsed the same way as the lower bound.
                    DateTime objToDate = DateTime.Parse(strToDate, objDateTimeFormat);
                    Command.Parameters["todate"].Value = objToDate;
                }
                else
                {
                    // An unused bound is sent with a null value.
                    Command.Parameters["todate"].Value = DBNull.Value;
                }

                Command.Parameters.Add(new NpgsqlParameter("fromtime", NpgsqlTypes.NpgsqlDbType.Time));
                if (strFromTime != null)
                {
                    // The parsed time gets the current date; only its time of day is sent.
                    DateTime objFromTime = DateTime.Parse(strFromTime, objDateTimeFormat);
                    Command.Parameters["fromtime"].Value = objFromTime.TimeOfDay;
                }
                else
                {
                    // An unused bound is sent with a null value.
                    Command.Parameters["fromtime"].Value = DBNull.Value;
                }

                Command.Parameters.Add(new NpgsqlParameter("totime", NpgsqlTypes.NpgsqlDbType.Time));
                if (strToTime != null)
                {
                    // Parsed the same way as the lower time.
                    DateTime objToTime = DateTime.Parse(strToTime, objDateTimeFormat);
                    Command.Parameters["totime"].Value = objToTime.TimeOfDay;
                }
                else
                {
                    // An unused bound is sent with a null value.
                    Command.Parameters["totime"].Value = DBNull.Value;
                }

                Command.Parameters.Add(new NpgsqlParameter("strjidornick", NpgsqlTypes.NpgsqlDbType.Varchar));
                // Null when no jid or nick filter is used.
                Command.Parameters["strjidornick"].Value = (object)strForJidOrNick ?? DBNull.Value;

                Command.Parameters.Add(new NpgsqlParameter("inbooljid", NpgsqlTypes.NpgsqlDbType.Integer));
                // 1 or 0 only when a filter text is present, otherwise 0.
                Command.Parameters["inbooljid"].Value = intBolJid;

                Command.Parameters.Add(new NpgsqlParameter("strroomname", NpgsqlTypes.NpgsqlDbType.Varchar));
                // Null when all rooms are wanted.
                Command.Parameters["strroomname"].Value = (object)strroomname ?? DBNull.Value;

                Command.Parameters.Add(new NpgsqlParameter("strbodycontent", NpgsqlTypes.NpgsqlDbType.Varchar));
                // Null when any message text is wanted.
                Command.Parameters["strbodycontent"].Value = (object)strbodycontent ?? DBNull.Value;

                // Every matching row is loaded into memory at once.
                objReturnValue = execSqlSelect(Command);


            }
            finally
            {

                //Check the state of the connection
                if (m_objNpgsqlConnection.State == System.Data.ConnectionState.Open)
                {
                    //Close the connection
                    m_objNpgsqlConnection.Close();
                }





            }
            //Return the return value
            return objReturnValue;
        }


        #endregion
    }
}
