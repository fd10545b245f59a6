/*
 * Stores and reads cluster server parameters as rows of a "ClusterData" table through the injected
 * DataBaseInterface, which receives column-to-value dictionaries and WHERE text already written as
 * SQL literals. String values go through ToSqlValue first, and each row is addressed by its Mac
 * column: updates and removal pass a "Mac =" condition. Reads ask for the same six columns and map
 * each row into a ClusterData, matching by Mac in memory rather than in SQL. No state is kept
 * besides the interface reference, so calls may come in any order.
 */
using System;
using System.Collections.Generic;
using DataBaseManage;

namespace ClusterManageModule
{
    class ClusterDataBase
    {
        /// <summary>
        /// Every method hands its work to this object, and every call names the table
        /// "ClusterData".
        /// </summary>
        private readonly DataBaseInterface _dataBaseInterface;

        public ClusterDataBase(DataBaseInterface dataBaseInterface)
        {
            _dataBaseInterface = dataBaseInterface;
        }

        /// <summary>
        /// 转义并加引号的SQL字符串值
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>加引号的值</returns>
        private static string ToSqlValue(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        /// <summary>
        /// 增加集群服务器参数数据
        /// </summary>
        /// <param name="serverData">服务器参数数据</param>
        /// <returns>结果：成功/失败</returns>
        public bool AddClusterData(ClusterData serverData)
        {
            // A null record is rejected with false before anything reaches the database.
            if (serverData == null) return false;

            // Keys are column names and values are ready-made SQL literals, so the interface can
            // insert them without quoting them again.
            Dictionary<string, string> tmpDictionary = new Dictionary<string, string>();
            tmpDictionary.Add("Mac", ToSqlValue(serverData.Mac));
            tmpDictionary.Add("HostName", ToSqlValue(serverData.HostName));
            // Iep and Cm are quoted through string concatenation, so a null value here also yields
            // ''.
            tmpDictionary.Add("Iep", "'" + serverData.Iep + "'");
            tmpDictionary.Add("ClusterMode", "'" + serverData.Cm + "'");
            tmpDictionary.Add("AccountUserName", ToSqlValue(serverData.AccountUserName));
            tmpDictionary.Add("AccountUserPassword", ToSqlValue(serverData.AccountUserPassword));

            // The result is whatever the interface reports for the insert.
            return _dataBaseInterface.AddData("ClusterData", tmpDictionary);
        }

        /// <summary>
        /// 修改集群参数数据库HostName
        /// </summary>
        /// <param name="strMac">主机Mac地址</param>
        /// <param name="strHostName">主机名</param>
        /// <returns>结果：成功/失败</returns>
        public bool UpdateClusterDataHostName(string strMac, string strHostName)
        {
            Dictionary<string, string> tmpDictionary = new Dictionary<string, string>();
            tmpDictionary.Add("HostName", ToSqlValue(strHostName));
            // The condition is sent as raw text, for example Mac ='00-11-22'. If no row has that
            // Mac, the result depends on how the interface reports zero affected rows.
            return _dataBaseInterface.UpdateData("ClusterData", tmpDictionary, "Mac =" + ToSqlValue(strMac));
        }

        /// <summary>
        /// 修改集群参数数据库Iep
        /// </summary>
        /// <param name="strMac">主机Mac地址</param>
        /// <param name="strIep">是否启用IEP</param>
        /// <returns>结果：成功/失败</returns>
        public bool UpdateClusterDataIep(string strMac, string strIep)
        {
            Dictionary<string, string> tmpDictionary = new Dictionary<string, string>();
            tmpDictionary.Add("Iep", ToSqlValue(strIep));
            return _dataBaseInterface.UpdateData("ClusterData", tmpDictionary, "Mac =" + ToSqlValue(strMac));
        }

        /// <summary>
        /// 修改集群参数数据库AccountUserName
        /// </summary>
        /// <param name="strMac">主机Mac地址</param>
        /// <param name="strAccountUserName">集群账户</param>
        /// <returns>结果：成功/失败</returns>
        public bool UpdateClusterDataAccountUserName(string strMac, string strAccountUserName)
        {
            Dictionary<string, string> tmpDictionary = new Dictionary<string, string>();
            tmpDictionary.Add("AccountUserName", ToSqlValue(strAccountUserName));
            return _dataBaseInterface.UpdateData("ClusterData", tmpDictionary, "Mac =" + ToSqlValue(strMac));
        }

        /// <summary>
        /// 修改集群参数数据库AccountUserPassword
        /// </summary>
        /// <param name="strMac">主机Mac地址</param>
        /// <param name="strAccountUserPassword">集群账户密码</param>
        /// <returns>结果：成功/失败</returns>
        public bool UpdateClusterDataAccountUserPassword(string strMac, string strAccountUserPassword)
        {
            Dictionary<string, string> tmpDictionary = new Dictionary<string, string>();
            tmpDictionary.Add("AccountUserPassword", ToSqlValue(strAccountUserPassword));
            return _dataBaseInterface.UpdateData("ClusterData", tmpDictionary, "Mac =" + ToSqlValue(strMac));
        }

        /// <summary>
        /// 修改集群参数数据库ClusterMode
        /// </summary>
        /// <param name="strMac">主机Mac地址</param>
        /// <param name="strCm">集群模式</param>
        /// <returns>结果：成功/失败</returns>
        public bool UpdateClusterDataClusterMode(string strMac, string strCm)
        {
            Dictionary<string, string> tmpDictionary = new Dictionary<string, string>();
            tmpDictionary.Add("ClusterMode", ToSqlValue(strCm));
            return _dataBaseInterface.UpdateData("ClusterData", tmpDictionary, "Mac =" + ToSqlValue(strMac));
        }

        /// <summary>
        /// 删除所有集群参数数据库
        /// </summary>
        /// <returns>结果：成功/失败</returns>
        public bool RemoveAllClusterDatas()
        {
            // Clears every row of the table regardless of Mac.
            return _dataBaseInterface.Clear("ClusterData");
        }

        /// <summary>
        /// 删除一个集群参数数据
        /// </summary>
        /// <param name="strMac">主机mac</param>
        /// <returns>结果：成功/失败</returns>
        public bool RemoveClusterData(string strMac)
        {
            // Deletes by the same Mac condition used by the update methods, so every row with that
            // Mac is removed.
            return _dataBaseInterface.RemoveData("ClusterData", "Mac =" + ToSqlValue(strMac));
        }

        /// <summary>
        /// 获取一个集群参数数据
        /// </summary>
        /// <param name="strMac">主机mac</param>
        /// <returns>集群参数数据/null</returns>
        public ClusterData GetClusterDataByMac(string strMac)
        {
            List<string> tmpList = new List<string>();
            tmpList.Add("Mac");
            tmpList.Add("HostName");
            tmpList.Add("Iep");
            tmpList.Add("ClusterMode");
            tmpList.Add("AccountUserName");
            tmpList.Add("AccountUserPassword");

            // A null condition fetches all rows, and the Mac match is then done below in C#.
            List<Dictionary<string, string>> tmpResultList = _dataBaseInterface.FindData("ClusterData", tmpList, null);
            // A null from the interface is passed on as null, which callers can't tell apart from
            // "not found".
            if (null == tmpResultList) return null;
            foreach (var tmpDic in tmpResultList)
            {
                // The string == comparison is ordinal and case-sensitive, so "aa-bb" does not
                // match "AA-BB". Only the first matching row is returned.
                if (tmpDic["Mac"] == strMac)
                {
                    // The constructor arguments follow column order Mac, HostName, Iep,
                    // ClusterMode, AccountUserName, AccountUserPassword. Each row dictionary must
                    // contain all six keys, or the indexer throws.
                    return new ClusterData(tmpDic["Mac"], tmpDic["HostName"], tmpDic["Iep"], tmpDic["ClusterMode"], tmpDic["AccountUserName"], tmpDic["AccountUserPassword"]);
                }
            }
            return null;
        }

        /// <summary>
        /// 获取集群数据库所有参数数据
        /// </summary>
        /// <returns>集群数据库所有参数数据/null</returns>
        public List<ClusterData> GetAllClusterData()
        {
            // A successful query with no rows returns this empty list rather than null.
            List<ClusterData> tmpAllClusterDataList = new List<ClusterData>();
            List<string> tmpList = new List<string>();
            tmpList.Add("Mac");
            tmpList.Add("HostName");
            tmpList.Add("Iep");
            tmpList.Add("ClusterMode");
            tmpList.Add("AccountUserName");
            tmpList.Add("AccountUserPassword");

            List<Dictionary<string, string>> tmpResultList = _dataBaseInterface.FindData("ClusterData", tmpList, null);
            // Null here means the interface returned no result list, not that the table is empty.
            if (null == tmpResultList) return null;
            foreach (var tmpDic in tmpResultList)
            {
                // Rows keep the order in which FindData returned them, and rows with duplicate
                // Macs are all kept.
                ClusterData tmpClusterData = new ClusterData(tmpDic["Mac"], tmpDic["HostName"], tmpDic["Iep"], tmpDic["ClusterMode"], tmpDic["AccountUserName"], tmpDic["AccountUserPassword"]);
                tmpAllClusterDataList.Add(tmpClusterData);
            }
            return tmpAllClusterDataList;
        }
    }
}
