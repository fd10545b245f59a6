/*
 * Stores and reads per-user session rows in the SessionData table through one DataBaseInterface.
 * Each row is keyed by ServerUser, the Subjection followed directly by the user name, and every
 * update and removal finds its row by rebuilding that same key. Writes pass column-to-value
 * dictionaries whose text values are already escaped and wrapped in single quotes. The two readers
 * request a fixed column list and rebuild SessionData objects, turning the stored IsAdmin text
 * back into a bool.
 */
using System;
using System.Collections.Generic;
using DataBaseManage;

namespace SessionManageModule
{
    /// <summary>
    /// Holds no state besides the database interface, so each public call is one independent table
    /// operation.
    /// </summary>
    class SessionDataBsae
    {
        private readonly DataBaseInterface _dataBaseInterface;


        public SessionDataBsae(DataBaseInterface dataBaseInterface)
        {
            _dataBaseInterface = dataBaseInterface;
        }


        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted literal, e.g. O'Neil
        /// becomes O''Neil. A null value becomes an empty string instead of throwing on Replace.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }


        public bool AddSessionData(UserData userData)
        {
            // A null user returns false without touching the table.
            if (userData == null)
            {
                return false;
            }

            Dictionary<string, string> ColumnValueData = new Dictionary<string, string>();
            // The key joins the two strings with no separator, e.g. Subjection corp and UserName
            // bob give corpbob; the update and remove methods rebuild it the same way.
            ColumnValueData.Add("ServerUser", "'" + EscapeSql(userData.Subjection + userData.UserName) + "'");
            ColumnValueData.Add("UserName", "'" + EscapeSql(userData.UserName) + "'");
            ColumnValueData.Add("Password", "'" + EscapeSql(userData.Password) + "'");
            ColumnValueData.Add("Description", "'" + EscapeSql(userData.Description) + "'");
            ColumnValueData.Add("Subjection", "'" + EscapeSql(userData.Subjection) + "'");
            ColumnValueData.Add("LastName", "'" + EscapeSql(userData.LastName) + "'");
            ColumnValueData.Add("FirstName", "'" + EscapeSql(userData.FirstName) + "'");
            // New rows start with an empty terminal MAC literal, which UpdateSessionTerminalMac or
            // UpdateADSessionTerminalMacAndServer fill in later; the assigned-server columns are
            // not set here.
            ColumnValueData.Add("TerminalMac", "''");
            // bool.ToString gives True or False, which Boolean.TryParse in the readers turns back
            // into the flag.
            ColumnValueData.Add("IsAdmin", "'" + userData.IsAdmin.ToString() + "'");

            return _dataBaseInterface.AddData("SessionData", ColumnValueData);
        }

        public bool RemoveSessionData(string Subjection, string strUserName)
        {

            // The key must be concatenated exactly as in AddSessionData, Subjection first, or the
            // condition matches no row.
            return _dataBaseInterface.RemoveData("SessionData", "ServerUser ='" + EscapeSql(Subjection + strUserName) + "'");
        }


        public bool UpdateSessionPassword(string Subjection, string strUserName, string userPassword)
        {
            Dictionary<string, string> ColumnValueData = new Dictionary<string, string>();
            ColumnValueData.Add("Password", "'" + EscapeSql(userPassword) + "'");
            return _dataBaseInterface.UpdateData("SessionData", ColumnValueData, "ServerUser ='" + EscapeSql(Subjection + strUserName) + "'");
        }


        public bool UpdateSessionTerminalMac(string Subjection, string strUserName, string terminalMac)
        {
            Dictionary<string, string> ColumnValueData = new Dictionary<string, string>();
            ColumnValueData.Add("TerminalMac", "'" + EscapeSql(terminalMac) + "'");
            return _dataBaseInterface.UpdateData("SessionData", ColumnValueData, "ServerUser ='" + EscapeSql(Subjection + strUserName) + "'");
        }


        public bool UpdateADSessionTerminalMacAndServer(string Subjection, string strUserName, string terminalMac, string serverMac, string serverName)
        {
            Dictionary<string, string> ColumnValueData = new Dictionary<string, string>();
            // All three columns are written in one update call with the same ServerUser condition
            // as the other updates.
            ColumnValueData.Add("TerminalMac", "'" + EscapeSql(terminalMac) + "'");
            ColumnValueData.Add("AssignedServerMac", "'" + EscapeSql(serverMac) + "'");
            ColumnValueData.Add("AssignedServerName", "'" + EscapeSql(serverName) + "'");
            return _dataBaseInterface.UpdateData("SessionData", ColumnValueData, "ServerUser ='" + EscapeSql(Subjection + strUserName) + "'");
        }


        public bool UpdateSessionComment(string Subjection, string strUserName, string strComment)
        {
            Dictionary<string, string> ColumnValueData = new Dictionary<string, string>();
            ColumnValueData.Add("Comment", "'" + EscapeSql(strComment) + "'");
            return _dataBaseInterface.UpdateData("SessionData", ColumnValueData, "ServerUser ='" + EscapeSql(Subjection + strUserName) + "'");
        }


        public bool UpdateUserIsAdmin(string Subjection, string strUserName, bool isAdmin)
        {
            Dictionary<string, string> ColumnValueData = new Dictionary<string, string>();
            ColumnValueData.Add("IsAdmin", "'" + isAdmin.ToString() + "'");
            return _dataBaseInterface.UpdateData("SessionData", ColumnValueData, "ServerUser ='" + EscapeSql(Subjection + strUserName) + "'");
        }


        public List<SessionData> GetAllSessionData()
        {
            List<SessionData> SessionLoad = new List<SessionData>();

            List<string> strValueList = new List<string>();
            strValueList.Add("ServerUser");
            strValueList.Add("UserName");
            strValueList.Add("Password");
            strValueList.Add("Description");
            strValueList.Add("Subjection");
            strValueList.Add("LastName");
            strValueList.Add("FirstName");
            strValueList.Add("TerminalMac");
            strValueList.Add("IsAdmin");
            // Every column read from DictData below is requested here, because the Dictionary
            // indexer throws KeyNotFoundException for a key that is absent.
            List<Dictionary<string, string>> dataList = _dataBaseInterface.FindData("SessionData", strValueList, null);
            // A null result is passed on as null, so callers can tell it apart from an empty list,
            // which means the query returned no rows.
            if (dataList == null)
            {
                return null;
            }
            foreach (Dictionary<string, string> DictData in dataList)
            {
                bool isAdmin = false;
                // If the stored text is neither True nor False in any letter case, TryParse fails
                // and the flag stays false.
                Boolean.TryParse(DictData["IsAdmin"],out isAdmin);

                SessionData Session = new SessionData(new UserData(DictData["UserName"], DictData["Password"], DictData["Description"],
                     DictData["Subjection"], DictData["LastName"], DictData["FirstName"], isAdmin), DictData["TerminalMac"]);
                SessionLoad.Add(Session);
            }
            return SessionLoad;
        }


        public List<SessionData> GetAllADSessionData()
        {
            List<SessionData> SessionLoad = new List<SessionData>();

            List<string> strValueList = new List<string>();
            strValueList.Add("ServerUser");
            strValueList.Add("UserName");
            strValueList.Add("Password");
            strValueList.Add("Description");
            strValueList.Add("Subjection");
            strValueList.Add("LastName");
            strValueList.Add("FirstName");
            strValueList.Add("TerminalMac");
            strValueList.Add("AssignedServerMac");
            strValueList.Add("AssignedServerName");


            strValueList.Add("IsAdmin");
            // Same query as GetAllSessionData, plus the two assigned-server columns that the
            // longer SessionData constructor below needs.
            List<Dictionary<string, string>> dataList = _dataBaseInterface.FindData("SessionData", strValueList, null);
            if (dataList == null)
            {
                return null;
            }

            foreach (Dictionary<string, string> DictData in dataList)
            {
                bool isAdmin = false;
                // An unparsable IsAdmin value leaves the user as non-admin, exactly as in
                // GetAllSessionData.
                Boolean.TryParse(DictData["IsAdmin"], out isAdmin);

                SessionData Session = new SessionData(new UserData(DictData["UserName"], DictData["Password"], DictData["Description"],
                     DictData["Subjection"], DictData["LastName"], DictData["FirstName"], isAdmin), DictData["TerminalMac"],
                     DictData["AssignedServerMac"], DictData["AssignedServerName"]);
                SessionLoad.Add(Session);
            }
            return SessionLoad;
        }
    }
}
