/*
 * Encodes the text commands sent to a device and decodes its replies. Every message is ASCII text
 * of the form order*key*value: outgoing commands start with C, or E for the one answer builder,
 * and DataAnalysis splits incoming text into order, key and value for the handler to dispatch on.
 * File details travel as name|size|yyyyMMdd, built by FileInfo's formatting methods and read back
 * by StringToFileInfo.
 */
using System;
using System.Text;


namespace UpgradeManage
{
    class UpgradeProtocol
    {
        /// <summary>
        /// _ch separates the three top-level fields; _chValue separates the parts inside a FileInfo
        /// value.
        /// </summary>
        private char[] _ch = { '*' };
        private char[] _chValue = { '|' };
        public UpgradeProtocol()
        {
        }

        /// <summary>
        ///获取下载文件Version列表指令
        /// </summary>
        public byte[] CreateOrder_GetFunctionVersions_DataPack(string strFunctionName)
        {
            var strDataPacket = "C" + _ch[0] + "GetFunctionVersions" + _ch[0] + strFunctionName;
            return Encoding.ASCII.GetBytes(strDataPacket);
        }



        /// <summary>
        /// 获取版本文件查询指令
        /// </summary>
        public byte[] CreateOrder_GetFileInfo_DataPack(string strFileName)
        {
            var strDataPacket = "C" + _ch[0] + "GetFileInfo" + _ch[0] + strFileName;
            return Encoding.ASCII.GetBytes(strDataPacket);
        }
        /// <summary>
        /// 获取版本文件列表查询指令
        /// </summary>
                public byte[] CreateOrder_GetFileInfos_DataPack()
        {
            // Commands without an argument still end with the separator, leaving an empty third
            // field so the text has the same three-field shape as the others.
            var strDataPacket = "C" + _ch[0] + "GetFileInfos" + _ch[0] ;
            return Encoding.ASCII.GetBytes(strDataPacket);
        }
        /// <summary>
        /// 应答读取版本文件列表查询指令
        /// </summary>
        public byte[] CreateEnable_GetFileInfo_DataPack(int nConut)
        {
            var strDataPacket = "E" + _ch[0] + "GetFileInfo" + _ch[0] + nConut;
            return Encoding.ASCII.GetBytes(strDataPacket);
        }

        /// <summary>
        /// 创建通知设备启动文件下载命令
        /// </summary>
        public byte[] CreateOrder_FileDownload_DataPack(FileInfo fileInfo)
        {
            // Example: a 2048-byte file pkg.bin becomes C*FileDownload*pkg.bin|2048| followed by
            // the eight-digit yyyyMMdd date of its FileInfo.
            var strDataPacket = "C" + _ch[0] + "FileDownload" + _ch[0] + fileInfo.FileName + _chValue[0] + fileInfo.FileSizeToString() +
                            _chValue[0] + fileInfo.CreateTimeToString();
            return Encoding.ASCII.GetBytes(strDataPacket);
        }
        /// <summary>
        /// 获取设备已下载的数据大小
        /// </summary>
        public byte[] CreateOrder_GetDownloadSize_DataPack()
        {
            var strDataPacket = "C" + _ch[0] + "GetDownloadSize" + _ch[0];
            return Encoding.ASCII.GetBytes(strDataPacket);
        }

        /// <summary>
        /// 结束文件下载
        /// </summary>
        public byte[] CreateOrder_FileDownloadEnd_DataPack()
        {
            var strDataPacket = "C" + _ch[0] + "FileDownloadEnd" + _ch[0] ;
            return Encoding.ASCII.GetBytes(strDataPacket);
        }
        /// <summary>
        /// 创建开始升级命令
        /// </summary>
        public byte[] CreateOrder_Upgrade_DataPack(string strFileName)
        {
            var strDataPacket = "C" + _ch[0] + "Upgrade" + _ch[0]+strFileName;
            return Encoding.ASCII.GetBytes(strDataPacket);
        }
        /// <summary>
        /// 数据解析
        /// </summary>
        public DeviceProtocolData DataAnalysis(byte[] bytes,int nSize)
        {                   
            var deviceProtocolData = new DeviceProtocolData();
            // Each read chunk is parsed on its own: a reply split over two reads, two replies in
            // one read, or a value containing * gives a field count other than three and yields
            // null. Example: R*OK* splits into R, OK and an empty value.
            var dataStrings = Encoding.ASCII.GetString(bytes, 0, nSize).Split(_ch);           
            if (dataStrings.Length == 3)
            {
                deviceProtocolData.IsReceiveOk = true;
                deviceProtocolData.Order = dataStrings[0];
                deviceProtocolData.Key = dataStrings[1];
                deviceProtocolData.Value = dataStrings[2];
                return deviceProtocolData;
            }           
            return null;
        }

        public FileInfo StringToFileInfo(string strValue)
        {
            var chTemp = new[] { '|' };
            var strSplit = strValue.Split(chTemp);
            // Returns null rather than throwing for a wrong part count, a size that is not a uint
            // or a date not in yyyyMMdd form.
            if (strSplit.Length != 3)
                return null;
            try
            {
                return new FileInfo(strSplit[0], uint.Parse(strSplit[1]), DateTime.ParseExact(strSplit[2], "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }


    /// <summary>
    /// Only the date part of CreateTime survives the text form, so a FileInfo that is sent and
    /// parsed back has its time of day at midnight.
    /// </summary>
    public class FileInfo
    {
        public FileInfo(string strFileName,uint nFileSize,DateTime time)
        {
            FileName = strFileName;
            FileSize = nFileSize;
            CreateTime = time;
        }

        public string FileName;
        public uint FileSize;
        public DateTime CreateTime;
        
        public string FileSizeToString()
        {
          return  FileSize.ToString();
        }
        public string CreateTimeToString()
        {
            return CreateTime.ToString("yyyyMMdd");
        }
    }



    class DeviceProtocolData
    {
        public string Ip;
        /// <summary>
        /// IsReceiveOk is set only on a successful parse, and DataAnalysis returns null otherwise;
        /// Ip is not set by DataAnalysis.
        /// </summary>
        public bool IsReceiveOk;
        public string Order;
        public string Key;
        public string Value;

    }
}
