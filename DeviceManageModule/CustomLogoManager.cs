/*
 * Uploads a custom logo image to a terminal over two TCP connections, and checks local logo files
 * before an upload. SetLogo runs a fixed command sequence on the command connection: announce the
 * size, poll the received size, end the download, then apply the logo. It streams the file bytes
 * on a separate data connection. Each command reply arrives through OnUploadDataReceiveEvent on
 * the client's receive callback, which stores a parsed value in _receiveData and signals
 * _responseReceiveEvent for the waiting SetLogo thread. SetGolbalLogs must be called before
 * SetLogo, because every return path of SetLogo writes through globalLogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Logs;
using LanguageManage;

namespace DeviceManageModule
{
    /// <summary>
    /// 自定义LOGO管理类
    /// </summary>
    public class CustomLogoManager
    {
        /// <summary>
        /// The exact lowercase file names a complete logo set must contain; CheckLogoFiles works on
        /// a copy, so this list is not changed by checking.
        /// </summary>
        public static List<string> LogoFileNames = new List<string>()
        {
            "1024768.png",
            "1280720.png",
            "1440900.png",
            "16801050.png",
            "12801024.png",
            "1366768.png",
            "1600900.png",
            "19201080.png"
        };
        private readonly SetTerminalLogoProtocol _setTerminalLogoProtocol;
        /// <summary>
        /// Handshake between the receive callback and SetLogo: each request clears _receiveData,
        /// resets this event, sends, then waits up to 30 seconds, and the callback sets the event
        /// once a reply is parsed.
        /// </summary>
        private readonly System.Threading.ManualResetEvent _responseReceiveEvent;

        /// <summary>
        /// Holds an int for a download-size reply or a bool for an OK/other reply; null after a
        /// wait means no matching reply arrived in time. Every SetLogo call on the same instance
        /// shares this field and the event, so overlapping calls would read each other's replies.
        /// </summary>
        private object _receiveData = null;//待接收的响应报文

        /// <summary>
        /// Stays null until SetGolbalLogs is called.
        /// </summary>
        private GlobalLogs globalLogs;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CustomLogoManager()
        {
            _setTerminalLogoProtocol = new SetTerminalLogoProtocol();
            _responseReceiveEvent = new System.Threading.ManualResetEvent(false);
        }

        #region 接收处理

        /// <summary>
        /// Runs on the command client's receive event. These messages are dropped without
        /// signalling, so the waiting SetLogo step runs into its timeout: replies the protocol
        /// cannot parse, orders other than "D" and "R", and "D" replies with any key but
        /// "DownloadSize".
        /// </summary>
        private void OnUploadDataReceiveEvent(byte[] bytes, int nSize)
        {
            var order = _setTerminalLogoProtocol.DataAnalysis(bytes, nSize);
            if (order == null)
            {
                return;
            }

            if (order.Order.Equals("D"))
            {
                if (order.Key.Equals("DownloadSize"))
                {
                    // A non-numeric value makes int.Parse throw here, inside the receive callback,
                    // and the event is then not set.
                    _receiveData = int.Parse(order.Value);
                    _responseReceiveEvent.Set();
                    return;
                }
                return;
            }
           
            // Any "R" key other than "OK" counts as a refusal; storing false instead of leaving
            // null wakes the waiter at once rather than after the full timeout.
            if (order.Order.Equals("R"))
            {
                if (order.Key.Equals("OK"))
                {
                    _receiveData = true;
                }
                else
                {
                    _receiveData = false;
                }
                _responseReceiveEvent.Set();
                return;
            }
        }
        #endregion

        /// <summary>
        /// 设置日志对象
        /// </summary>
        /// <param name="g">日志对象</param>
        public void SetGolbalLogs(GlobalLogs g)
        {
            globalLogs = g;
        }

        /// <summary>
        /// 设置LOGO
        /// </summary>
        /// <param name="strIp">终端IP</param>
        /// <param name="fileStream">文件流</param>
        /// <returns>设置是否成功</returns>
        public bool SetLogo(string strIp, Stream fileStream)
        {
            // Wait per reply, in milliseconds; WaitOne's return value is ignored, so a timeout
            // shows up only as _receiveData still being null.
            const int receiveOutTime = 30000;
            UpgradeManage.TcpClientModule commandClient = new UpgradeManage.TcpClientModule();
            // Only the command connection gets the handler; the data connection on port 2348 is
            // used for sending only.
            commandClient.UploadDataReceiveEvent += OnUploadDataReceiveEvent;

            LogMsg logmsg = null;
            if (!commandClient.TcpClientModuleInit(strIp, 2347, true))
            {
                logmsg = new LogMsg(LogMsgType.Error);
                logmsg.AppendContentString("ip:" + strIp + ", " + Language.MapLanguages["TCP receiver initialization failed"]);
                logmsg.AppendContentString(Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", logmsg);
                return false;
            }

            // Step 1: announce the total byte count on the command channel and require an "R"/"OK"
            // reply before the data channel is opened.
            var order = _setTerminalLogoProtocol.CreateOrder_FileDownload_DataPack(fileStream.Length);
            // Clearing and resetting before the send lets a fast reply still be recorded, and
            // keeps a value or signal left from an earlier step from passing this check.
            _receiveData = null;
            _responseReceiveEvent.Reset();
            if (!commandClient.SendDataPack(order, order.Length))
            {
                logmsg = new LogMsg(LogMsgType.Error);
                logmsg.AppendContentString(@"ip:" + strIp + @",1");
                logmsg.AppendContentString(@"设置自定义LOGO失败");
                logmsg.AppendContentString(Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", logmsg);
                commandClient.TcpClientModuleClose();
                return false;
            }
            _responseReceiveEvent.WaitOne(receiveOutTime);
            // Fails on a timeout (null), on an int size reply arriving instead of a bool, and on a
            // refusal (false).
            if (_receiveData == null || !(_receiveData is bool) || !((bool)_receiveData))
            {
                logmsg = new LogMsg(LogMsgType.Error);
                logmsg.AppendContentString(@"ip:" + strIp + @",2");
                logmsg.AppendContentString(@"未收到回复！");
                logmsg.AppendContentString(Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", logmsg);
                commandClient.TcpClientModuleClose();
                return false;
            }

            // Step 2: the file bytes travel on a second connection, port 2348, while progress is
            // queried on the command connection.
            UpgradeManage.TcpClientModule dataClient = new UpgradeManage.TcpClientModule();
            if (!dataClient.TcpClientModuleInit(strIp, 2348, false))
            {
                logmsg = new LogMsg(LogMsgType.Error);
                logmsg.AppendContentString("ip:" + strIp + ", " + Language.MapLanguages["TCP receiver initialization failed"]);
                logmsg.AppendContentString(Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", logmsg);
                commandClient.TcpClientModuleClose();
                return false;
            }
            var orderDataPacket = new byte[fileStream.Length];
            // The whole file goes into one buffer, an array, which limits the stream to
            // int.MaxValue bytes, and Read is repeated until the buffer is full or the stream ends.
            int readSizeN = 0, nRead;
            while (readSizeN < orderDataPacket.Length && (nRead = fileStream.Read(orderDataPacket, readSizeN, orderDataPacket.Length - readSizeN)) > 0)
            {
                readSizeN += nRead;
            }
            // A length of 0 comes only from an empty stream, since the buffer was sized from
            // fileStream.Length; both connections are closed before returning.
            if (orderDataPacket == null || orderDataPacket.Length == 0)
            {
                logmsg = new LogMsg(LogMsgType.Error);
                logmsg.AppendContentString(@"ip:" + strIp + @",3");
                logmsg.AppendContentString(@"获取到异常的logo文件大小！");
                logmsg.AppendContentString(Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", logmsg);
                commandClient.TcpClientModuleClose();
                dataClient.TcpClientModuleClose();
                return false;
            }
            logmsg = new LogMsg(LogMsgType.Normal);
            logmsg.AppendContentString(@"ip:" + strIp);
            logmsg.AppendContentString(@"logo文件大小:" + orderDataPacket.Length);
            globalLogs.FileWrite("Management_logs", "DeviceManage", logmsg);

            // Target for the progress loop: the upload counts as delivered once the terminal
            // reports at least this many bytes.
            var fileDataSize = orderDataPacket.Length;
            if (!dataClient.SendDataPack(orderDataPacket, orderDataPacket.Length))
            {
                logmsg = new LogMsg(LogMsgType.Error);
                logmsg.AppendContentString(@"ip:" + strIp + @",4");
                logmsg.AppendContentString(@"设置自定义LOGO失败");
                logmsg.AppendContentString(Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", logmsg);
                commandClient.TcpClientModuleClose();
                dataClient.TcpClientModuleClose();
                return false;
            }

            // Step 3: poll the terminal's received byte count on the command connection until it
            // reaches fileDataSize.
            order = _setTerminalLogoProtocol.CreateOrder_GetDownloadSize_DataPack();

            int lastReceiveDataSizeN = 0;
            // timePoint marks when the reported size last changed; it starts before the first
            // poll, so a terminal that keeps reporting 0 is treated as unchanged from the start.
            DateTime timePoint = DateTime.Now;
            while (true)
            {
                _receiveData = null;
                _responseReceiveEvent.Reset();
                if (!commandClient.SendDataPack(order, order.Length))
                {
                    logmsg = new LogMsg(LogMsgType.Error);
                    logmsg.AppendContentString(@"ip:" + strIp + @",5");
                    logmsg.AppendContentString(@"设置自定义LOGO失败");
                    logmsg.AppendContentString(Environment.UserName);
                    globalLogs.FileWrite("Management_logs", "DeviceManage", logmsg);
                    commandClient.TcpClientModuleClose();
                    dataClient.TcpClientModuleClose();
                    return false;
                }
                _responseReceiveEvent.WaitOne(receiveOutTime);//等待设置的响应
                // A bool reply here (from an "R" message) fails the same way as a timeout.
                if (_receiveData == null || !(_receiveData is int))
                {
                    logmsg = new LogMsg(LogMsgType.Error);
                    logmsg.AppendContentString(@"ip:" + strIp + @",6");
                    logmsg.AppendContentString(@"未回复请求获取终端下载的数据大小！");
                    logmsg.AppendContentString(Environment.UserName);
                    globalLogs.FileWrite("Management_logs", "DeviceManage", logmsg);
                    commandClient.TcpClientModuleClose();
                    dataClient.TcpClientModuleClose();
                    return false;
                }

                var receiveDataSize = (int)_receiveData;
                // A reported size of -1 is treated as a failure report from the terminal and ends
                // the upload.
                if (receiveDataSize == -1)
                {
                    logmsg = new LogMsg(LogMsgType.Error);
                    logmsg.AppendContentString(@"ip:" + strIp + @",7");
                    logmsg.AppendContentString(@"获取终端下载的数据大小为-1！");
                    logmsg.AppendContentString(Environment.UserName);
                    globalLogs.FileWrite("Management_logs", "DeviceManage", logmsg);
                    commandClient.TcpClientModuleClose();
                    dataClient.TcpClientModuleClose();
                    return false;
                }
                DateTime curTime;
                // Stall detection: an unchanged size keeps timePoint and advances curTime, and a
                // changed size restarts the clock. Example: 4096 bytes first reported at 0 s and
                // still 4096 at 61 s fails the check below; a report of 8192 at 30 s would have
                // restarted the count from there.
                if (receiveDataSize == lastReceiveDataSizeN)
                {
                    curTime = DateTime.Now;
                }
                else
                {
                    timePoint = DateTime.Now;
                    curTime = timePoint;
                    lastReceiveDataSizeN = receiveDataSize;
                }
                if ((curTime - timePoint).TotalMilliseconds >= 60000)
                {
                    logmsg = new LogMsg(LogMsgType.Error);
                    logmsg.AppendContentString(@"ip:" + strIp + @",8");
                    logmsg.AppendContentString(@"终端接受到的数据一分钟未变动！");
                    logmsg.AppendContentString(Environment.UserName);
                    globalLogs.FileWrite("Management_logs", "DeviceManage", logmsg);
                    commandClient.TcpClientModuleClose();
                    dataClient.TcpClientModuleClose();
                    return false;
                }
                lastReceiveDataSizeN = receiveDataSize;
                // Example: for a 200000-byte file, reports of 65536, 131072 and then 200000 leave
                // the loop on the third poll.
                if (receiveDataSize >= fileDataSize)
                {
                    break;
                }

                // Poll interval; with the 60-second stall limit this allows at most about 20
                // unchanged polls, fewer when replies are slow.
                System.Threading.Thread.Sleep(3000);
            }

            // The terminal has reported the full size, so the data connection is closed; the
            // remaining steps use only the command connection.
            dataClient.TcpClientModuleClose();


            // Step 4: tell the terminal the download is finished and require an "R"/"OK" reply.
            order = _setTerminalLogoProtocol.CreateOrder_FileDownloadEnd_DataPack();
            _receiveData = null;
            _responseReceiveEvent.Reset();
            if (!commandClient.SendDataPack(order, order.Length))
            {
                logmsg = new LogMsg(LogMsgType.Error);
                logmsg.AppendContentString(@"ip:" + strIp + @",9");
                logmsg.AppendContentString(@"设置自定义LOGO失败");
                logmsg.AppendContentString(Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", logmsg);
                commandClient.TcpClientModuleClose();
                return false;
            }
            _responseReceiveEvent.WaitOne(receiveOutTime);
            if (_receiveData == null || !(_receiveData is bool) || !((bool)_receiveData))
            {
                logmsg = new LogMsg(LogMsgType.Error);
                logmsg.AppendContentString(@"ip:" + strIp + @",10");
                logmsg.AppendContentString(@"终端未回复下载完成数据");
                logmsg.AppendContentString(Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", logmsg);
                commandClient.TcpClientModuleClose();
                return false;
            }

            // Step 5: ask the terminal to apply the uploaded logo; true is returned only after
            // this reply is "OK".
            order = _setTerminalLogoProtocol.CreateOrder_SetLogo_DataPack();
            _receiveData = null;
            _responseReceiveEvent.Reset();
            if (!commandClient.SendDataPack(order, order.Length))
            {
                logmsg = new LogMsg(LogMsgType.Error);
                logmsg.AppendContentString(@"ip:" + strIp + @",11");
                logmsg.AppendContentString(@"发送终端开始设置LOGO命令失败");
                logmsg.AppendContentString(Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", logmsg);
                commandClient.TcpClientModuleClose();
                return false;
            }
            _responseReceiveEvent.WaitOne(receiveOutTime);
            if (_receiveData == null || !(_receiveData is bool) || !((bool)_receiveData))
            {
                logmsg = new LogMsg(LogMsgType.Error);
                logmsg.AppendContentString(@"ip:" + strIp + @",12");
                logmsg.AppendContentString(@"终端未回复开始设置LOGO数据");
                logmsg.AppendContentString(Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", logmsg);
                commandClient.TcpClientModuleClose();
                return false;
            }

            logmsg = new LogMsg(LogMsgType.SUCCESS);
            logmsg.AppendContentString(@"ip:" + strIp);
            logmsg.AppendContentString(@"设置自定义LOGO成功");
            logmsg.AppendContentString(Environment.UserName);
            globalLogs.FileWrite("Management_logs", "DeviceManage", logmsg);

            commandClient.TcpClientModuleClose();
            return true;
        }

        /// <summary>
        /// 检查LOGO文件
        /// </summary>
        /// <param name="files">文件列表</param>
        /// <param name="lackFiles">缺失的文件列表</param>
        /// <param name="validFiles">有效的文件列表</param>
        /// <returns>文件列表检查</returns>
        public static bool CheckLogoFiles(string[] files, out List<string> lackFiles, out List<string> validFiles)
        {
            // lackFiles starts as the full required set and shrinks as matches are found, so true
            // means every required name was matched. Example: the eight required files plus
            // "readme.txt" give true, eight valid paths and an empty lackFiles; seven of them give
            // false with the missing name left in lackFiles.
            var ret = true;
            lackFiles = new List<string>(LogoFileNames);
            validFiles = new List<string>();
            foreach (var path in files)
            {
                // Only the lowercased file name is compared, so "logos\1024768.PNG" matches and
                // the directory part is ignored.
                var name = Path.GetFileName(path).ToLower();
                if (lackFiles.Contains(name))
                {
                    validFiles.Add(path);
                    // Removing the name stops a second path with the same file name from matching,
                    // so validFiles keeps the first such path and holds at most one path per
                    // required name.
                    lackFiles.Remove(name);
                }
            }
            if (lackFiles.Count > 0)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// 检查无效的LOGO文件
        /// </summary>
        /// <param name="files">文件列表</param>
        /// <param name="invalidFiles">无效的文件列表</param>
        /// <returns>检查结果</returns>
        public static bool CheckInvalidLogoFiles(List<string> files, out List<string> invalidFiles)
        {
            // Checks every path without stopping at the first failure, so invalidFiles lists all
            // files that IsFileType does not accept as PNG; an empty list returns true.
            var ret = true;
            invalidFiles = new List<string>();
            foreach (var path in files)
            {
                if (!Assistant.FileType.FileType.IsFileType(path, Assistant.FileType.FileTypeEnum.PNG))
                {
                    invalidFiles.Add(path);
                    ret = false;
                }
            }
            return ret;
        }
    }
}
