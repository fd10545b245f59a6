/*
 * Stores UserData records in a "UserData" table through DataBaseInterface by building SQL
 * fragments as strings: column values and WHERE conditions are wrapped in single quotes after
 * EscapeSql doubles any quote inside them. Only UserName and Password are persisted, so the login
 * and allocation flags are never written, and records read back start with both flags false.
 * UserName serves as the key for deletes and updates.
 */
using System;
using System.Collections.Generic;
using DataBaseManage;

namespace UserManageModule
{
    /// <summary>
    /// 用户管理
    /// </summary>
    class UserDataBsae 
    {
        private readonly DataBaseInterface _dataBaseInterface;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dataBaseInterface">数据库</param>
        public UserDataBsae(DataBaseInterface dataBaseInterface)
        {
            this._dataBaseInterface = dataBaseInterface;
        }

        /// <summary>
        /// 转义字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSql(string value)
        {
            // null passes straight through; concatenated with the surrounding quotes it adds
            // nothing, so a null name becomes the literal ''.
            if (value == null)
            {
                return null;
            }
            // For example, O'Brien becomes O''Brien, so the quoted value is 'O''Brien' and the
            // inner quote no longer ends the literal.
            return value.Replace("'", "''");
        }

        /// <summary>
        /// 添加用户
        /// </summary>
        /// <param name="userData">用户信息<para/>
        /// UserName：（索引）<para/>
        /// Password：
        /// </param>
        /// <returns>true成功，false失败</returns>
        public bool AddUserData(UserData userData)
        {
            if (userData == null)
            {
                return false;
            }

            Dictionary<string, string> modList = new Dictionary<string, string>();
            // Values are stored as ready-quoted SQL literals keyed by column name, and AddData
            // receives them as built here.
            modList.Add("UserName", "'" + EscapeSql(userData.UserName) + "'");
            modList.Add("Password", "'" + EscapeSql(userData.Password) + "'");

            return _dataBaseInterface.AddData("UserData", modList);
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="strUserName">需要删除的用户名</param>
        /// <returns>true成功，false失败</returns>
        public bool RemoveUserData(string strUserName)
        {
            // The condition string is built here; for example, the user bob gives UserName ='bob'.
            return _dataBaseInterface.RemoveData("UserData", "UserName ='" + EscapeSql(strUserName) + "'");
        }

        /// <summary>
        /// 设置用户信息
        /// </summary>
        /// <param name="userData">用户数据<para/>
        /// UserName：（索引）<para/>
        /// Password：
        /// </param>
        /// <returns></returns>
        public bool UpdateUserData(UserData userData)
        {
            // userData is not checked for null, so a null argument throws a
            // NullReferenceException; only Password is changed, on the row matched by UserName.
            Dictionary<string, string> tobeModData = new Dictionary<string, string>();         
            tobeModData.Add("Password", "'" + EscapeSql(userData.Password) + "'");

            return _dataBaseInterface.UpdateData("UserData", tobeModData,
                "UserName ='" + EscapeSql(userData.UserName) + "'");
        }

        /// <summary>
        /// 获得用户列表
        /// </summary>
        /// <returns>返回列表</returns>
        public List<UserData> GetAllUserData()
        {
            List<UserData> resultList = new List<UserData>();
            List<string>  findList = new List<string>();
            findList.Add("UserName");
            findList.Add("Password");
            List<Dictionary<string, string>> dataList
                = _dataBaseInterface.FindData("UserData", findList, null);

            // A null result from FindData is passed on as null, which callers must distinguish
            // from an empty list when the table has no rows.
            if (dataList == null)
            {
                return null;
            }

            foreach (Dictionary<string, string> item in dataList)
            {
                // Each row must contain both requested keys, because a missing key makes the
                // indexer throw KeyNotFoundException.
                UserData data = new UserData(item["UserName"], item["Password"]);
                resultList.Add(data);
            }

            return resultList;
        }

    }
}
