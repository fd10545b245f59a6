/*
 * Stores and loads DeviceData records in the "DeviceData" table through a DataBaseInterface,
 * passing column values as ready-made quoted SQL literals. Only six columns are kept:
 * LastLoginUserName, DeviceName, DeviceType, HardwareVersions, Mac and DeviceIp. Mac identifies
 * the row for update and removal.
 */
using System;
using System.Collections.Generic;
using DataBaseManage;

namespace DeviceManageModule
{
    /// <summary>
    /// 设备数据库类
    /// </summary>
    public class DeviceDataBsae
    {
        private readonly DataBaseInterface _dataBaseInterface = null;   //数据库接口对象

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dataBaseInterface">数据库操作对象</param>
        public DeviceDataBsae(DataBaseInterface dataBaseInterface)
        {
            _dataBaseInterface = dataBaseInterface;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubling single quotes keeps a value inside its quoted literal: it's becomes it''s,
            // and the caller's surrounding quotes then give 'it''s'. Null passes through here, and
            // the later string concatenation turns it into ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 添加设备
        /// </summary>
        /// <param name="device">设备</param>
        /// <returns></returns>
        public bool AddDevice(DeviceData device)
        {
            if (device == null)
            {
                return false;
            }

            Dictionary<string, string> data = new Dictionary<string, string>();
            // Every value is wrapped in quotes, so a null property is written as an empty string
            // literal rather than NULL.
            data.Add("LastLoginUserName", "'" + EscapeSqlValue(device.LastLoginUserName) + "'");
            data.Add("DeviceName", "'" + EscapeSqlValue(device.DeviceName) + "'");
            data.Add("DeviceType", "'" + EscapeSqlValue(device.DeviceType) + "'");
            data.Add("HardwareVersions", "'" + EscapeSqlValue(device.HardwareVersions) + "'");
            data.Add("Mac", "'" + EscapeSqlValue(device.Mac) + "'");
            data.Add("DeviceIp", "'" + EscapeSqlValue(device.DeviceIp) + "'");

            return _dataBaseInterface.AddData("DeviceData", data);
        }

        /// <summary>
        /// 更新设备
        /// </summary>
        /// <param name="device">设备</param>
        /// <returns></returns>
        public bool UpdateDevice(DeviceData device)
        {
            if (device == null)
            {
                return false;
            }

            Dictionary<string, string> data = new Dictionary<string, string>();
            // Mac is not in the value list and is used only in the condition, so an update never
            // changes the key; a Mac with no row matches nothing.
            data.Add("LastLoginUserName", "'" + EscapeSqlValue(device.LastLoginUserName) + "'");
            data.Add("DeviceName", "'" + EscapeSqlValue(device.DeviceName) + "'");
            data.Add("DeviceType", "'" + EscapeSqlValue(device.DeviceType) + "'");
            data.Add("HardwareVersions", "'" + EscapeSqlValue(device.HardwareVersions) + "'");
            data.Add("DeviceIp", "'" + EscapeSqlValue(device.DeviceIp) + "'");
            return _dataBaseInterface.UpdateData("DeviceData", data, "Mac = '" + EscapeSqlValue(device.Mac) + "'");
        }

        /// <summary>
        /// 删除设置
        /// </summary>
        /// <param name="strMak">终端Mak</param>
        /// <returns></returns>
        public bool RemoveDevice(string strMak)
        {
            return _dataBaseInterface.RemoveData("DeviceData", "Mac ='" + EscapeSqlValue(strMak) + "'");
        }

        /// <summary>
        /// 查找设备
        /// </summary>
        /// <returns>所有设备</returns>
        public List<DeviceData> GetDevices()
        {
            List<DeviceData> deviceList = new List<DeviceData>();
            List<string> FindData = new List<string>();
            FindData.Add("LastLoginUserName");
            FindData.Add("DeviceName");
            FindData.Add("DeviceType");
            FindData.Add("HardwareVersions");
            FindData.Add("Mac");
            FindData.Add("DeviceIp");
            var data = _dataBaseInterface.FindData("DeviceData", FindData, null);
            // A null result from FindData is passed on as null, while a query that returns no rows
            // gives an empty list.
            if (data == null)
            {
                return null;
            }

            foreach (var item in data)
            {
                // Rebuilt through the five-argument constructor, so LoginServerIp, the account
                // fields and Parameter come back at their constructor defaults; only the six
                // stored columns are restored.
                var device = new DeviceData(
                      item["DeviceName"],
                      item["DeviceType"],
                      item["HardwareVersions"],
                      item["DeviceIp"],
                      item["Mac"]);
                device.LastLoginUserName = item["LastLoginUserName"];
                deviceList.Add(device);
            }
            return deviceList;
        }
    }
}
