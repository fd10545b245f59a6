/*
 * Wraps one SQLite database file with insert, update, delete and select helpers that build SQL
 * text from table names, field lists and caller-written WHERE conditions. Every statement runs
 * through Execute on a single shared command object, which binds map values as @p0, @p1…
 * parameters. A shared lock serializes use of that command and connection. FindData holds the lock
 * across both setting the command text and reading its rows.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace DataBaseManage
{
    public class DataBaseInterface
    {
        private readonly SQLiteConnection _sqLiteConnection;
        private readonly SQLiteCommand _sqLiteCommand;
        private readonly object _lock = new object();

        /// <summary>
        /// The file is strDbName plus ".db" in the application's base directory. The connection is
        /// opened here, so every other method assumes it is already open.
        /// </summary>
        public DataBaseInterface(string strDbName)
        {
            _sqLiteConnection = new SQLiteConnection("Data Source =" + System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strDbName +
                                                     ".db"));
            _sqLiteCommand = new SQLiteCommand(_sqLiteConnection);
            _sqLiteConnection.Open();
        }


        public void DataBaseInterfaceClose()
        {
            try
            {
                // Taking the lock means the connection is not closed while another thread is
                // running a command or reading rows. Any failure while closing is swallowed.
                lock (_lock)
                {
                    _sqLiteConnection.Close();
                }
            }
            catch (Exception)
            {
                //ignored
            }
        }


        public bool AddData(string strTableName, Dictionary<string, string> mapData)
        {
            if (mapData == null || mapData.Keys.Count == 0)
                return false;
            var strSelFields = "(";
            var values = "VALUES(";
            var nCount = 0;
            foreach (var strField in mapData.Keys)
            {
                if (nCount == mapData.Keys.Count - 1)
                {
                    strSelFields += strField + ")";
                    values += "@p" + nCount + ")";
                }
                else
                {
                    strSelFields += strField + ",";
                    values += "@p" + nCount + ",";
                }

                nCount++;
            }

            // A Dictionary enumerates Values in the same order as Keys, so @pN binds to the Nth
            // field.
            return Execute("INSERT INTO " + strTableName + strSelFields + values, mapData.Values);
        }


        public bool Clear(string strTableName)
        {
            return Execute("DELETE FROM " + strTableName);
        }


        public bool RemoveData(string strTableName, string strCondition)
        {
            return Execute("DELETE FROM " + strTableName + " WHERE " + strCondition);
        }


        public bool UpdateData(string strTableName, Dictionary<string, string> mapData, string strCondition)
        {
            if (mapData == null || mapData.Keys.Count == 0)
                return false;
            var strParameters = "";
            var nCount = 0;
            foreach (var strField in mapData.Keys)
            {
                if (nCount == mapData.Keys.Count - 1)
                    strParameters = strParameters + strField + " = @p" + nCount + " ";
                else
                    strParameters = strParameters + strField + " = @p" + nCount + ",";
                nCount++;
            }

            return Execute("UPDATE " + strTableName + " SET " + strParameters + " WHERE " + strCondition, mapData.Values);
        }


        /// <summary>
        /// Returns null for an empty field list or a failed query. Otherwise it returns one
        /// dictionary per row, keyed by field name, possibly an empty list.
        /// </summary>
        public List<Dictionary<string, string>> FindData(string strTableName, List<string> listFields,
            string strCondition)
        {
            if (listFields == null || listFields.Count == 0)
                return null;
            var listData = new List<Dictionary<string, string>>();
            var strParameters = "";
            var nCount = 0;
            foreach (var strField in listFields)
            {
                strParameters = nCount == listFields.Count - 1 ? strParameters + strField + " " : strParameters + strField + ",";
                nCount++;
            }

            // The lock is re-entrant, so Execute can take it again inside. Holding it here keeps
            // another caller from replacing CommandText before ExecuteReader runs.
            lock (_lock)
            {
                if (strCondition == null)
                {
                    if (!Execute("SELECT " + strParameters + "FROM " + strTableName))
                        return null;
                }
                else if (!Execute("SELECT " + strParameters + "FROM " + strTableName + " WHERE " + strCondition))
                {
                    return null;
                }

                var sqLiteDataReader = _sqLiteCommand.ExecuteReader();
                while (sqLiteDataReader.Read())
                {
                    nCount = 0;
                    var mapData = new Dictionary<string, string>();
                    foreach (var strField in listFields)
                        mapData.Add(strField, sqLiteDataReader[nCount++].ToString());
                    listData.Add(mapData);
                }

                sqLiteDataReader.Close();
            }

            return listData;
        }


        // Values are bound as parameters; a value given as a quoted SQL string ('a''b') is bound as its text (a'b).
        private bool Execute(string strCmd, IEnumerable<string> values = null)
        {
            try
            {
                lock (_lock)
                {
                    _sqLiteCommand.CommandText = strCmd;
                    // Clearing removes the previous call's bindings, so a statement without values
                    // carries no stale parameters.
                    _sqLiteCommand.Parameters.Clear();
                    var nIndex = 0;
                    foreach (var value in values ?? new string[0])
                        _sqLiteCommand.Parameters.AddWithValue("@p" + nIndex++, value != null && value.Length > 1 && value[0] == '\'' && value[value.Length - 1] == '\''
                            ? value.Substring(1, value.Length - 2).Replace("''", "'") : value);
                    _sqLiteCommand.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                // Any exception from binding or executing is reported only as false.
                return false;
            }

            return true;
        }
    }
}
