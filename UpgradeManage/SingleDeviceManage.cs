/*
 * Drives one device through a package upgrade over two TCP connections: commands and replies
 * travel on port 2347, and the raw package bytes go on port 2348. ClientUpgrade sends each
 * command, then blocks on a ManualResetEvent until OnUploadDataReceiveEvent, running on the
 * control connection's read thread, parses the reply, stores it in _receiveData and sets the
 * event. The steps run in a fixed order: announce the file, stream its bytes, poll the device's
 * received byte count until it covers the file, end the download, then ask for the upgrade. Every
 * exit logs through globalLogs, so SetGolbalLogs must be called before ClientUpgrade.
 */
using System.Threading;
using LanguageManage;
using Logs;

namespace UpgradeManage
{
	public class SingleDeviceManage
	{
		private readonly FileManage _fileManage;
		private readonly UpgradeProtocol _upgradeProtocol;
		/// <summary>
		/// Signalled by the receive handler once a reply is parsed; it is reset before each command
		/// so that an earlier reply cannot satisfy the next wait.
		/// </summary>
		private readonly ManualResetEvent _responseReceiveEvent;
		/// <summary>
		/// Holds the last parsed reply: a bool for R messages, an int for DownloadSize, a uint for
		/// FileConut or a FileInfo; each wait in ClientUpgrade checks the type to tell which reply
		/// arrived.
		/// </summary>
		private object _receiveData;
        private GlobalLogs globalLogs;

		public SingleDeviceManage()
		{
			_fileManage = new FileManage();
			_upgradeProtocol = new UpgradeProtocol();
			_responseReceiveEvent = new ManualResetEvent(false);
		}
		/// <summary>
		/// Runs on the read thread of the control connection. Replies that do not split into
		/// exactly three fields are ignored, and D messages with other keys neither store a value
		/// nor set the event, so the waiting side then runs out its timeout.
		/// </summary>
		private void OnUploadDataReceiveEvent(byte[] bytes, int nSize)
		{
			var deviceProtocolData = _upgradeProtocol.DataAnalysis(bytes, nSize);
			if (deviceProtocolData == null)
				return;
			if (deviceProtocolData.Order.Equals("D"))
			{
				if (deviceProtocolData.Key.Equals("FileInfo"))
				{
					_receiveData = _upgradeProtocol.StringToFileInfo(deviceProtocolData.Value);
					_responseReceiveEvent.Set();
				}
				else    if (deviceProtocolData.Key.Equals("FileConut"))
				{
					_receiveData = uint.Parse(deviceProtocolData.Value);
					_responseReceiveEvent.Set();
				}
				else    if (deviceProtocolData.Key.Equals("DownloadSize"))
				{
					_receiveData = int.Parse(deviceProtocolData.Value);
					_responseReceiveEvent.Set();
				}
            }
			else if (deviceProtocolData.Order.Equals("R"))
			{
				// Any R key other than OK is stored as false, which ClientUpgrade treats as a
				// rejection.
				if (deviceProtocolData.Key.Equals("OK"))
				{
					_receiveData = true;
				}
				else
				{
					_receiveData = false;
				}
				_responseReceiveEvent.Set();
			}
		}

        public void SetGolbalLogs(GlobalLogs g)
        {
            globalLogs = g;
        }
		/// <summary>
		/// Returns true only once the device has accepted the file, confirmed the end of the
		/// download and acknowledged the upgrade command; it does not wait for the upgrade itself.
		/// Each reply wait lasts up to 30 seconds, and a timeout shows up as _receiveData still
		/// being null.
		/// </summary>
		public bool ClientUpgrade(string strIp,string strFilePach)
		{
            int nTimeOut = 30000;

			// The size announced to the device comes from this first read of the package; the
			// bytes actually sent are read again further down.
			FileInfo fileInfo = _fileManage.GetFileInfo(strFilePach);
			var tcpClientModule = new TcpClientModule();
			tcpClientModule.UploadDataReceiveEvent += OnUploadDataReceiveEvent;
            LogMsg log = null;
			// The last argument starts the read thread, which is what delivers replies to
			// OnUploadDataReceiveEvent; without it every wait below would time out.
			if (!tcpClientModule.TcpClientModuleInit(strIp,2347, true))
            {               
                log = new LogMsg(LogMsgType.Error);
              
                log.AppendContentString("ip:"+strIp+", " + Language.MapLanguages["TCP receiver initialization failed"]);
                log.AppendContentString(strFilePach);
                log.AppendContentString(System.Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", log);
                return false;
			}
		 
			// Sent as C*FileDownload*name|size|yyyyMMdd; the device must answer with an R reply
			// keyed OK before the data connection is opened.
			byte[] bOrder = _upgradeProtocol.CreateOrder_FileDownload_DataPack(fileInfo);
			_receiveData = null;
			_responseReceiveEvent.Reset();

			if (!tcpClientModule.SendDataPack(bOrder, bOrder.Length))
			{
                log = new LogMsg(LogMsgType.Error);
                log.AppendContentString("ip:" + strIp + ",1");
                log.AppendContentString(Language.MapLanguages["Terminal Upgrade failed!"]);
                log.AppendContentString(System.Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", log);

                tcpClientModule.TcpClientModuleClose();
				return false;
			}
			// The WaitOne result is not checked: a timeout leaves _receiveData null and fails the
			// test below, as does an R reply that is not OK.
			_responseReceiveEvent.WaitOne(nTimeOut);
			if (_receiveData == null || !(_receiveData is bool) || !(bool)_receiveData)
			{
                log = new LogMsg(LogMsgType.Error);
                log.AppendContentString("ip:" + strIp + ",2");
                log.AppendContentString("未收到回复！");
                log.AppendContentString(System.Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", log);
                tcpClientModule.TcpClientModuleClose();
				return false;
			}

            var dataTcpClientModule = new TcpClientModule();
           
            
            // The data connection is opened without a read thread; it only carries the package
            // bytes, and progress is learned by polling on the control connection.
            if (!dataTcpClientModule.TcpClientModuleInit(strIp, 2348, false))
            {
                log = new LogMsg(LogMsgType.Error);
                log.AppendContentString("ip:" + strIp + ", " + Language.MapLanguages["TCP receiver initialization failed"]);
                log.AppendContentString(System.Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", log);

                tcpClientModule.TcpClientModuleClose();
                return false;
            }

            bOrder = _fileManage.GetFileData(strFilePach);
            // GetFileData returns an empty array for a missing or unreadable file, so an empty
            // result means there is nothing to send.
            if (bOrder == null || bOrder.Length == 0)
            {
                log = new LogMsg(LogMsgType.Error);
                log.AppendContentString("ip:" + strIp + ",3");
                log.AppendContentString("获取到异常的升级包大小！");
                log.AppendContentString(System.Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", log);
                tcpClientModule.TcpClientModuleClose();
                dataTcpClientModule.TcpClientModuleClose();
                return false;
            }

            log = new LogMsg(LogMsgType.Log);
            
            log.AppendContentString("ip:" + strIp);
            log.AppendContentString("升级包大小:" + bOrder.Length);
            globalLogs.FileWrite("Management_logs", "DeviceManage", log);

            int nFileSize = bOrder.Length;
            // The whole package is written in one call, which says nothing about how much the
            // device has stored; the polling loop below checks that.
            if (!dataTcpClientModule.SendDataPack(bOrder, bOrder.Length))
            {
                log = new LogMsg(LogMsgType.Error);
                log.AppendContentString("ip:" + strIp + ",4");
                log.AppendContentString(Language.MapLanguages["Terminal Upgrade failed!"]);
                log.AppendContentString(System.Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", log);

                tcpClientModule.TcpClientModuleClose();
                dataTcpClientModule.TcpClientModuleClose();
                return false;
            }
            // The same GetDownloadSize request is reused on every pass of the loop.
            bOrder = _upgradeProtocol.CreateOrder_GetDownloadSize_DataPack();

            // nFileSizeOld and preTime track the last count seen to change and when it changed;
            // starting at 0 means a device that keeps reporting 0 is timed from the start of the
            // loop.
            int nFileSizeOld = 0;
            System.DateTime preTime = System.DateTime.Now;
            // Each pass asks for the count, waits up to 30 seconds for a DownloadSize reply, and
            // sleeps 3 seconds if the count is still short of nFileSize.
            while (true)
            {
                _receiveData = null;
                _responseReceiveEvent.Reset();

                if (!tcpClientModule.SendDataPack(bOrder, bOrder.Length))
                {
                    log = new LogMsg(LogMsgType.Error);
                    log.AppendContentString("ip:" + strIp + ",5");
                    log.AppendContentString(Language.MapLanguages["Terminal Upgrade failed!"]);
                    log.AppendContentString(System.Environment.UserName);
                    globalLogs.FileWrite("Management_logs", "DeviceManage", log);

                    tcpClientModule.TcpClientModuleClose();
                    dataTcpClientModule.TcpClientModuleClose();
                    return false;
                }
                _responseReceiveEvent.WaitOne(nTimeOut);

                // Only an int is accepted here, and only the DownloadSize key stores one; an R
                // reply or a timeout ends the upgrade.
                if (_receiveData == null || !(_receiveData is int))
                {
                    log = new LogMsg(LogMsgType.Error);
                    log.AppendContentString("ip:" + strIp + ",6");
                    log.AppendContentString("未回复请求获取终端下载的数据大小！");
                    log.AppendContentString(System.Environment.UserName);
                    globalLogs.FileWrite("Management_logs", "DeviceManage", log);


                    tcpClientModule.TcpClientModuleClose();
                    dataTcpClientModule.TcpClientModuleClose();
                    return false;
                }
                #region 检测终端是否长时间无数据
                // A count of -1 ends the upgrade at once, without waiting for the stall timer.
                if ((int)_receiveData == -1)
                {
                    log = new LogMsg(LogMsgType.Error);
                    log.AppendContentString("ip:" + strIp + ",7");
                    log.AppendContentString("获取终端下载的数据大小为-1！");
                    log.AppendContentString(System.Environment.UserName);
                    globalLogs.FileWrite("Management_logs", "DeviceManage", log);
                    tcpClientModule.TcpClientModuleClose();
                    dataTcpClientModule.TcpClientModuleClose();
                    return false;
                }
                var now = System.DateTime.Now;
                // Example: with a 1,000,000-byte package, replies of 400000 at each poll keep
                // preTime at the moment 400000 was first seen, and after about 60 seconds of
                // unchanged replies the check below fails; any new count moves preTime forward and
                // restarts the minute.
                if ((int)_receiveData == nFileSizeOld)
                {
                    now = System.DateTime.Now;
                }
                else
                {
                    preTime = System.DateTime.Now;
                    now = preTime;
                    nFileSizeOld = (int)_receiveData;
                }
                if ((now - preTime).TotalMilliseconds >= 60 * 1000)
                {
                    log = new LogMsg(LogMsgType.Error);
                    log.AppendContentString("ip:" + strIp + ",8");
                    log.AppendContentString("终端接受到的数据一分钟未变动！");
                    log.AppendContentString(System.Environment.UserName);
                    globalLogs.FileWrite("Management_logs", "DeviceManage", log);

                    tcpClientModule.TcpClientModuleClose();
                    dataTcpClientModule.TcpClientModuleClose();
                    return false;
                }
                #endregion
                nFileSizeOld = (int)_receiveData;
                // A count equal to or above the file size ends polling; the comparison uses the
                // length of the bytes actually sent.
                if ((int)_receiveData >= nFileSize)
                    break;
                else
                {
                    Thread.Sleep(3000);
                }
            }
            // The data connection is no longer needed once the device holds every byte, so later
            // failure paths close only the control connection.
            dataTcpClientModule.TcpClientModuleClose();

            // Once the data is complete, the device must confirm the end of the download with an
            // OK reply before the upgrade command is sent.
            bOrder = _upgradeProtocol.CreateOrder_FileDownloadEnd_DataPack();
            _receiveData = null;
            _responseReceiveEvent.Reset();
            if (!tcpClientModule.SendDataPack(bOrder, bOrder.Length))
            {
                log = new LogMsg(LogMsgType.Error);
                log.AppendContentString("ip:" + strIp + ",9");
                log.AppendContentString(Language.MapLanguages["Terminal Upgrade failed!"]);
                log.AppendContentString(System.Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", log);

                tcpClientModule.TcpClientModuleClose();
                return false;
            }
            _responseReceiveEvent.WaitOne(nTimeOut);

            if (_receiveData == null || !(_receiveData is bool) || !(bool)_receiveData)
            {
                log = new LogMsg(LogMsgType.Error);
                log.AppendContentString("ip:" + strIp + ",10");
                log.AppendContentString("终端未回复下载完成数据");
                log.AppendContentString(System.Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", log);
                tcpClientModule.TcpClientModuleClose();
                return false;
            }
            // The upgrade command names the file by the bare name taken from the path, the same
            // name announced in FileDownload.
            bOrder = _upgradeProtocol.CreateOrder_Upgrade_DataPack(fileInfo.FileName);
            _receiveData = null;
            _responseReceiveEvent.Reset();
            if (!tcpClientModule.SendDataPack(bOrder, bOrder.Length))
            {
                log = new LogMsg(LogMsgType.Error);
                log.AppendContentString("ip:" + strIp + ",11");
                log.AppendContentString("发送终端开始升级命令失败");
                log.AppendContentString(System.Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", log);

                tcpClientModule.TcpClientModuleClose();
                return false;
            }
            _responseReceiveEvent.WaitOne(nTimeOut);

            if (_receiveData == null || !(_receiveData is bool) || !(bool)_receiveData)
            {
                log = new LogMsg(LogMsgType.Error);
                log.AppendContentString("ip:" + strIp + ",12");
                log.AppendContentString("终端未回复开始升级数据");
                log.AppendContentString(System.Environment.UserName);
                globalLogs.FileWrite("Management_logs", "DeviceManage", log);

                tcpClientModule.TcpClientModuleClose();
                return false;
            }

            log = new LogMsg(LogMsgType.Normal);
            log.AppendContentString("ip:" + strIp );
            log.AppendContentString(Language.MapLanguages["The upgrade file has been issued successfully. Please wait for the terminal upgrade to complete."]);
            log.AppendContentString(System.Environment.UserName);
            globalLogs.FileWrite("Management_logs", "DeviceManage", log);

            // The control connection is closed on success too, so the outcome of the upgrade
            // itself is not observed here.
            tcpClientModule.TcpClientModuleClose();
            return true;
        }
    }
}
