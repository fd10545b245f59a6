/*
 * Reads and writes named settings (two passwords and a maintenance-mode flag) as rows of a
 * key/value table through the injected database interface. Each getter asks for the Value column
 * of the row with one Key and falls back to an empty or off result when no row comes back. Each
 * setter builds a quoted Value entry and updates the row whose Key matches.
 */
using System;
using System.Collections.Generic;
using DataBaseManage;

namespace HServer
{
    public class SoftDataBase
    {
        readonly DataBaseInterface _dataBaseInterface;

        /// <summary>
        /// The only column requested by every FindData call, so each getter reads it back as
        /// rs[0]["Value"].
        /// </summary>
        readonly List<string> _listField = new List<string>();

        readonly string _tableName = "SoftwareData";

        public SoftDataBase(DataBaseInterface dataBaseInterface)
        {
            _dataBaseInterface = dataBaseInterface;
            _listField.Add("Value");
        }

        public string GetPassword()
        {
            string condition = "Key = 'Password'";
            var rs = _dataBaseInterface.FindData(_tableName, _listField, condition);

            // A null or empty result means the key has no row, and the caller gets an empty
            // string.
            if (rs == null || rs.Count <= 0)
            {
                return "";
            }
            return rs[0]["Value"];
        }

        public bool SetPassword(string strPassword)
        {
            var value = new Dictionary<string, string>();
            // Wraps the text in single quotes and doubles any embedded quote, so O'Neil is sent as
            // 'O''Neil'. Null is sent as ''.
            value.Add("Value", "'" + (strPassword ?? "").Replace("'", "''") + "'");
            return _dataBaseInterface.UpdateData(_tableName, value, "Key = 'Password'");
        }

        public string GetTPassword()
        {
            string condition = "Key = 'TPassword'";
            var rs = _dataBaseInterface.FindData(_tableName, _listField, condition);
            if (rs == null || rs.Count <= 0)
            {
                return "";
            }
            return rs[0]["Value"];
        }

        public bool SetTPassword(string strPassword)
        {
            var value = new Dictionary<string, string>();
            value.Add("Value", "'" + (strPassword ?? "").Replace("'", "''") + "'");
            return _dataBaseInterface.UpdateData(_tableName, value, "Key = 'TPassword'");
        }

        //维护模式开启状态
        public bool GetMaintenanceModeStatus()
        {
            string condition = "Key = 'MaintenanceModeStatus'";
            var rs = _dataBaseInterface.FindData(_tableName, _listField, condition);
            if (rs == null || rs.Count <= 0)
            {
                return false;
            }

            var status = rs[0]["Value"];
            // Only the exact text "0" reads as off. "1" or any other stored value reads as on, and
            // a missing row reads as off.
            if (status == "0")
            {
                return false;
            }
            else
                return true;
        }

        public bool SetMaintenanceModeStatus(bool open)
        {
            var value = new Dictionary<string, string>();
            // Stored as "1" or "0" text to match the check in GetMaintenanceModeStatus.
            string valuestr = open ? "1" : "0";
            value.Add("Value", "'" + valuestr + "'");
            return _dataBaseInterface.UpdateData(_tableName, value, "Key = 'MaintenanceModeStatus'");
        }

    }
}
