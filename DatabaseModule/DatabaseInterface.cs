using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace DatabaseModule
{
    /// <summary>
    /// Class that contains methods that use SQL connection with
    /// a local SQLite database file.
    /// </summary>
    public class DatabaseInterface

    {
        /// <summary>
        /// The single command is shared by all methods; _lock serializes every use of it and of the
        /// connection.
        /// </summary>
        private readonly object _lock = new object();
        private readonly SQLiteConnection _sqLiteConnection;
        private readonly SQLiteCommand _sqLiteCommand;


        /// <summary>
        /// Connects to the database file "strDbName".db in the application directory
        /// </summary>
        public DatabaseInterface(string strDbName, string password)
        {
            // Any non-null password is appended to the connection string as given. Null leaves the
            // password clause out.
            if (password != null)
            {
                _sqLiteConnection = new SQLiteConnection("Data Source =" + System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, strDbName + ".db") + ";password=" + password);
            }


            else
            {
                _sqLiteConnection =
                    new SQLiteConnection
                        ("Data Source =" + System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, strDbName + ".db"));
            }
            
                _sqLiteCommand = new SQLiteCommand(_sqLiteConnection);
                // Opening in the constructor means a failure to open throws here rather than in a
                // later call.
                _sqLiteConnection.Open();


            
            
        }



        /// <summary>
        /// Closes the database connection.
        /// </summary>
        public void DataBaseInterfaceClose()
        {
            // Exceptions on close are swallowed. Afterwards Execute catches the failure and
            // returns false, so later calls report failure instead of throwing.
            try
            {
                lock (_lock)
                {
                    _sqLiteConnection.Close();
                }
              
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Add a data based on the given data(row) 
        /// present in the dictionary to the table 
        /// "table_name"
        /// </summary>
        /// <param name="strTableName">table name</param>
        /// <param name="mapData">dictionary containing data</param>
        /// <returns>flag wheres data is added or not</returns>

        public bool AddData(string strTableName, Dictionary<string, string> mapData)
        {
            if (mapData == null || mapData.Keys.Count == 0)
            {
                return false;
            }
            var strFields = "(";
            var strValues = "VALUES(";

            int i = 0;
            // The keys and mapData.Values enumerate in the same order, so each @pN lines up with
            // its field. Fields a and b give INSERT INTO t(a,b)VALUES(@p0,@p1).
            foreach (string strKey in mapData.Keys)
            {
                if (i == mapData.Keys.Count - 1)
                {
                    strFields = strFields + strKey + ")";
                    strValues = strValues + "@p" + i + ")";

                }
                else
                {
                    strFields = strFields + strKey + ",";
                    strValues = strValues + "@p" + i + ",";

                }
                i++;
            }
            return (Execute("INSERT INTO " + strTableName + strFields + strValues, mapData.Values));
        }
        

        /// <summary>
        /// Deletes all data from table
        /// </summary>
        /// <param name="strTableName">table name</param>
        /// <returns>flag wheres data is deleted or not</returns>
        public bool Clear(string strTableName)
        {
            return (Execute("DELETE FROM " + strTableName));
        }

        /// <summary>
        /// Remove the data based on the given condition "condition"
        /// from table "table_name".
        /// </summary>
        /// <param name="strTableName">table name</param>
        /// <param name="strCondition">Condition</param>
        /// <returns>flag wheres data is removed or not</returns>
        public bool RemoveData(string strTableName, string strCondition)
        {
            // A null condition becomes a bare WHERE, which fails and returns false. Deleting every
            // row takes Clear.
            return (Execute("DELETE FROM " + strTableName + " WHERE " + strCondition));
        }

        /// <summary>
        /// Updates the data based on the given data based on 
        /// the given condition "condition" from the table "table_name"
        /// on the "field_name" on the key of dictionary.
        /// </summary>
        /// <param name="strTableName">table name</param>
        /// <param name="mapData">Dictionary containing the data</param>
        /// <param name="strCondition">Condition</param>
        /// <returns>flag wheres data is updated or not</returns>
        public bool UpdateData(string strTableName, Dictionary<string, string> mapData, string strCondition)
        {
            if (mapData == null || mapData.Keys.Count == 0)
            {
                return false;
            }
            var strParameters = "";
            int i = 0;
            foreach (string strKey in mapData.Keys)
            {
                if (i == mapData.Keys.Count - 1)
                {
                    // The last pair ends in a space instead of a comma. Fields a and b give "a =
                    // @p0,b = @p1 " before the WHERE clause.
                    strParameters = strParameters + strKey + " = @p" + i + " ";
                }
                else
                {
                    strParameters = strParameters + strKey + " = @p" + i + ",";
                }
                i++;
            }
            return (Execute("UPDATE " + strTableName + " SET " +strParameters +" WHERE " + strCondition, mapData.Values));
        }

        /// <summary>
        /// Finds data from the table "table_name" based on the
        /// given list of fields in "list_fields" and the given 
        /// condition "condition". (When the condition is set to 
        /// null the query fetches out all the data.
        /// </summary>
        /// <param name="strTableName">table name</param>
        /// <param name="listFields">field names</param>
        /// <param name="strCondition">Condition</param>
        /// <returns>list of dictionaries containing the data</returns>
        public  List<Dictionary<string, string>> FindData(string strTableName, List<string> listFields, string strCondition)
        {
            if (listFields == null || listFields.Count == 0)
            {
                return null;
            }
            var listData = new List<Dictionary<string, string>>();
            var strParameters = "";
            int i = 0;
            foreach (string strKeys in listFields)
            {
                if (i == listFields.Count - 1)
                {
                    strParameters = strParameters + strKeys + " ";
                }
                else
                {
                    strParameters = strParameters + strKeys + ",";
                }
                i++;
            }
            // Monitor locks are reentrant, so Execute takes the same lock again on this thread.
            // Holding the lock through the reader keeps another call from replacing the command
            // text between the check and the read.
            lock (_lock)
            {
                if (strCondition == null)
                {
                    if(!Execute("SELECT " + strParameters  +"FROM "+ strTableName))
                    {
                        return null;
                    }
                }
                else
                {
                    if (!Execute("SELECT " + strParameters  + "FROM " + strTableName + " WHERE " + strCondition))
                    {
                        return null;

                    }
                }
                // This runs the SELECT a second time. The run inside Execute only showed that the
                // statement succeeds.
                var sqLiteDataReader = _sqLiteCommand.ExecuteReader();

                while (sqLiteDataReader.Read())
                {

                    i = 0;
                    var mapData = new Dictionary<string,string>();
                    foreach (var strKeys in listFields)
                    {
                        // Values are taken by column position in listFields order, and a NULL
                        // becomes an empty string. A field listed twice throws on the second Add.
                        mapData.Add(strKeys,(sqLiteDataReader[i++]).ToString());
                    }
                    listData.Add(mapData);

                }

                sqLiteDataReader.Close();
            }
                

            // No matching rows give an empty list. Null means no fields were given or the query
            // failed.
            return listData;
        }

        /// <summary>
        /// Runs the command with the values bound as parameters @p0, @p1, ...; a value given as a
        /// quoted SQL string ('a''b') is bound as its text (a'b).
        /// </summary>
        private bool Execute(string strCmd, IEnumerable<string> values = null)
        {
            try
            {
                // Any exception inside, including a failed ExecuteNonQuery, becomes false and its
                // details are lost.
                lock (_lock)
                {
                    _sqLiteCommand.CommandText = strCmd;
                    _sqLiteCommand.Parameters.Clear();
                    int i = 0;
                    foreach (string value in values ?? new string[0])
                    {
                        _sqLiteCommand.Parameters.AddWithValue("@p" + i++, value != null && value.Length > 1 && value[0] == '\'' && value[value.Length - 1] == '\''
                            ? value.Substring(1, value.Length - 2).Replace("''", "'") : value);
                    }
                    _sqLiteCommand.ExecuteNonQuery();
                }
               
                return true;
            }
            catch (Exception)
            {
                return false;

            }


        }


    }
}
