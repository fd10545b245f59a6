/*
 * Tracks a set of network terminals from the server side, keyed by MAC address, and drives them
 * over two UDP sockets. One socket broadcasts from port 2345 and the other sends and receives on
 * port 2346. Background threads broadcast the server IP and login requests, poll device state,
 * mark silent terminals offline and parse incoming packets. Received packets pass from the receive
 * callback through a queue and a semaphore to a dispatcher thread. Heartbeats take a second queue
 * and semaphore to their own thread, while operator commands enter per-operation queues through
 * RemoteTerminalFunc and one batch thread drains them and raises the UI events. Call the
 * constructor, then SetGolbalLogs, DeviceManageInit and MainWndInitFinish in that order;
 * DeviceManageClose stops the threads and sockets.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Assistant.Net;
using Assistant.Net.Sockets;
using Logs;
using LanguageManage;
using ConfigurationManager;
using DataBaseManage;

namespace DeviceManageModule
{
    public class DeviceManage
    {
        /// <summary>
        /// Native call whose integer result the constructor converts to a WinType. If the DLL or
        /// its entry point cannot be loaded, the call throws, and the constructor's catch falls
        /// back to WIN_UNKOWN.
        /// </summary>
        [DllImport("WindowVersionDll.dll", EntryPoint = "GetWindowVersion")]
        private static extern int GetWindowVersion();
        #region brief 各功能的处理函数，以及相关
        /// <summary>
        /// AddDevice and AddDeviceEvent carry newly discovered terminals to subscribers as one
        /// list. The batch thread gathers these lists from _terminalOnlineQueue, so one event can
        /// report many devices at once.
        /// </summary>
        public delegate void AddDevice(List<DeviceData> listDeviceData);
        public event AddDevice AddDeviceEvent;
        #region brief 发送添加一台设备指令
        /// <summary>
        /// Every On...Event helper in this class checks for null and then invokes the event.
        /// Handlers therefore run synchronously on whichever background thread raised the event,
        /// and a slow handler holds up that thread's loop.
        /// </summary>
        private void OnAddDeviceEvent(List<DeviceData> listDeviceData)
        {
            if (AddDeviceEvent != null)
            {
                AddDeviceEvent(listDeviceData);
            }
        }
        #endregion

        /// <summary>
        /// RemoveDeviceEvent receives deleted devices in batches. The delete queue is flushed when
        /// it holds 10 or more devices or when 500 ms have passed since the last flush.
        /// </summary>
        public delegate void RemoveDevice(List<DeviceData> listDeviceData);
        public event RemoveDevice RemoveDeviceEvent;
        #region brief 发送移除设备指令
        private void OnRemoveDeviceEvent(List<DeviceData> listDeviceData)
        {
            if (RemoveDeviceEvent != null)
            {
                RemoveDeviceEvent(listDeviceData);
            }
        }
        #endregion

        /// <summary>
        /// Database-backed store of known devices. The in-memory _mapDeviceDatas is filled from it
        /// at init and written back to it through AddDevice, UpdateDevice and RemoveDevice.
        /// </summary>
        private readonly DeviceDataBsae _deviceDataBsae; //用于储存客户端
        private readonly DeviceProtocol _deviceProtocol; //处理协议文本
        //用于批量升级，
        private UpgradeManage.SingleDeviceManage _singleDeviceManage;

        /// <summary>
        /// Used for broadcasts: the server IP, login requests, MAC-based session connects and the
        /// one-key boot pulses. DeviceBoot also uses it to send unicast packets to a device IP.
        /// </summary>
        private readonly UdpServerNetwork _udpSendIpServerNetwork; // 用于从udp端口2345发送服务端IP
        /// <summary>
        /// Fed from DeviceLogin packets through RemoteTerminalFunc, which skips a device whose MAC
        /// is already waiting in this queue. Each batch pass handles one entry from it.
        /// </summary>
        private readonly ConcurrentQueue<DeviceData> _getTerminalDataQueue; // 用于从终端获取数据线程
        private readonly ConcurrentQueue<DeviceData> _restartRemoteTerminalQueue; // 用于远程重启线程
        private readonly ConcurrentQueue<DeviceData> _connectRemoteTerminalQueue; // 用于远程连接线程
        private readonly ConcurrentQueue<DeviceData> _delTerminalDataQueue; // 用于删除终端数据线程
        private readonly ConcurrentQueue<DeviceData> _upgradeTerminalProgramQueue; // 用于升级终端程序线程
        private readonly ConcurrentQueue<DeviceData> _connectRemoteTerminalByOneKeyQueue; //用于一键开机远程终端
        private readonly ConcurrentQueue<DeviceData> _getTerminalParameterQueue; // 用于从终端读取参数的线程
        private readonly ConcurrentQueue<DeviceData> _bootTerminalQueue; // 唤醒终端的线程 
        private readonly ConcurrentQueue<DeviceData> _shutdownTerminalQueue; // 关机调度的线程

        /* 主界面的通知队列 */        
        private readonly ConcurrentQueue<DeviceData> _terminalOnlineQueue; // 批量通知设备上线
        /// <summary>
        /// Together with _terminalOnlineQueue, this queue buffers UI notifications so that many
        /// devices found or deleted in a short span reach the UI as one list instead of one event
        /// per device.
        /// </summary>
        private readonly ConcurrentQueue<DeviceData> _terminalDeleteQueue; // 批量通知设备删除
        #endregion
        /// <summary>
        /// Unicast channel for commands, state polls and parameter requests. Its
        /// UploadDataReceiveEvent feeds OnDataReceiveEvent.
        /// </summary>
        private readonly UdpServerNetwork _udpServerNetwork; //用于从udp端口2346读取数据和发送数据
        /// <summary>
        /// Signalled when any terminal sends an R/OK response. Every command that waits for an
        /// answer shares this event and _isOk, so a waiting command cannot tell which terminal the
        /// OK came from.
        /// </summary>
        private readonly ManualResetEvent _responseReceiveEvent; // 用于接收到一件物品就变一次状态
        /// <summary>
        /// Cleared by each command before it sends and set to true by the dispatcher on R/OK, just
        /// before _responseReceiveEvent is set. The command reads it after its wait times out or is
        /// woken.
        /// </summary>
        private bool _isOk; // 标记响应
        private DeviceParameter _deviceParameter; //终端参数
        private readonly ManualResetEvent _exitEvent; //结束
        /// <summary>
        /// Counts entries in _receiveDeviceHeartDatas: each Enqueue is followed by one Release.
        /// ProcessTerminalStateThreadFunction takes one count per dequeue attempt.
        /// </summary>
        private readonly Semaphore _receiveTerminalStateSemaphore; //用于接受终端状态计数的信号量
        /// <summary>
        /// Counts entries in _receiveDeviceProtocolDatas in the same way. DeviceManageClose
        /// releases it extra times so that a worker blocked in WaitOne wakes, sees _Exit and
        /// leaves.
        /// </summary>
        private readonly Semaphore _receiveTerminalDataSemaphore; //用于接受终端数据计数的信号量
        /// <summary>
        /// Upper bound for both semaphores. A Release beyond 65535 pending counts throws
        /// SemaphoreFullException, which the caller's catch block absorbs.
        /// </summary>
        private const int _SemaphoreMaximumCount = 65535; //Semaphore最大值 65535
        /// <summary>
        /// Written by the UDP receive callback and read only by
        /// ProcessReceivedTerminalDataThreadFunction. ConcurrentQueue lets both threads use it
        /// without a lock.
        /// </summary>
        private ConcurrentQueue<DeviceProtocolData> _receiveDeviceProtocolDatas; // 接收到客户端协议报文队列
        /// <summary>
        /// Holds parsed heartbeats waiting to be merged into _mapDeviceDatas. Until
        /// MainWndInitFinish is called, heartbeats build up here together with their semaphore
        /// counts.
        /// </summary>
        private ConcurrentQueue<DeviceData> _receiveDeviceHeartDatas; // 接收到客户端心跳数据队列

        private readonly Thread _ProcessReceivedTerminalDataThread; // 处理接受到客户端数据协议报文线程
        private readonly Thread _stateThread;// 发送请求终端状态数据线程
        private readonly Thread _batchThread; // 用于任务执行
        private readonly Thread _requestLoginThread; // 用于发送请求终端登陆的线程
        private readonly Thread _ProcessTerminalStateThread; // 处理终端状态线程
        private readonly Thread _CheckTerminalStateThread; // 检查终端状态线程
        private readonly Thread _SendLocalIpThread; // 发送服务端IP线程
        /// <summary>
        /// Live device table keyed by MAC string. Every access in this class takes
        /// lock(_mapDeviceDatas). Most getters return new DeviceData copies, but
        /// GetLoginDeviceDataWithUserAndServerIp and GetDeviceDatasByMacs hand out the live
        /// objects.
        /// </summary>
        private readonly Dictionary<string, DeviceData> _mapDeviceDatas;
        private GlobalLogs _globalLogs;
        /// <summary>
        /// Set to _ExitFlag only by DeviceManageClose through Interlocked.Exchange. Each thread
        /// loop checks it with Interlocked.Read at the top of every pass.
        /// </summary>
        private Int64 _Exit; // 程序退出
        private const Int64 _ExitFlag = 1; // 程序运转标记
        private string _upgradeFilePath = "";//升级包路径
        /// <summary>
        /// Public value appended after the '|' in every SetServerSockaddr broadcast, so a change
        /// takes effect at the next 3-second broadcast.
        /// </summary>
        public int broadcastFlag;
        public TerminalTypeManager terminalTypeManager;
        /// <summary>
        /// Stays 0 until MainWndInitFinish sets it to 1. Until then the batch thread polls every
        /// second and the heartbeat thread every 10 ms without doing any work.
        /// </summary>
        private Int64 _mainWndInitFinish; //主窗体初始化完成标志
        private const Int64 _MainWndInitFinishFlag = 1;
        /// <summary>
        /// Set once from NetworkInfo.GetLocalIp in DeviceManageInit.
        /// </summary>
        private string _initializedIP; //用于管理端软件运行过程中获取IP地址变化的用途
        private readonly Thread _monitorIPThread;
        //获取已知终端类型起动等待时间
        private int _waitTerminalStartingUpTime = 50000;
        //成功建立会话连接等待时间
        private int _waitTerminalConnectSessionTime = 5000;
        //建立会话连接与下一台会话连接间隔时间
        private int _ConnectSessionInterval = 2000;
        //记录上一次延迟状态(上线)改变信息触发时间
        private DateTime _lastDeviceOnlineTime = DateTime.Now;
        //记录上一次延迟状态(删除)改变信息触发时间
        private DateTime _lastDeviceDeleteTime = DateTime.Now;
        //Window版本获取
        private WinType _winType;
        /// <summary>
        /// The state thread sends a GetDeviceState poll to every live, non-standby terminal each
        /// time this 5-second period elapses.
        /// </summary>
        private const int _HeartBeatIntervalTime = 5 * 1000; // 心跳时间
        //连续30秒未接收到终端的相应报文，则认为终端网络故障
        private const int _DecideTerminalOfflineAfterNotReceiveDataTime = 30 * 1000;
        //连接会话等待集合
        private HashSet<string> _WaitTerminalReplySessionConnectionSet = new HashSet<string>();

        /// <summary>
        /// Filled in the constructor from the native version call. DeviceManageInit reads it to
        /// choose the session-connect timings.
        /// </summary>
        public WinType CurretnWinType
        {
            get { return _winType; }
            set { _winType = value; }
        }
        /// <summary>
        /// Read-only view of the pause the batch thread takes after each queued remote connection.
        /// DeviceManageInit sets the value from configuration according to the Windows version.
        /// </summary>
        public int ConnectSessionInterval
        {
            get
            {
                return _ConnectSessionInterval;
            }
        }

        #region brief 更新终端状态的相关内容
        /// <summary>
        /// Raised after a device's fields change: login refresh, heartbeat merge, upgrade success
        /// or going offline. Most callers pass a fresh copy made under the lock; the login-refresh
        /// path passes the live map entry itself.
        /// </summary>
        public delegate void UpdateDevice(DeviceData deviceData);
        public event UpdateDevice UpdateDeviceEvent;
        #region brief 更新设备状态
        private void OnUpdateDeviceEvent(DeviceData deviceData)
        {
            if (UpdateDeviceEvent != null)
            {
                UpdateDeviceEvent(deviceData);
            }
        }
        #endregion
        #endregion

        #region brief 更新终端的参数相关内容
        /// <summary>
        /// Raised when a DeviceParameter reply has been attached to a device. The parameter
        /// argument is the parsed object itself, while the device already holds its own copy of it.
        /// </summary>
        public delegate void UpdateDeviceParameter(DeviceData deviceData, DeviceParameter deviceParameter);
        public event UpdateDeviceParameter UpdateDeviceParameterEvent;
        #region brief 更新设备参数
        private void OnUpdateDeviceParameterEvent(DeviceData deviceData, DeviceParameter deviceParameter)
        {
            if (UpdateDeviceParameterEvent != null)
            {
                UpdateDeviceParameterEvent(deviceData, deviceParameter);
            }
        }
        #endregion
        #endregion

        #region brief 关闭终端的相关内容
        /// <summary>
        /// Raised for every dequeued shutdown request, whether or not the terminal confirmed
        /// standby.
        /// </summary>
        public delegate void ShutDownDevice(string strMac);
        public event ShutDownDevice ShutDownDeviceEvent;
        #region brief 关闭设备
        private void OnShutDownDeviceEvent(string strMac)
        {
            if (ShutDownDeviceEvent != null)
            {
                ShutDownDeviceEvent(strMac);
            }
        }
        #endregion
        #endregion

        #region brief 重启终端的相关内容
        /// <summary>
        /// Raised before the restart packet is sent, so the UI is told even when the send fails.
        /// </summary>
        public delegate void RestartDevice(string strMac);
        public event RestartDevice RestartDeviceEvent;
        #region brief 重启设备
        private void OnRestartDeviceEvent(string strMac)
        {
            if (RestartDeviceEvent != null)
            {
                RestartDeviceEvent(strMac);
            }
        }
        #endregion
        #endregion

        #region brief 批量处理结束的相关内容
        /// <summary>
        /// Public so that callers outside the class can also end a batch display. Inside the class
        /// it fires when a per-operation queue becomes empty, after a one-key run and after the
        /// upgrade retry loop.
        /// </summary>
        public delegate void BatchEnd();
        public event BatchEnd BatchEndEvent;
        public void OnBatchEndEvent()
        {
            if (BatchEndEvent != null)
            {
                BatchEndEvent();
            }
        }
        #endregion

        #region brief 批量任务执行中的相关内容
        /// <summary>
        /// Carries progress text for the one-key boot-and-connect flow, already translated through
        /// Language.MapLanguages.
        /// </summary>
        public delegate void UpdateBatchOperation(string str);
        public event UpdateBatchOperation UpdateBatchOperationEvent;
        #region brief 批量操作
        private void OnUpdateBatchOperationEvent(string str)
        {
            if (UpdateBatchOperationEvent != null)
            {
                UpdateBatchOperationEvent(str);
            }
        }
        #endregion
        #endregion

        #region brief 网络异常的相关内容
        /// <summary>
        /// Wired to the NetworkOffEvent of both UDP objects in DeviceManageInit.
        /// </summary>
        public delegate void NetworkAbnormal();
        public event NetworkAbnormal NetworkAbnormalEvent;
        private void OnNetworkAbnormalEvent()
        {
            if (NetworkAbnormalEvent != null)
            {
                NetworkAbnormalEvent();
            }
        }
        #endregion

        #region brief RDP连接终端

        /// <summary>
        /// The result decides whether the terminal gets an OK or an Error reply. With no subscriber
        /// the result is false, and with several subscribers only the last handler's return value
        /// counts.
        /// </summary>
        public delegate bool RdpConnect(string strName, string strPassword, string strMac);
        public event RdpConnect RdpConnectEvent;
        private bool OnRdpConnectEvent(string strName, string strPassword, string strMac)
        {
            return RdpConnectEvent != null && RdpConnectEvent(strName, strPassword, strMac);
        }
        #endregion
        #region brief 管理端软件运行过程中获取IP发生变化
        /// <summary>
        /// Raised only by MonitorIPThreadFunction, and only when the local IP comes back null or
        /// empty. The argument is that empty value.
        /// </summary>
        public delegate void IPChanged(string strNewIP);
        public event IPChanged IPChangedEvent;
        private void OnIPChangedEvent(string strNewIP)
        {
            if (IPChangedEvent != null)
            {
                IPChangedEvent(strNewIP);
            }
        }
        #endregion

        #region brief 终端登陆时域账户的用户名和密码
        /// <summary>
        /// Raised when a terminal asks to log in with a domain user. The MAC is found by matching
        /// the sender's IP against the device table.
        /// </summary>
        public delegate void DomainUserLogin(string strDeviceMac, string strDomainUserName, string strPassword);
        public event DomainUserLogin DomainUserLoginEvent;
        private void OnDomainUserLoginEvent(string strDeviceMac, string strDomainUserName, string strPassword)
        {
            if (DomainUserLoginEvent != null)
            {
                DomainUserLoginEvent(strDeviceMac, strDomainUserName, strPassword);
            }
        }
        #endregion

        /// <summary>
        /// Gate for the batch thread: StartTask opens it whenever work is queued, and WaitTask
        /// closes it when a pass finds every queue empty.
        /// </summary>
        private readonly ManualResetEvent _mreWaitTask = new ManualResetEvent(false); // 用于batchThread线程的待机
        /// <summary>
        /// Builds every queue, thread and socket wrapper but starts nothing. The threads and the
        /// listening sockets are started only by DeviceManageInit.
        /// </summary>
        public DeviceManage(DataBaseInterface dataBaseInterface)
        {
            _deviceDataBsae = new DeviceDataBsae(dataBaseInterface);
            _deviceProtocol = new DeviceProtocol();
            _singleDeviceManage = new UpgradeManage.SingleDeviceManage();
            _udpSendIpServerNetwork = new UdpServerNetwork(2345);
            _udpServerNetwork = new UdpServerNetwork(2346);
            _responseReceiveEvent = new ManualResetEvent(false);
            _exitEvent = new ManualResetEvent(false);
            _SendLocalIpThread = new Thread(SendLocalIpThreadFunction);
            _ProcessReceivedTerminalDataThread = new Thread(ProcessReceivedTerminalDataThreadFunction);
            _stateThread = new Thread(StateThreadFunction);
            _batchThread = new Thread(BatchThreadFunction);
            _requestLoginThread = new Thread(RequestLoginThreadFunction);
            _monitorIPThread = new Thread(MonitorIPThreadFunction);
            _ProcessTerminalStateThread = new Thread(ProcessTerminalStateThreadFunction);
            _CheckTerminalStateThread = new Thread(CheckTerminalStateThreadFunction);
            _receiveTerminalStateSemaphore = new Semaphore(0, _SemaphoreMaximumCount);
            _receiveTerminalDataSemaphore = new Semaphore(0, _SemaphoreMaximumCount);
            _mapDeviceDatas = new Dictionary<string, DeviceData>();
            terminalTypeManager = new TerminalTypeManager(Configuration.GetTerminalType());
            _receiveDeviceProtocolDatas = new  ConcurrentQueue<DeviceProtocolData>();
            _receiveDeviceHeartDatas = new ConcurrentQueue<DeviceData>();
            _getTerminalDataQueue = new ConcurrentQueue<DeviceData>();
            _restartRemoteTerminalQueue = new ConcurrentQueue<DeviceData>();
            _connectRemoteTerminalQueue = new ConcurrentQueue<DeviceData>();
            _delTerminalDataQueue = new ConcurrentQueue<DeviceData>();
            _upgradeTerminalProgramQueue = new ConcurrentQueue<DeviceData>();
            _connectRemoteTerminalByOneKeyQueue = new ConcurrentQueue<DeviceData>();
            _getTerminalParameterQueue = new ConcurrentQueue<DeviceData>();
            _bootTerminalQueue = new ConcurrentQueue<DeviceData>();
            _shutdownTerminalQueue = new ConcurrentQueue<DeviceData>();
            _terminalOnlineQueue = new ConcurrentQueue<DeviceData>();
            _terminalDeleteQueue = new ConcurrentQueue<DeviceData>();
            try
            {
                // Enum.Parse accepts any numeric string, so a number with no named member becomes
                // an unnamed WinType value. WIN_UNKOWN is set only when the native call or the
                // parse throws.
                CurretnWinType = (WinType)Enum.Parse(typeof(WinType), GetWindowVersion().ToString());
            }
            catch (Exception)
            {
				CurretnWinType = WinType.WIN_UNKOWN;
            }
        }

        #region 公共方法
        // 设备管理模块的启动方法
        public bool DeviceManageInit()
        {
            // Reads the settings that depend on configuration, loads the stored devices, wires
            // events, opens the sockets and starts the threads. It returns false on the first step
            // that fails.
            _initializedIP = NetworkInfo.GetLocalIp();

            // The startup wait used by the one-key flow depends on the configured terminal type.
            // X1N and X5N have their own settings, and every other type uses the general one.
            if (terminalTypeManager.GetTerminalType() == DeviceTypeEnum.X1N.ToString())
            {
                _waitTerminalStartingUpTime = Configuration.GetWaitX1NTerminalStartingUpTime();
            }
            else if (terminalTypeManager.GetTerminalType() == DeviceTypeEnum.X5N.ToString())
            {
                _waitTerminalStartingUpTime = Configuration.GetWaitX5NTerminalStartingUpTime();
            }
            else
            {
                _waitTerminalStartingUpTime = Configuration.GetWaitTerminalStartingUpTime();
            }

            // These Windows versions read a separate pair of settings for the time allowed per
            // session connect and for the gap between connects.
            if (CurretnWinType == WinType.SERVER_2008 ||
                CurretnWinType == WinType.SERVER_2008R2 ||
                CurretnWinType == WinType.SERVER_2012 ||
                CurretnWinType == WinType.SERVER_2012R2 ||
                CurretnWinType == WinType.SERVER_2016 ||
                CurretnWinType == WinType.WIN_7)	
            {
                _waitTerminalConnectSessionTime = Configuration.GetWindowsServer2012R2WaitTerminalConnectSessionTime();
                _ConnectSessionInterval = Configuration.GetWindowsServer2012R2ConnectSessionInterval();
            }
            else
            {
                _waitTerminalConnectSessionTime = Configuration.GetWaitTerminalConnectSessionTime();
                _ConnectSessionInterval = Configuration.GetConnectSessionInterval();
            }
                        
            // The stored devices are loaded before any thread starts, so the first state poll and
            // the first login merge already see every known MAC.
            InitDatas();
            // The helper receives the logger reference as it is at this moment, so SetGolbalLogs
            // must have been called before this point for queued upgrades to be logged.
            _singleDeviceManage.SetGolbalLogs(_globalLogs);
            // Handlers are attached before the sockets are opened, so packets and network-off
            // signals that arrive right after opening are not missed.
            _udpSendIpServerNetwork.NetworkOffEvent += OnNetworkAbnormalEvent;
            _udpServerNetwork.UploadDataReceiveEvent += OnDataReceiveEvent;
            _udpServerNetwork.NetworkOffEvent += OnNetworkAbnormalEvent;

            // If the broadcast socket on 2345 cannot be opened, DeviceManageClose sets the exit
            // flag and closes both sockets before the method returns false.
            if (!_udpSendIpServerNetwork.UdpServeNetworkInit(false, false))
            {
                DeviceManageClose();
                return false;
            }
            try
            {
                _SendLocalIpThread.IsBackground = true;
                _SendLocalIpThread.Start();
            }
            catch (Exception)
            {
                DeviceManageClose();
                return false;
            }
            if (!_udpServerNetwork.UdpServeNetworkInit(true, true))
            {
                DeviceManageClose();
                return false;
            }
            // From here on, a thread that fails to start makes the method return false without
            // calling DeviceManageClose. Threads already started keep running until
            // DeviceManageClose is called.
            try
            {
                _batchThread.IsBackground = true;
                _batchThread.Start();
            }
            catch (Exception) { return false; }
            try
            {
                _stateThread.IsBackground = true;
                _stateThread.Start();
            }
            catch (Exception) { return false; }
            try
            {
                _requestLoginThread.IsBackground = true;
                _requestLoginThread.Start();
            }
            catch (Exception) { return false; }
            try
            {
                _monitorIPThread.IsBackground = true;
                _monitorIPThread.Start();
            }
            catch (Exception) { return false; }
            try
            {
                _ProcessTerminalStateThread.IsBackground = true;
                _ProcessTerminalStateThread.Start();
            }
            catch (Exception) { return false; }
            try
            {
                _CheckTerminalStateThread.IsBackground = true;
                _CheckTerminalStateThread.Start();
            }
            catch (Exception) { return false; }
            try
            {
                _ProcessReceivedTerminalDataThread.IsBackground = true;
                _ProcessReceivedTerminalDataThread.Start();
            }
            catch (Exception) { return false; }
            return true;

        }
        /// <summary>
        /// Adds a copy of each stored device whose MAC passes PhysicalAddress.ValidPhysicalAddress.
        /// Because Dictionary.Add throws on a duplicate key and the exception is swallowed, the
        /// first record for a MAC wins, and a second call leaves existing entries untouched.
        /// </summary>
        public void InitDatas()
        {
            // 这个功能的重要性比较低，所以就假定从列表中获得数据是ok的，不执行异常检测了
            List<DeviceData> listDeviceDatas = _deviceDataBsae.GetDevices();
            if (listDeviceDatas == null)
            {
                return;
            }
            foreach (DeviceData deviceData in listDeviceDatas)
            {
                try
                {
                    lock (_mapDeviceDatas)
                    {
                        try
                        {
                            if (PhysicalAddress.ValidPhysicalAddress(deviceData.Mac))
                            {
                                _mapDeviceDatas.Add(deviceData.Mac, new DeviceData(deviceData));
                            }
                        }
                        catch (Exception)
                        {
                            
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion
        #region brief 关闭设备管理模块
        /// <summary>
        /// Shutdown order matters. The exit flag is set first, then both events are set so that
        /// every WaitOne returns at once, then the semaphores are released to wake the two blocked
        /// workers. After that each thread gets up to 500 ms to leave before it is aborted, and the
        /// sockets are closed last.
        /// </summary>
        public void DeviceManageClose()
        {
            // 用于标记程序结束
            Interlocked.Exchange(ref _Exit, _ExitFlag);
            // Setting _exitEvent cuts short every timed wait in the thread loops, and setting
            // _mreWaitTask frees the batch thread if it is parked with no work.
            _exitEvent.Set();
            _mreWaitTask.Set();
            // After waking, each semaphore worker checks _Exit and breaks. The second Release
            // before each of those joins gives another wake-up if the first count was used by a
            // pending item.
            _receiveTerminalDataSemaphore.Release();
            _receiveTerminalStateSemaphore.Release();
            // 1.发送设备地址的的2345端口线程
            try
            {
                // The order of the joins does not matter for correctness, since every thread
                // checks the same exit flag. Each Join uses its own 500 ms timeout, so the method
                // can block for several seconds in total.
                if (!_SendLocalIpThread.Join(500))
                {
                    _SendLocalIpThread.Abort();
                }
            }
            catch (Exception)
            {
            }
            // 2.终端发送状态的线程
            try
            {
                if (!_stateThread.Join(500))
                {
                    _stateThread.Abort();
                }
            }
            catch (Exception)
            {
            }
            // 3.服务端辨认终端是否存在的线程 
            try
            {
                if (!_requestLoginThread.Join(500))
                {
                    _requestLoginThread.Abort();
                }
            }
            catch (Exception)
            {
            }

            // 4.批量处理线程
            try
            {
                if (!_batchThread.Join(500))
                {
                    _batchThread.Abort();
                }
            }
            catch (Exception) 
            {
            }
            // 5.管理端软件运行过程中获取本机IP线程
            try
            {
                if (!_monitorIPThread.Join(500))
                {
                    _monitorIPThread.Abort();
                }
            }
            catch (Exception) 
            {
            }

            // 6.处理终端状态线程
            try
            {
                _receiveTerminalStateSemaphore.Release();
                if (!_ProcessTerminalStateThread.Join(500))
                {
                    _ProcessTerminalStateThread.Abort();
                }
            }
            catch (Exception)
            {
            }

            // 7.检查终端状态线程
            try
            {
                if (!_CheckTerminalStateThread.Join(500))
                {
                    _CheckTerminalStateThread.Abort();
                }
            }
            catch (Exception)
            {
            }
            // 8.处理接收到终端数据协议线程
            try
            {
                _receiveTerminalDataSemaphore.Release();
                if (!_ProcessReceivedTerminalDataThread.Join(500))
                {
                    _ProcessReceivedTerminalDataThread.Abort();
                }
            }
            catch (Exception)
            {
            }
       
            // The sockets are closed only after the threads are stopped, so no loop sends on a
            // closed socket during an orderly exit.
            _udpSendIpServerNetwork.UdpServeNetworkColse();
            _udpServerNetwork.UdpServeNetworkColse();
            Console.Out.Write("DeviceManageClose()\n");
        }
        #endregion
        #region 服务端辨认终端是否存在的函数
        // 发起对终端登陆的请求
        private void RequestDeviceLogin()
        {
            // Builds one login-request packet for the local IP and broadcasts it three times, 100
            // ms apart. Terminals answer with C/DeviceLogin, which the dispatcher routes into the
            // GetTerminalData queue.
            try
            {
                Dictionary<string, string> listIps = new Dictionary<string, string>();
                listIps.Add("1",NetworkInfo.GetLocalIp());
                // 构造数据
                ArrayList datapacks = new ArrayList();
                #region 新协议数据包
                foreach (KeyValuePair<string, string> item in listIps)
                {
                    datapacks.Add(_deviceProtocol.CreateControl_RequestDeviceLogin(item.Value));
                }
                #endregion

                int times = 3;
                while (times-- != 0)
                {
                    foreach (byte[] buffer in datapacks)
                    {
                        _udpSendIpServerNetwork.SendDataPack("255.255.255.255", buffer, buffer.Length);
                    }
                    if (_exitEvent.WaitOne(100))
                    {
                        return;
                    }
                }

            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 分类线程功能
        // 上线线程
        private void RequestLoginThreadFunction()
        {
            // Each round takes about 3.3 s: three broadcasts with 100 ms after each, then a 3000
            // ms wait. Both waits end early on close.
            while (Interlocked.Read(ref _Exit) != _ExitFlag)
            {
                RequestDeviceLogin();
                _exitEvent.WaitOne(3000);
            }
        }

        // 重新升级失败的终端
        private void ProcessUpgradeFailedTerminalTask(ref List<string> upgradeFailedTerminalMacs)
        {
            // 执行上限
            int retriesMax = 10;
            // Retries upgrades for the MACs in the list for at most 10 passes. Only devices that
            // are currently online are tried, and each success is removed from the list and marked
            // NotLogin in the map.
            int retries = 0;
            int interval = 10000;

            if (upgradeFailedTerminalMacs != null)
            {
                // retries++ compares before it increments, so passes run with retries from 0 to 9,
                // which is 10 passes, and the loop stops early once the list is empty.
                while (retries++ < retriesMax && upgradeFailedTerminalMacs.Count > 0)
                {
                    List<string> removeMacs = new List<string>();
                    foreach (string mac in upgradeFailedTerminalMacs)
                    {
                        DeviceData deviceData = GetDeviceDataWithMac(mac);
                        if (deviceData != null && deviceData.IsConnectNetwork)
                        {
                            if(TerminalUpgrade(deviceData, _upgradeFilePath))
                            {
                                removeMacs.Add(deviceData.Mac);
                                DeviceData deviceDataToBeUpdate = null;
                                lock (_mapDeviceDatas)
                                {
                                    DeviceData deviceDataInFact;
                                    if (_mapDeviceDatas.TryGetValue(deviceData.Mac, out deviceDataInFact))
                                    {
                                        deviceDataInFact.DeviceState = DeviceStateEnum.NotLogin;
                                        deviceDataToBeUpdate = new DeviceData(deviceDataInFact);
                                    }
                                }
                                // 通知界面更新
                                if (deviceDataToBeUpdate != null)
                                {
                                    OnUpdateDeviceEvent(deviceDataToBeUpdate);
                                }
                            }
                        }
                    }
                    // 删除升级成功的设备
                    foreach (string mac in removeMacs)
                    {
                        upgradeFailedTerminalMacs.Remove(mac);
                    }

                    // The 10-second pause applies only after a pass that upgraded nothing. For
                    // example, three MACs that stay offline use all 10 passes with about 100 s of
                    // waiting before the error log reports three failures.
                    if (removeMacs.Count == 0)
                    {
                        _exitEvent.WaitOne(interval);
                    }
                }
            }

            // 记录日志
            if (upgradeFailedTerminalMacs.Count > 0)
            {
                LogMsg error = new LogMsg(LogMsgType.ERROR);
                error.AppendContentString("尝试多次重新升级之后，还是失败的终端数量:" + upgradeFailedTerminalMacs.Count.ToString());
                error.AppendContentString(Environment.UserName);
                _globalLogs.FileWrite("Management_logs", "DeviceManage", error);
            }
            // The caller's list is emptied whatever the outcome, and BatchEnd is raised so the UI
            // can leave its progress state.
            upgradeFailedTerminalMacs.Clear();
            OnBatchEndEvent();
        }

        // 批量功能的任务处理
        private void BatchThreadFunction()
        {
            // Each pass handles at most one item from each per-operation queue, in a fixed order.
            // The exceptions are the one-key queue and the notification queues, which are drained
            // completely. A continue in any section skips the remaining sections until the next
            // pass.
            while (Interlocked.Read(ref _Exit) != _ExitFlag)
            {
                //管理端软件未初始化完成，则批量线程处于等待状态
                _mreWaitTask.WaitOne();
                //主界面未初始化完毕，则批量线程处于等待状态
                if (Interlocked.Read(ref _mainWndInitFinish) != _MainWndInitFinishFlag)
                {
                    // While the main window is not ready, queued work is kept and the check is
                    // repeated every second.
                    _exitEvent.WaitOne(1000);
                    continue;
                }
                #region 如果任务队列为空，则转为等待状态
                // When every queue is empty the gate is reset, but this pass still runs through
                // the empty sections. The next pass then blocks on _mreWaitTask until StartTask
                // sets it again.
                if (_getTerminalDataQueue.Count == 0
                    && _restartRemoteTerminalQueue.Count == 0
                    && _connectRemoteTerminalQueue.Count == 0
                    && _delTerminalDataQueue.Count == 0
                    && _upgradeTerminalProgramQueue.Count == 0
                    && _connectRemoteTerminalByOneKeyQueue.Count == 0
                    && _getTerminalParameterQueue.Count == 0
                    && _bootTerminalQueue.Count == 0
                    && _shutdownTerminalQueue.Count == 0)
                {
                    if (_terminalOnlineQueue.Count == 0
                        && _terminalDeleteQueue.Count == 0)
                    {
                        // 没有任务则等待
                        WaitTask();
                    }
                }

                #endregion
                #region 分类处理
                #region 通知界面设备上线
                // Online notifications are coalesced. They are sent when 10 or more are waiting or
                // 500 ms have passed since the last send, otherwise the pass ends here and later
                // sections wait for the next pass.
                if (_terminalOnlineQueue.Count > 0)
                {
                    // The absolute difference is used, so a system clock set backwards still gives
                    // a positive span.
                    TimeSpan deviceOnlineSpan = DateTime.Now > _lastDeviceOnlineTime
                                                ? DateTime.Now - _lastDeviceOnlineTime
                                                : _lastDeviceOnlineTime - DateTime.Now;
                    // For example, 3 devices queued 200 ms after the last send are held back. Once
                    // 500 ms are reached all of them go out together as one AddDeviceEvent list,
                    // and 10 devices queued at once are sent immediately.
                    if (deviceOnlineSpan.TotalMilliseconds < 500 && _terminalOnlineQueue.Count < 10)
                    {
                        //还未达500ms且队列中数量不满10个，则不通知客户端上线
                        continue;
                    }

                    List<DeviceData> listDeviceDatas = new List<DeviceData>();
                    while (_terminalOnlineQueue.Count > 0)
                    {
                        DeviceData deviceData = null;
                        if (_terminalOnlineQueue.TryDequeue(out deviceData) && deviceData != null)
                        {
                            listDeviceDatas.Add(deviceData);
                        }
                    }
                    _lastDeviceOnlineTime = DateTime.Now;
                    OnAddDeviceEvent(listDeviceDatas);
                } 
                #endregion

                #region 1.接收到DeviceLogin后会将远程名放入队列,获取终端数据

                // Merges one DeviceLogin report into the device table. A device already known is
                // marked live and has changed fields saved, while a valid unknown MAC is added to
                // the table, to the database and to the online notification queue.
                if (_getTerminalDataQueue.Count > 0)
                {
                    DeviceData deviceData = null;
                    if (!_getTerminalDataQueue.TryDequeue(out deviceData)
                        || deviceData == null)
                    {
                        continue;
                    }

                    // 检测Ip地址的有效性

                    IPAddress ip;
                    // A report whose IP string does not parse is dropped without touching the
                    // table.
                    if (!IPAddress.TryParse(deviceData.DeviceIp, out ip))
                    {
                        // 放弃这个Ip地址
                        continue;
                    }

                    lock (_mapDeviceDatas)
                    {
                        DeviceData di;
                        if (_mapDeviceDatas.TryGetValue(deviceData.Mac, out di))
                        {
                            // The incoming flag is set to true before the comparison. A known
                            // device that was offline therefore always counts as changed, gets
                            // IsConnectNetwork set to true, is saved and raises UpdateDevice,
                            // unless it is in standby.
                            deviceData.IsConnectNetwork = true;
                            di.LastReceiveDataTime = DateTime.Now;
                            // 已是待机状态或者无需更新数据库时不做处理
                            if (!di.IsStandby &&
                               !((di.DeviceType == deviceData.DeviceType)
                               && (di.HardwareVersions == deviceData.HardwareVersions)
                               && (di.DeviceIp == deviceData.DeviceIp)
                               && (di.LoginServerIp == deviceData.LoginServerIp)
                               && (di.IsConnectNetwork == deviceData.IsConnectNetwork)
                               )
                                )
                            {
                                // 覆盖数据库中的数据
                                if (di.DeviceType != deviceData.DeviceType)
                                {
                                    di.DeviceType = deviceData.DeviceType;
                                }
                                if (di.HardwareVersions != deviceData.HardwareVersions)
                                {
                                    di.HardwareVersions = deviceData.HardwareVersions;
                                }

                                if (di.DeviceIp != deviceData.DeviceIp)
                                {
                                    di.DeviceIp = deviceData.DeviceIp;
                                }

                                if (di.LoginServerIp != deviceData.LoginServerIp)
                                {
                                    di.LoginServerIp = deviceData.LoginServerIp;
                                }

                                if (di.IsConnectNetwork != deviceData.IsConnectNetwork)
                                {
                                    di.IsConnectNetwork = deviceData.IsConnectNetwork;
                                }

                                // 刷新到数据库中
                                _deviceDataBsae.UpdateDevice(di);
                                OnUpdateDeviceEvent(di);
                            }
                        }
                        else
                        {
                            // Only MACs that pass ValidPhysicalAddress are added, so a login from
                            // an unusable address is ignored.
                            if (PhysicalAddress.ValidPhysicalAddress(deviceData.Mac))
                            {
                                deviceData.IsStandby = false;
                                deviceData.IsConnectNetwork = true;
                                // 放入设备间的关系表中
                                DeviceData ddMirror = new DeviceData(deviceData);
                                lock (_mapDeviceDatas)
                                {
                                    // Monitor locks are re-entrant, so this inner lock on the
                                    // already-held _mapDeviceDatas does not block. The map keeps
                                    // the copy, and the original object goes to the database and
                                    // the UI queue.
                                    _mapDeviceDatas.Add(ddMirror.Mac, ddMirror);
                                }
                                //处理剩余事
                                _deviceDataBsae.AddDevice(deviceData);

                                //同步写锁内外，记录顺序的安全操作
                                _terminalOnlineQueue.Enqueue(deviceData);
                            }
                        }
                    }
                }
                #endregion

                #region 远程重启线程
                // The restart event is raised before the packet is sent. BatchEnd fires only when
                // this item was the last one queued.
                if (_restartRemoteTerminalQueue.Count > 0)
                {
                    DeviceData deviceData = null;
                    if (!_restartRemoteTerminalQueue.TryDequeue(out deviceData)
                        || deviceData == null)
                    {
                        continue;
                    }
                    OnRestartDeviceEvent(deviceData.Mac);
                    DeviceRestart(deviceData);
                    if (_restartRemoteTerminalQueue.Count == 0)
                    {
                        OnBatchEndEvent();
                    }
                } 
                #endregion

                #region 远程连接线程
                // The connect is broadcast by MAC, and then the thread waits
                // _ConnectSessionInterval to space out connects. With 5 queued devices and a 2000
                // ms interval, the connects are about 2 s apart.
                if (_connectRemoteTerminalQueue.Count > 0)
                {
                    DeviceData deviceData = null;
                    if (!_connectRemoteTerminalQueue.TryDequeue(out deviceData)
                        || deviceData == null)
                    {
                        continue;
                    }
                    
                    SessionConnectionByMac(deviceData);
                    if (_connectRemoteTerminalQueue.Count == 0)
                    {
                        OnBatchEndEvent();
                    }
                    
                    _exitEvent.WaitOne(_ConnectSessionInterval);
                }
                #endregion

                #region 通知界面设备删除
                // Uses the same 500 ms or 10-item rule as online notifications, but for devices
                // that RmoveDeviceData has already removed.
                if (_terminalDeleteQueue.Count > 0)
                {
                    const int threshold = 500;
                    TimeSpan deviceDeleteSpan = DateTime.Now > _lastDeviceDeleteTime
                                                ? DateTime.Now - _lastDeviceDeleteTime
                                                : _lastDeviceDeleteTime - DateTime.Now;
                    if (deviceDeleteSpan.TotalMilliseconds < threshold && _terminalDeleteQueue.Count < 10)
                    {
                        //还未达500ms且队列中数量不满10个，则不通知客户端删除
                        continue;
                    }

                    List<DeviceData> listDeviceDatas = new List<DeviceData>();
                    while (_terminalDeleteQueue.Count > 0)
                    {
                        DeviceData deviceData = null;
                        if (_terminalDeleteQueue.TryDequeue(out deviceData) && deviceData != null)
                        {
                            listDeviceDatas.Add(deviceData);
                        }
                    }
                    _lastDeviceDeleteTime = DateTime.Now;
                    OnRemoveDeviceEvent(listDeviceDatas);
                }
                #endregion

                #region 移除已知设备
                if (_delTerminalDataQueue.Count > 0)
                {
                    DeviceData deviceData = null;
                    if (!_delTerminalDataQueue.TryDequeue(out deviceData)
                        || deviceData == null)
                    {
                        continue;
                    }
                    //因为通知客户端设备删除是批处理的过程   
                    if (RmoveDeviceData(deviceData))
                    {
                        // RmoveDeviceData returns true whenever it finishes without throwing, so
                        // every device removed this way is queued for a delete notification.
                        _terminalDeleteQueue.Enqueue(deviceData);
                    }
                } 
                #endregion

                #region 升级受控终端程序
                // Upgrades one terminal per pass with the file set through SetUpgradeFilePath. On
                // success the map entry is set to NotLogin and a copy is sent to the UI, and any
                // exception from the upgrade is swallowed.
                if (_upgradeTerminalProgramQueue.Count > 0)
                {
                    DeviceData deviceData = null;
                    if (!_upgradeTerminalProgramQueue.TryDequeue(out deviceData)
                        || deviceData == null)
                    {
                        continue;
                    }

                    try
                    {
                        // With no path set, the item is dequeued without an upgrade, but BatchEnd
                        // still fires once the queue empties.
                        if (_upgradeFilePath != string.Empty)
                        {
                            if (TerminalUpgrade(deviceData, _upgradeFilePath))
                            {
                                DeviceData deviceDataToBeUpdate = null;
                                lock (_mapDeviceDatas)
                                {
                                    DeviceData deviceDataInFact;
                                    if (_mapDeviceDatas.TryGetValue(deviceData.Mac, out deviceDataInFact))
                                    {
                                        deviceDataInFact.DeviceState = DeviceStateEnum.NotLogin;
                                        deviceDataToBeUpdate = new DeviceData(deviceDataInFact);
                                    }
                                }
                                // 通知界面更新
                                if (deviceDataToBeUpdate != null)
                                {
                                    OnUpdateDeviceEvent(deviceDataToBeUpdate);
                                }
                            }
                        }
                    }
                    catch 
                    {
                    }

                    // 根据终端升级成功队列情况，用于控制界面显示升级结束
                    if (_upgradeTerminalProgramQueue.Count == 0)
                    {
                        OnBatchEndEvent();
                    }
                }
                #endregion

                #region 一键远程连接终端
                // Takes every queued device at once, broadcasts the boot pulses, waits for the
                // terminals to start, then connects sessions one by one. Progress text is sent to
                // the UI between steps.
                if (_connectRemoteTerminalByOneKeyQueue.Count > 0)
                {
                    // 提取队列中的信息
                    ArrayList pendDevices = new ArrayList();
                    // Draining stops at the first empty dequeue or null entry. Entries queued
                    // after a null stay for a later pass.
                    while (true)
                    {
                        try
                        {
                            DeviceData deviceData = null;
                            if (!_connectRemoteTerminalByOneKeyQueue.TryDequeue(out deviceData))
                            {
                                break;
                            }
                            if (deviceData == null)
                            {
                                break;
                            }
                            pendDevices.Add(deviceData);
                        }
                        catch
                        {
                            break;
                        }
                    }

                    #region 开机 与 会话控制
                    if (pendDevices.Count != 0)
                    {
                        // The time estimate is pendCount × session wait + startup wait, in
                        // milliseconds. For example, 4 devices, 5000 ms and 50000 ms give 70000;
                        // 70000/60/1000 is 1 by integer division, and +1 shows 2 minutes.
                        Int32 pendCount = pendDevices.Count;
                        // 开始开机
                        Int32 spendTimes = pendCount * _waitTerminalConnectSessionTime + _waitTerminalStartingUpTime;
                        string strDone = Language.MapLanguages["One-key starting now,please wait..."];
                        string strLeft = string.Format(Language.MapLanguages["The operation will be finished in {0} minutes."],
                            (spendTimes / 60 / 1000 + 1));
                        string strFormat = Language.MapLanguages["Progress:{0}/{1}"];
                        OnUpdateBatchOperationEvent(strDone + "\n" + strLeft);
                        // 一键开机
                        AKeyBoot();
                        // If close is signalled during the startup wait, break leaves the thread's
                        // outer while loop, so the batch thread ends at once.
                        if (_exitEvent.WaitOne(_waitTerminalStartingUpTime))
                        {
                            break;
                        }
                        #region 会话控制
                        Int32 counter = 0;
                        foreach (DeviceData pendDevice in pendDevices)
                        {
                            counter++;
                            //重置批量操作执行对话框的等待状态
                            string strProgress = string.Format(strFormat, counter, pendCount);
                            OnUpdateBatchOperationEvent(strDone + "\n" + strLeft + "\n" + strProgress);
                            if (pendDevice != null)
                            {
                                // A connect counts as successful when every broadcast send
                                // succeeds. In that case the device's live entry is taken out of
                                // standby, and a MAC missing from the map throws
                                // KeyNotFoundException, which is ignored.
                                if (SessionConnectionByMac(pendDevice))
                                {
                                    lock (_mapDeviceDatas)
                                    {
                                        try
                                        {
                                            _mapDeviceDatas[pendDevice.Mac].IsStandby = false;
                                        }
                                        catch (Exception)
                                        {
                                            // 放弃对这个Key的访问
                                        }
                                    }
                                }
                            }
                            // 会话控制等待结束
                            _exitEvent.WaitOne(_waitTerminalConnectSessionTime); 
                        }
                        #endregion
                    }

                    #endregion

                    // 通知界面批量操作结束
                    OnBatchEndEvent();
                }
                #endregion

                #region 从已知终端设备获取参数
                // Only the request is sent here. The reply comes later as D/DeviceParameter on the
                // dispatcher thread, so BatchEnd can fire before any parameters arrive.
                if (_getTerminalParameterQueue.Count > 0)
                {
                    // 获取到的参数会异步通知给界面
                    DeviceData deviceData = null;
                    if (!_getTerminalParameterQueue.TryDequeue(out deviceData)
                        || deviceData == null)
                    {
                        continue;
                    }
                    GetDeviceParameter(deviceData);

                    // 根据获取终端参数队列情况，用于控制界面显示参数获取结束
                    if (_getTerminalParameterQueue.Count == 0)
                    {
                        OnBatchEndEvent();
                    }
                } 
                #endregion

                #region 开机功能
                // Boots one terminal per pass. On a confirmed boot its live entry leaves standby,
                // and a MAC no longer in the map is skipped through the caught exception.
                if (_bootTerminalQueue.Count > 0)
                {
                    DeviceData deviceData = null;
                    if (!_bootTerminalQueue.TryDequeue(out deviceData)
                        || deviceData == null)
                    {
                        continue;
                    }
                    if (DeviceBoot(deviceData))
                    {
                        lock (_mapDeviceDatas)
                        {
                            try
                            {
                                _mapDeviceDatas[deviceData.Mac].IsStandby = false;
                            }
                            catch (Exception)
                            {
                                // 放弃对这个Key的访问
                            }
                        }
                    }

                    // 根据开机队列情况，用于控制界面显示批量操作结束
                    if (_bootTerminalQueue.Count == 0)
                    {
                        OnBatchEndEvent();
                    }
                }

                #endregion 

                #region 关机功能

                // Sends the standby packet with status "1". When the terminal answers OK it is
                // marked offline at once rather than waiting for the 30-second timeout, and its
                // standby flag is cleared.
                if (_shutdownTerminalQueue.Count > 0)
                {
                    DeviceData deviceData = null;
                    if (_shutdownTerminalQueue.TryDequeue(out deviceData) && deviceData != null)
                    {

                        if (DeviceStandby(deviceData, "1"))
                        {
                            TerminalOffline(deviceData.Mac);
                            lock (_mapDeviceDatas)
                            {
                                try
                                {
                                    _mapDeviceDatas[deviceData.Mac].IsStandby = false;
                                }
                                catch (Exception)
                                {
                                    // 放弃对这个Key的访问
                                }
                            }
                        }
                        // The shutdown event fires whether or not the terminal confirmed.
                        OnShutDownDeviceEvent(deviceData.Mac);

                        // 根据关机队列情况，用于控制界面显示批量操作结束
                        if (_shutdownTerminalQueue.Count == 0)
                        {
                            OnBatchEndEvent();
                        }
                    }
                } 
                #endregion
                #endregion  
            }
        }

        // 发送服务端IP线程
        private void SendLocalIpThreadFunction()
        {
            // Every 3 seconds it broadcasts the ASCII text C*SetServerSockaddr*, the local IP, '|'
            // and broadcastFlag. For example, local IP A and flag 1 give C*SetServerSockaddr*A|1.
            while (Interlocked.Read(ref _Exit) != _ExitFlag)
            {
                try
                {
                    // 读取机器上的IP地址
                    Dictionary<string, string> listIps = new Dictionary<string, string>();
                    listIps.Add("1", NetworkInfo.GetLocalIp());

                    foreach (KeyValuePair<string, string> item in listIps)
                    {
                        string sendData = "C*SetServerSockaddr*";
                        sendData += item.Value;
                        sendData += "|";
                        sendData += broadcastFlag;
                        byte[] datapack = Encoding.ASCII.GetBytes((sendData));
                        _udpSendIpServerNetwork.SendDataPack("255.255.255.255", datapack, datapack.Length);
                    }
                }
                catch
                {
                }
                _exitEvent.WaitOne(3000);
            }
        }
        // 检查终端状态线程
        private void CheckTerminalStateThreadFunction()
        {
            // Once a second, every live device whose last data is more than 30 s old is marked
            // offline. A terminal that goes silent is therefore dropped between 30 and about 31 s
            // after its last packet.
            while (Interlocked.Read(ref _Exit) != _ExitFlag)
            {
                try
                {

                    List<DeviceData> listDeviceDatas = GetDeviceDatas();

                    DateTime currentTime = DateTime.Now;
                    foreach (DeviceData dt in listDeviceDatas)
                    {
                        if (dt.IsConnectNetwork)
                        {
                            // The check runs on copies from GetDeviceDatas, and TerminalOffline
                            // applies the change to the live entry by MAC. For example, data last
                            // seen 30.5 s ago gives 30500 > 30000, so the device goes offline.
                            if ((currentTime - dt.LastReceiveDataTime).TotalMilliseconds > _DecideTerminalOfflineAfterNotReceiveDataTime)
                            {
                                TerminalOffline(dt.Mac);
                            }
                        }
                    }

                    _exitEvent.WaitOne(1000); // 1秒钟一次			
}
                catch (Exception)
                {
                    _exitEvent.WaitOne(0);
                }
            }
        }

        // 处理终端状态线程
        private void ProcessTerminalStateThreadFunction()
        {
            // Merges heartbeats into the device table. Each semaphore count allows one dequeue,
            // and heartbeats from MACs not in the table are dropped, because only DeviceLogin adds
            // devices.
            while (Interlocked.Read(ref _Exit) != _ExitFlag)
            {
                try
                {
                    // 管理端刚启动后，由于设备初始化未完成，这个过程只执行空操作，但线程始终处在活动状态
                    if (Interlocked.Read(ref _mainWndInitFinish) != _MainWndInitFinishFlag)
                    {
                        _exitEvent.WaitOne(10);
                        continue;
                    }
                    // 线程被信号量唤醒后继续执行，否则处在等待状态
                    _receiveTerminalStateSemaphore.WaitOne();
                    // After a close wakes the semaphore, the loop ends without reading any queued
                    // heartbeat.
                    if (Interlocked.Read(ref _Exit) == _ExitFlag)
                    {
                        break;
                    }
                    DeviceData deviceData;
                    if (!_receiveDeviceHeartDatas.TryDequeue(out deviceData))
                    {
                        continue;
                    }

                    // 服务端对各端的管理，应该以设备的Mac地址为准可查阅设备资料
                    bool needUpdateDatabase = false;
                    bool isOnlyLoginUserChange = false;
                    DeviceData deviceDataToBeUpdate = null;

                    lock (_mapDeviceDatas)
                    {
                        DeviceData deviceDataInFact;
                        if (_mapDeviceDatas.TryGetValue(deviceData.Mac, out deviceDataInFact))
                        {
                            // Nothing changes, and no event is raised, when IsSameData reports the
                            // heartbeat matches the stored entry.
                            if (!deviceData.IsSameData(deviceDataInFact))
                            {
                                // LastLoginUserName changes only on a non-empty new login name, so
                                // a logout leaves the last user in place. Only that change, or a
                                // device-name change, is written to the database.
                                if (!string.IsNullOrEmpty(deviceData.LoginUserName)
                                    && (deviceDataInFact.LastLoginUserName.CompareTo(deviceData.LoginUserName) != 0))
                                {
                                    deviceDataInFact.LastLoginUserName = deviceData.LoginUserName;
                                    needUpdateDatabase = true;
                                }

                                if (deviceDataInFact.LoginUserName != deviceData.LoginUserName)
                                {
                                    deviceDataInFact.LoginUserName = deviceData.LoginUserName;
                                }

                                // An empty reported name never overwrites the stored one.
                                // LoginUserName, DeviceState, IsConnectNetwork and
                                // LastReceiveDataTime are updated in memory only.
                                if (deviceData.DeviceName.Length!=0 && deviceDataInFact.DeviceName.CompareTo(deviceData.DeviceName) != 0)
                                {
                                    deviceDataInFact.DeviceName = deviceData.DeviceName;
                                    isOnlyLoginUserChange = true;
                                }

                                if (deviceData.DeviceState != deviceDataInFact.DeviceState)
                                {
                                    deviceDataInFact.DeviceState = deviceData.DeviceState;
                                }
                                deviceDataInFact.IsConnectNetwork = true;

                                deviceDataInFact.LastReceiveDataTime = deviceData.LastReceiveDataTime;
                                //因修改了属性需要通知客户端，这里重新产生一份副本避免下次数据对比出错
                                deviceDataToBeUpdate = new DeviceData(deviceDataInFact);
                            }
                        }
                    }
                    if (deviceDataToBeUpdate != null)
                    {
                        // The database write happens outside the lock, from the copy. UpdateDevice
                        // is raised for every detected change, saved or not.
                        if (needUpdateDatabase || isOnlyLoginUserChange)
                        {
                            _deviceDataBsae.UpdateDevice(deviceDataToBeUpdate);
                        }

                        OnUpdateDeviceEvent(deviceDataToBeUpdate);
                    }
                }
                catch (Exception)
                {
                    _exitEvent.WaitOne(100);
                }
            }
        }

        // 向终端发送状态数据线程
        private void StateThreadFunction()
        {
            // 在终端没有运行本地程序的情况下需要重复发送IP地址
            byte[] data = _deviceProtocol.CreateControl_GetDeviceState_DataPack();
            // The poll packet is built once before the loop and sent to each live, non-standby
            // device. Standby and offline devices get no poll and are brought back by DeviceLogin.
            while (Interlocked.Read(ref _Exit) != _ExitFlag)
            {
                try
                {
                    DateTime startTime = DateTime.Now; // 记录开始时间
                    List<DeviceData> listDeviceDatas = GetDeviceDatas();
                    foreach (DeviceData dt in listDeviceDatas)
                    {
                        if (!dt.IsStandby)
                        {
                            if (dt.IsConnectNetwork)
                            {
                                _udpServerNetwork.SendDataPack(dt.DeviceIp, data, data.Length);
                            }
                        }
                    }
                    TimeSpan span = DateTime.Now - startTime;
                    if (span.Milliseconds > _HeartBeatIntervalTime)
                    {
                        continue;
                    }
                    // The pause between rounds is taken on _exitEvent, so close wakes this thread
                    // at once.
                    _exitEvent.WaitOne((_HeartBeatIntervalTime - span.Milliseconds));
                }
                catch (Exception)
                {
                    _exitEvent.WaitOne(10);
                }
            }
        }

        //管理端软件运行过程中获取本机IP线程
        private void MonitorIPThreadFunction()
        {
            // Every 10 seconds it reads the local IP. A null or empty result raises IPChanged with
            // that value and then ends this thread, while a change to another non-empty IP is not
            // reported.
            while (Interlocked.Read(ref _Exit) != _ExitFlag)
            {
                //每10秒取本机IP地址，若获取不到则通知
                
                string strcurrentIP = NetworkInfo.GetLocalIp();
                if (string.IsNullOrEmpty(strcurrentIP))
                {
                    OnIPChangedEvent(strcurrentIP);
                    return;
                }

                _exitEvent.WaitOne(10000);
                
            }

        }
        // 处理接收到终端数据协议线程
        private void ProcessReceivedTerminalDataThreadFunction()
        {
            // Dispatches parsed packets by Order letter and Key: C for terminal requests, R for
            // responses and D for data. Each semaphore count allows one dequeue, and an exception
            // in any handler costs a 10 ms pause before the next packet.
            while (Interlocked.Read(ref _Exit) != _ExitFlag)
            {
                try
                {
                    // 线程被信号量唤醒后继续执行，否则处在等待状态
                    _receiveTerminalDataSemaphore.WaitOne();
                    // Close is detected right after waking, so packets still queued at exit are
                    // not processed.
                    if (Interlocked.Read(ref _Exit) == _ExitFlag)
                    {
                        break;
                    }
                    DeviceProtocolData protocolData;
                    if (!_receiveDeviceProtocolDatas.TryDequeue(out protocolData))
                    {
                        continue;
                    }

                    // The receive callback already drops packets that fail these checks, so this
                    // is a second check for anything that reaches the queue by another route.
                    if (protocolData == null || !protocolData.IsReceiveOk)
                    {
                        continue;
                    }
                    // 对与接受到的数据进行分析
                    string strIp = protocolData.Ip;
                    //4.0 控制指令        
                    if (protocolData.Order.Equals("C"))
                    {
                        //4.0.0终端登录请求
                        if (protocolData.Key.Equals("DeviceLogin"))
                        {
                            // A login with a usable MAC is queued for merging and answered with OK
                            // right away, before the batch thread merges it.
                            List<DeviceData> listDeviceData = new List<DeviceData>();
                            DeviceData device = _deviceProtocol.StringToDeviceData(protocolData.Value);
                            if (device != null
                                && device.Mac != "00:00:00:00:00:00"
                                && PhysicalAddress.ValidPhysicalAddress(device.Mac))
                            {
                                listDeviceData.Add(device);
                                RemoteTerminalFunc(BatchOperationEnum.GetTerminalData, listDeviceData);

                                // 回送OK指令
                                byte[] data = _deviceProtocol.CreateResponse_Ok_DataPack();
                                _udpServerNetwork.SendDataPack(strIp, data, data.Length);
                            }
                        }
                        //4.0.1域账户登录请求
                        else if (protocolData.Key.Equals("RequestLoginWithUserName"))
                        {
                            // The domain login parses the user name and password and maps the
                            // sender IP to a MAC. If the IP matches no known device, the request
                            // is dropped without a reply.
                            string username = string.Empty;
                            string password = string.Empty;
                            if (!_deviceProtocol.StringToDomainUserData(protocolData.Value, ref username, ref password))
                            {
                                continue;
                            }
                            string mac = GetDeviceMacByIp(protocolData.Ip);
                            if (mac == string.Empty)
                            {
                                continue;
                            }
                            OnDomainUserLoginEvent(mac, username,password);
                        }
                        //4.7 客户端请求远程连接
                        else if (protocolData.Key.Equals("RDPConnect"))
                        {
                            // 控制端请求将RDP客户端连接到远程的服务器
                            string[] strAccessPassport = _deviceProtocol.StringToStrings(protocolData.Value);

                            // The value must split into at least three fields: user, password and
                            // MAC. Fewer fields throw IndexOutOfRangeException, which the outer
                            // catch absorbs, and then no reply is sent.
                            byte[] data;
                            if (OnRdpConnectEvent(strAccessPassport[0], strAccessPassport[1], strAccessPassport[2]))
                            {
                                data = _deviceProtocol.CreateResponse_Ok_DataPack();
                                _udpServerNetwork.SendDataPack(strIp, data, data.Length);
                            }
                            else
                            {
                                data = _deviceProtocol.CreateResponse_Error_DataPack("");
                                _udpServerNetwork.SendDataPack(strIp, data, data.Length);
                            }
                        }
						else if (protocolData.Key.Equals("UpgradeFailed"))
                        {
                            // 终端报告升级失败，重新发起升级
                            string[] strAccessPassport = _deviceProtocol.StringToStrings(protocolData.Value);

                            Trace.WriteLine("UpgradeFailed:" + protocolData.Value + "TCP获取的IP:" + strIp);
                            // An upgrade-failure report must have exactly two fields. The OK reply
                            // goes out before the upgrade starts, and a report with another count
                            // gets an Error reply instead.
                            if (strAccessPassport.Length == 2)
                            {
                                // 回送OK指令
                                byte[] data = _deviceProtocol.CreateResponse_Ok_DataPack();
                                _udpServerNetwork.SendDataPack(strIp, data, data.Length);
                                var retryUpgrade = new UpgradeManage.SingleDeviceManage();
                                retryUpgrade.SetGolbalLogs(_globalLogs);
                                // The upgrade runs synchronously on this dispatcher thread with a
                                // new helper. It uses the first name from GetUpgradeFileName,
                                // prefixed with D:\, and every other packet waits until it
                                // returns.
                                retryUpgrade.ClientUpgrade(strIp, @"D:\" + terminalTypeManager.GetUpgradeFileName()[0]);
                            }
                            else // 回送参数错误
                            {
                                byte[] data = _deviceProtocol.CreateResponse_Error_DataPack("参数错误");
                                _udpServerNetwork.SendDataPack(strIp, data, data.Length);
                            }
                        }
                    }
                    //4.1终端响应
                    else if (protocolData.Order.Equals("R"))
                    {
                        //4.1.0 OK
                        if (protocolData.Key.Equals("OK"))
                        {
                            // The flag is set before the event, so a command woken by Set always
                            // reads true.
                            _isOk = true;
                            _responseReceiveEvent.Set();
                        }
                        //4.1.1接收会话连接应答
                        else if (protocolData.Key=="ACK")
                        {
                            // An ACK value such as SessionConnectionByMac|m removes m from the
                            // wait set. Values without exactly one '|' or with another first part
                            // are ignored.
                            string[] strAckInfo = protocolData.Value.Split(new Char[] { '|' });
                            if (strAckInfo.Length == 2)
                            {
                                if (strAckInfo[0]=="SessionConnectionByMac")
                                {
                                    lock (_WaitTerminalReplySessionConnectionSet)
                                    {
                                        _WaitTerminalReplySessionConnectionSet.Remove(strAckInfo[1]);
                                    }
                                }
                            }
                        }
                    }
                    //4.2 数据协议
                    else if (protocolData.Order.Equals("D"))
                    {
                        //4.2.0 终端心跳数据
                        if (protocolData.Key.Equals("DeviceState"))
                        {
                            // A heartbeat is passed to the state thread only if its MAC is not the
                            // all-zero string and passes ValidPhysicalAddress.
                            DeviceData deviceDataRecv = _deviceProtocol.StringToDeviceStateData(protocolData.Value);


                            if (deviceDataRecv != null)
                            {
                                if (deviceDataRecv.Mac == "00:00:00:00:00:00" || !PhysicalAddress.ValidPhysicalAddress(deviceDataRecv.Mac))
                                {
                                    // 无效的MAC地址
                                    Trace.WriteLine(strIp + "\t" + protocolData.Value);
                                }
                                else
                                {
                                    // 压入协议队列
                                    _receiveDeviceHeartDatas.Enqueue(deviceDataRecv);
                                    // The enqueue comes before the Release, so the woken state
                                    // thread always finds the item this count stands for.
                                    _receiveTerminalStateSemaphore.Release();
                                }
                            }
                        }
                        //4.2.1设备参数
                        else if (protocolData.Key.Equals("DeviceParameter"))
                        {
                            // The parsed parameters are matched by the MAC inside the reply when
                            // it has one. Otherwise they go to the first live device with the
                            // sender's IP.
                            _deviceParameter = _deviceProtocol.StringToDeviceParameter(protocolData.Value);
                            if (_deviceParameter != null)
                            {
                                if (!string.IsNullOrEmpty(_deviceParameter.MAC))
                                {
                                    UpdateDeviceParameterByMac(_deviceParameter.MAC, _deviceParameter);
                                }
                                else
                                {
                                    // 终端未写入MAC地址采用旧逻辑
                                    UpdateDeviceParameterByIp(protocolData.Ip, _deviceParameter);
                                }

                                Trace.WriteLine("DeviceParameter:" + protocolData.Value);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    _exitEvent.WaitOne(10);
                }
            }
        }

        // 向接受到数据的协议包压入信号量
        private void OnDataReceiveEvent(string strIp, byte[] bytes)
        {
            // Runs on the UDP receive path. It parses the bytes and queues only packets marked
            // IsReceiveOk, and any exception drops that packet.
            try
            {
                DeviceProtocolData protocolData = _deviceProtocol.DataAnalysis(strIp, bytes, bytes.Length);
                if (protocolData == null || !protocolData.IsReceiveOk)
                {
                    return;
                }
                // The item is queued before the semaphore is released, so the dispatcher never
                // wakes to an empty queue for this packet.
                _receiveDeviceProtocolDatas.Enqueue(protocolData);
                _receiveTerminalDataSemaphore.Release();
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region 批量处理功能
        /// <summary>
        /// The upgrade helper captures this reference during DeviceManageInit, so call this first.
        /// </summary>
        public void SetGolbalLogs(GlobalLogs g)
        {
            _globalLogs = g;
        }
        // 远程任务统一入口
        public bool RemoteTerminalFunc(BatchOperationEnum boe, List<DeviceData> deviceDatas)
        {
            // Returns false only for a null or empty list. Any other list is queued under the
            // chosen operation, the batch thread is woken and true is returned, even for an
            // operation value with no case.
            if (deviceDatas == null || deviceDatas.Count == 0)
            {
                return false;
            }
            switch (boe)
            {
                // Skips a device whose MAC is already waiting in the queue. For example, a refresh
                // followed at once by a batch upgrade queues the terminal only once. Enumerating a
                // ConcurrentQueue gives a snapshot, so items added during the scan are not seen.
                case BatchOperationEnum.GetTerminalData:
                    foreach (DeviceData deviceData in deviceDatas)
                    {
                        // 解决多次通过不同的方式获取设备数据队列,导致同一台设备入队列多次，比如在单个升级的时候点击刷新，
                        // 然后马上点击批量升级，如果此时队列中还有对应设备，则不再入队列
                        bool isContain = false;
                        foreach (DeviceData dat in _getTerminalDataQueue)
                        {
                            if (dat != null && dat.Mac.Equals(deviceData.Mac))
                            {
                                isContain = true;
                                break;
                            }
                        }
                        if (isContain)
                        {
                            isContain = false;
                        }
                        else
                        {
                            _getTerminalDataQueue.Enqueue(deviceData);
                        }
                    }
                    StartTask();
                    break;
                case BatchOperationEnum.ConnectRemoteTerminal:
                    foreach (DeviceData deviceData in deviceDatas)
                    {
                        _connectRemoteTerminalQueue.Enqueue(deviceData);
                    }
                    StartTask();
                    break;
                case BatchOperationEnum.RestartRemoteTerminal:
                    foreach (DeviceData deviceData in deviceDatas)
                    {
                        _restartRemoteTerminalQueue.Enqueue(deviceData);
                    }
                    StartTask();
                    break;
                case BatchOperationEnum.DelTerminalData:
                    foreach (DeviceData deviceData in deviceDatas)
                    {
                        _delTerminalDataQueue.Enqueue(deviceData);
                    }
                    StartTask();
                    break;
                case BatchOperationEnum.UpgradeTerminalProgram:
                    foreach (DeviceData deviceData in deviceDatas)
                    {
                        _upgradeTerminalProgramQueue.Enqueue(deviceData);
                    }
                    StartTask();
                    break;
                case BatchOperationEnum.ConnectRemoteTerminalByOneKey:
                    foreach (DeviceData deviceData in deviceDatas)
                    {
                        _connectRemoteTerminalByOneKeyQueue.Enqueue(deviceData);
                    }
                    StartTask();
                    break;
                case BatchOperationEnum.GetTerminalParameter:
                    foreach (DeviceData dd in deviceDatas)
                    {
                        // 如果该终端已经在队列中，则不继续添加该终端
                        bool isExistInGetTerminalParameterQueue = false;
                        // The same MAC check keeps one parameter request per terminal in the
                        // queue. A queued null entry would throw here, because dat is not
                        // null-checked.
                        foreach (DeviceData dat in _getTerminalParameterQueue)
                        {
                            if (dat.Mac.Equals(dd.Mac))
                            {
                                isExistInGetTerminalParameterQueue = true;
                                break;
                            }
                        }
                        if (isExistInGetTerminalParameterQueue)
                        {
                            isExistInGetTerminalParameterQueue = false;
                        }
                        else
                        {
                            _getTerminalParameterQueue.Enqueue(dd);
                        }
                    }
                    StartTask();
                    break;
                case BatchOperationEnum.BootTerminal:
                    foreach (DeviceData deviceData in deviceDatas)
                    {
                        _bootTerminalQueue.Enqueue(deviceData);
                    }
                    StartTask();
                    break;
                case BatchOperationEnum.ShutdownTerminal:
                    foreach (DeviceData deviceData in deviceDatas)
                    {
                        _shutdownTerminalQueue.Enqueue(deviceData);
                    }
                    StartTask();
                    break;
            }
            return true;
        }
        #endregion
        #region brief 获取相关信息
        // 在_mapDeviceDatas是否有这样的MAC地址
        public bool IsContainsDMac(string strMac)
        {
            // A copy of the table is made under the lock and the key is looked up in the copy. The
            // result equals a direct ContainsKey on the table.
            bool bResult = false;
            try
            {
                lock (_mapDeviceDatas)
                {
                    Dictionary<string, DeviceData> mapDeviceDatas = new Dictionary<string, DeviceData>(_mapDeviceDatas);
                    if (mapDeviceDatas.ContainsKey(strMac))
                    {
                        bResult = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return bResult;
        }
        // 取得在MAC地址列表中的终端数据的复制
        public DeviceData GetDeviceDataWithMac(string strMac)
        {
            // Returns an independent copy, so the caller's edits do not reach the table. A MAC
            // that is null or missing throws inside the try, and the method returns null.
            if (strMac == string.Empty)
            {
                return null;
            }
            try
            {
                lock (_mapDeviceDatas)
                {
                    return new DeviceData(_mapDeviceDatas[strMac]);
                }
            }
            catch (Exception)
            {
                // 未知异常处理
            }
            return null;
        }
        // 设置Mac地址对应的设备指针
        public void SetDeviceDataWithMac(string strMac, DeviceData dd)
        {
            // Stores the caller's object itself, replacing any entry. Later changes to that object
            // are seen by every thread that reads the table.
            lock (_mapDeviceDatas)
            {
                _mapDeviceDatas[strMac] = dd;
            }
        }
        //根据登陆的用户和服务器IP获得DeviceData
        public DeviceData GetLoginDeviceDataWithUserAndServerIp(string strUser, string strServerIp)
        {
            // Matches the login user name without regard to case and the server IP exactly, and
            // returns the first matching live entry in dictionary order. A null LoginUserName on
            // any entry checked before a match throws NullReferenceException.
            lock (_mapDeviceDatas)
            {
                foreach (var key in _mapDeviceDatas.Keys)
                {
                    if ((strUser.ToLower() == _mapDeviceDatas[key].LoginUserName.ToLower()) && (strServerIp == _mapDeviceDatas[key].LoginServerIp))
                    {
                        return _mapDeviceDatas[key];
                    }
                }
            }
            return null;
        }
        // 格式化Devices
        public List<DeviceData> GetDeviceDatas()
        {
            // Returns copies of all entries, so callers can walk the result without holding the
            // lock. If copying throws, the list holds only the entries copied before the error.
            List<DeviceData> listDeviceDatas = new List<DeviceData>();
            try
            {
                lock (_mapDeviceDatas)
                {
                    Dictionary<string, DeviceData> mapDeviceDatas = new Dictionary<string, DeviceData>(_mapDeviceDatas);
                    foreach (KeyValuePair<string, DeviceData> dd in mapDeviceDatas)
                    {
                        listDeviceDatas.Add(new DeviceData(dd.Value));
                    }
                }
            }
            catch (Exception)
            {
            }
            return listDeviceDatas;
        }
        // 判定是否含有不需要控制类型的终端
        public bool ContainsUnexpectedOnlineTerminal(List<string> listType)
        {
            // True as soon as one online device has a non-null DeviceType that appears in
            // listType. Offline devices are never counted.
            bool error = false;
            if (_mapDeviceDatas != null)
            {
                lock (_mapDeviceDatas)
                {
                    foreach (KeyValuePair<string, DeviceData> deviceData in _mapDeviceDatas)
                    {
                        if (deviceData.Value.IsConnectNetwork && deviceData.Value.DeviceType != null && listType.Contains(deviceData.Value.DeviceType))
                        {
                            error = true;
                            break;
                        }
                    }
                }
            }
            return error;
        }

        // 设置升级文件路径
        public void SetUpgradeFilePath(string path)
        {
            // Read by the upgrade queue and the retry loop. An empty string makes the upgrade
            // queue skip its items.
            _upgradeFilePath = path;
        }

        // 判断是否存在可以至少发起会话连接的终端
        public bool ExistNetworkTerminal()
        {
            // True when at least one device in the table is marked IsConnectNetwork.
            bool existNetworkClient = false;
            try
            {
                if (_mapDeviceDatas != null)
                {
                    lock (_mapDeviceDatas)
                    {
                        foreach (KeyValuePair<string, DeviceData> deviceData in _mapDeviceDatas)
                        {
                            if (deviceData.Value.IsConnectNetwork)
                            {
                                existNetworkClient = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return existNetworkClient;
        }
        // 批量会话连接的时候设置等待终端会话连接回应
        public void StartWaitTerminalReplySessionConnection(List<string> macs)
        {
            // Replaces the wait set with the given MACs. Each ACK removes one MAC, so after the
            // batch GetWaitTerminalReplySessionConnectionMacs returns the terminals that never
            // answered.
            lock (_WaitTerminalReplySessionConnectionSet)
            {
                _WaitTerminalReplySessionConnectionSet.Clear();
                foreach (string mac in macs)
                {
                    _WaitTerminalReplySessionConnectionSet.Add(mac);
                }
            }
        }
        // 批量会话连接的时候获取连接失败的终端
        public void GetWaitTerminalReplySessionConnectionMacs(ref List<string> macs)
        {
            // Appends to the caller's list without clearing it first. The list must not be null.
            lock (_WaitTerminalReplySessionConnectionSet)
            {
                macs.AddRange(_WaitTerminalReplySessionConnectionSet);
            }
        }
        #endregion
        #region brief 具体的操作函数
        // 关机
        private bool DeviceShutdown(DeviceData deviceData)
        {
            // Sends the shutdown command and waits up to 1 s for any OK. An OK that arrives
            // between the send and the Reset leaves _isOk true, so the call still succeeds but
            // waits the full second.
            byte[] data = _deviceProtocol.CreateControl_DeviceShutdown_DataPack();
            _isOk = false;
            if (!_udpServerNetwork.SendDataPack(deviceData.DeviceIp, data, data.Length))
            {
                return false;
            }
            _responseReceiveEvent.Reset();
            _responseReceiveEvent.WaitOne(1000);
            return _isOk;
        }
        // 待机/关机控制
        private bool DeviceStandby(DeviceData deviceData, string strStatus)
        {
            // The status string is passed into the packet unchanged. This class uses "0" for the
            // one-key broadcast, "1" for shutdown and "2" for boot.
            byte[] data = _deviceProtocol.CreateControl_DeviceStandby_DataPack(strStatus);

            LogMsg devicStandbyRecored = null;

            _isOk = false;
            if (!_udpServerNetwork.SendDataPack(deviceData.DeviceIp, data, data.Length))
            {
                devicStandbyRecored = new LogMsg(LogMsgType.ERROR);
                devicStandbyRecored.AppendContentString(Language.MapLanguages["Require to turn off a terminal"]);
                devicStandbyRecored.AppendContentString(deviceData.DeviceName);
                devicStandbyRecored.AppendContentString(deviceData.DeviceIp);
                devicStandbyRecored.AppendContentString(Environment.UserName);
                _globalLogs.FileWrite("Management_logs", "DeviceManage", devicStandbyRecored);

                return false;
            }
            
            // The operation record is written after the wait whether or not an OK arrived. Only
            // the return value shows the reply.
            _responseReceiveEvent.Reset();
            _responseReceiveEvent.WaitOne(1000);


            devicStandbyRecored = new LogMsg(LogMsgType.OPERATION_RECORD);
            devicStandbyRecored.AppendContentString(Language.MapLanguages["Require to turn off a terminal"]);
            devicStandbyRecored.AppendContentString(deviceData.DeviceName);
            devicStandbyRecored.AppendContentString(deviceData.DeviceIp);
            devicStandbyRecored.AppendContentString(Environment.UserName);
            _globalLogs.FileWrite("Management_logs", "DeviceManage", devicStandbyRecored);
            
            return _isOk;
        }
        // 重启机器 
        private bool DeviceRestart(DeviceData deviceData)
        {

            // Same pattern as the shutdown command, but the wait for an OK is only 500 ms, and a
            // send failure is logged as an error.
            byte[] data = _deviceProtocol.CreateControl_DeviceRestart_DataPack();
            LogMsg devicRestartRecored = null;
            _isOk = false;
            if (!_udpServerNetwork.SendDataPack(deviceData.DeviceIp, data, data.Length))
            {
                devicRestartRecored = new LogMsg(LogMsgType.ERROR);
                devicRestartRecored.AppendContentString(Language.MapLanguages["Require to restart the terminal"]);
                devicRestartRecored.AppendContentString(deviceData.DeviceName);
                devicRestartRecored.AppendContentString(deviceData.DeviceIp);
                devicRestartRecored.AppendContentString(Environment.UserName);
                _globalLogs.FileWrite("Management_logs", "DeviceManage", devicRestartRecored);
                return false;
            }
            _responseReceiveEvent.Reset();
            _responseReceiveEvent.WaitOne(500);

            devicRestartRecored = new LogMsg(LogMsgType.OPERATION_RECORD);
            devicRestartRecored.AppendContentString(Language.MapLanguages["Require to restart the terminal"]);
            devicRestartRecored.AppendContentString(deviceData.DeviceName);
            devicRestartRecored.AppendContentString(deviceData.DeviceIp);
            devicRestartRecored.AppendContentString(Environment.UserName);
            _globalLogs.FileWrite("Management_logs", "DeviceManage", devicRestartRecored);
            return _isOk;
        }

        // 设备登陆
        private bool SessionConnection(DeviceData deviceData)
        {
            // 会话连接成功后，服务端保持的信息
            deviceData.LoginUserName = deviceData.UserName;
            
            // 创建段

            byte[] data = _deviceProtocol.CreateControl_SessionConnection_DataPack(deviceData.LoginUserName, deviceData.Password);

            // The loop makes at most two attempts: when i reaches 2 it returns false. For example,
            // no reply to the first send and an OK to the second gives true.
            for (int i = 0; i < 3; ++i)
            {
                if (i >= 2)
                {
                    return false;
                }
                _isOk = false;
                LogMsg sessionControlRecored = null;
                if (!_udpServerNetwork.SendDataPack(deviceData.DeviceIp, data, data.Length))
                {
                    sessionControlRecored = new LogMsg(LogMsgType.ERROR);
                    sessionControlRecored.AppendContentString(Language.MapLanguages["Connect Session"]);
                    sessionControlRecored.AppendContentString(deviceData.UserName);
                    sessionControlRecored.AppendContentString(Environment.UserName);
                    _globalLogs.FileWrite("Management_logs", "DeviceManage", sessionControlRecored);
                    return false;
                }
                
                _responseReceiveEvent.Reset();
                _responseReceiveEvent.WaitOne(1000);
                if (_isOk)
                {
                    LogMsg sessionControl = null;
                    sessionControl = new LogMsg(LogMsgType.OPERATION_RECORD);
                    sessionControl.AppendContentString(Language.MapLanguages["Connect Session"]);
                    sessionControl.AppendContentString(deviceData.UserName);
                    sessionControl.AppendContentString(Environment.UserName);
                    _globalLogs.FileWrite("Management_logs", "DeviceManage", sessionControl);
                    return _isOk;
                }
            }
            return false;
        }

        // Mac设备登录
        public bool SessionConnectionByMac(DeviceData deviceData)
        {
            // 新版本的Mac登陆指令用到的是登陆名
            // 会话连接成功后，服务端保持的信息
            deviceData.LoginUserName = deviceData.UserName;
            // Sets LoginUserName from UserName on the object passed in, which in the batch paths
            // is the queued item rather than the table entry.
            byte[] data = _deviceProtocol.CreateControl_SessionConnectionByMac_DataPack(deviceData.ServerIp, deviceData.Mac, deviceData.LoginUserName, deviceData.Password);
            int times = 0;
            // Broadcasts the same connect packet three times without waiting for replies, and
            // returns true unless a send fails. Replies are counted through the ACK wait set
            // instead.
            for (times = 0; times < 3; ++times)
            {
                _isOk = false;
                LogMsg sessionControlRecored = null;
                if (!_udpSendIpServerNetwork.SendDataPack("255.255.255.255", data, data.Length))
                {
                    sessionControlRecored = new LogMsg(LogMsgType.ERROR);
                    sessionControlRecored.AppendContentString(Language.MapLanguages["Connect Session"]);
                    sessionControlRecored.AppendContentString(deviceData.DeviceName);
                    sessionControlRecored.AppendContentString(Environment.UserName);
                    _globalLogs.FileWrite("Management_logs", "SessionControl", sessionControlRecored);
                    return false;
                }
                // 消息接收已经交由线程完成处理，控制线程不是必须等待一个回复消息。
                LogMsg sessionControl = null;
                sessionControl = new LogMsg(LogMsgType.OPERATION_RECORD);
                sessionControl.AppendContentString(Language.MapLanguages["Connect Session"]);
                sessionControl.AppendContentString(deviceData.DeviceName);
                sessionControl.AppendContentString(Environment.UserName);
                _globalLogs.FileWrite("Management_logs", "SessionControl", sessionControl);
            }
            return true;
        }

        // 删除已知设备
        public bool RmoveDeviceData(DeviceData deviceData)
        {
            // Logs the deletion, removes the MAC from the database and then from the table. A MAC
            // that is not in the table is skipped silently.
            LogMsg rmoveDeviceDataRecoded = null;
            rmoveDeviceDataRecoded = new LogMsg(LogMsgType.INFO);
            rmoveDeviceDataRecoded.AppendContentString(Language.MapLanguages["Delete Terminal"]);
            rmoveDeviceDataRecoded.AppendContentString(deviceData.DeviceName + " " + deviceData.Mac);
            rmoveDeviceDataRecoded.AppendContentString(Environment.UserName);
            _globalLogs.FileWrite("Management_logs", "DeviceManage", rmoveDeviceDataRecoded);
            // 数据库删除
            _deviceDataBsae.RemoveDevice(deviceData.Mac);
            //终端管理列表中也移除该终端数据
            lock (_mapDeviceDatas)
            {
                if (_mapDeviceDatas.ContainsKey(deviceData.Mac))
                {
                    _mapDeviceDatas.Remove(deviceData.Mac);
                }
            }
            return true;
        }

        // 升级受控终端 
        private bool TerminalUpgrade(DeviceData deviceData, string strFilePath)
        {
            // Upgrades by device IP through the shared helper. The helper's result decides whether
            // the caller sets the device to NotLogin.
            return _singleDeviceManage.ClientUpgrade(deviceData.DeviceIp, strFilePath);
        }
        // 开机
        private bool DeviceBoot(DeviceData deviceData)
        {
            // The boot command reuses the standby packet with status "2". It is sent to the
            // device's IP through the broadcast socket.
            byte[] data = _deviceProtocol.CreateControl_DeviceStandby_DataPack("2");

            for (int i = 0; i < 3; ++i)
            {
                // As in SessionConnection, at most two send-and-wait rounds run, and if neither
                // gets an OK the call returns false.
                if (i >= 2)
                {
                    return false;
                }
                _isOk = false;
                LogMsg devicBootRecored = null;
                if (!_udpSendIpServerNetwork.SendDataPack(deviceData.DeviceIp, data, data.Length))
                {
                    LogMsg digLog = new LogMsg(LogMsgType.ERROR);
                    digLog.AppendContentString(Language.MapLanguages["Terminal boot"]);
                    digLog.AppendContentString(deviceData.DeviceName);
                    digLog.AppendContentString(Environment.UserName);
                    _globalLogs.FileWrite("Management_logs", "DeviceManage", digLog);
                    return false;
                }
                _responseReceiveEvent.Reset();
                _responseReceiveEvent.WaitOne(1000);
                if (_isOk)
                {
                    devicBootRecored = new LogMsg(LogMsgType.OPERATION_RECORD);
                    devicBootRecored.AppendContentString(Language.MapLanguages["Terminal boot"]);
                    devicBootRecored.AppendContentString(deviceData.DeviceName);
                    devicBootRecored.AppendContentString(Environment.UserName);
                    _globalLogs.FileWrite("Management_logs", "DeviceManage", devicBootRecored);
                    return _isOk;
                }
            }
            return true;
        }

        // 一键开机
        // 终端重启后，发送批量开机指令，个别终端不响应。修复:添加重试机制
        private void AKeyBoot()
        {
            // Broadcasts the standby packet with status "0" three times, 100 ms apart. The repeats
            // give terminals that miss one broadcast more chances, and close stops the burst
            // early.
            try
            {
                byte[] data = _deviceProtocol.CreateControl_DeviceStandby_DataPack("0");
                
                #region 连续3个广播脉冲
                int times = 3;
                while (times-- != 0)
                {
                    _udpSendIpServerNetwork.SendDataPack("255.255.255.255", data, data.Length);
                    if (_exitEvent.WaitOne(100))
                    {
                        break;
                    }
                }
                #endregion 
            }
            catch (Exception)
            {
                
            }
        }

        // 开始处理批量任务 
        private void StartTask()
        {
            // Opens the batch thread's gate. Calling it with the gate already open changes
            // nothing.
            _mreWaitTask.Set();
        }

        // 置为等待状态
        private void WaitTask()
        {
            // Only the batch thread calls this, after finding every queue empty.
            _mreWaitTask.Reset();
        }


        /// <summary>
        /// 批量控制时以设备的所属服务器Ip为组划分设备
        /// </summary>
        /// <param name="deviceDatas">设备的</param>
        /// <returns><Key > 服务端IP, Value>设备List</returns>
        public static Dictionary<string, List<DeviceData>> GroupByServiceIp(ArrayList deviceDatas)
        {
            // Groups devices by ServerIp and skips those with a null or empty ServerIp. Within
            // each group the input order is kept, so A(s1), B(s2), C(s1) gives s1: [A, C] and s2:
            // [B]. A null or non-DeviceData element throws.
            Dictionary<string, List<DeviceData>> devicesGroupByServerIp = new Dictionary<string, List<DeviceData>>();
            if (deviceDatas != null)
            {
                foreach (DeviceData deviceData in deviceDatas)
                {
                    if (!string.IsNullOrEmpty(deviceData.ServerIp))
                    {
                        if (!devicesGroupByServerIp.ContainsKey(deviceData.ServerIp))
                        {
                            devicesGroupByServerIp.Add(deviceData.ServerIp, new List<DeviceData> { deviceData });
                        }
                        else
                        {
                            devicesGroupByServerIp[deviceData.ServerIp].Add(deviceData);
                        }
                    }
                }
            }
            return devicesGroupByServerIp;
        }
        #endregion
        #region 检查升级文件，文件存在，大小正确，CRC校验串正确
        public bool CheckUpgredeFile(string strFileFullPath)
        {
            // The file passes when it exists, is longer than the check string and its last bytes
            // decode as UTF-8 to exactly that string.
            if (!File.Exists(strFileFullPath))
            {
                Trace.WriteLine("检查升级文件，不存在，" + strFileFullPath);
                return false;
            }
            try
            {
                FileStream fsSource = File.OpenRead(strFileFullPath);
                long lLength = fsSource.Length;
                string strFileCheckData = terminalTypeManager.GetUpgradeFileCheckData();
                int nFileCheckDataLenght = strFileCheckData.Length;
                // The file must be strictly longer than the check string, so a file that holds
                // only the check data is rejected.
                if (lLength <= nFileCheckDataLenght)
                {
                    Trace.WriteLine("检查升级文件，文件大小异常,大小:" + lLength + "," + strFileFullPath);
                    fsSource.Close();
                    return false;
                }
                var utfChars = new byte[nFileCheckDataLenght];
                // Reads as many trailing bytes as the check string has characters. For example, a
                // 16-character string and a 1000-byte file compare bytes 984 to 999. A match needs
                // each character to take one byte.
                fsSource.Seek(-nFileCheckDataLenght, SeekOrigin.End);
                fsSource.Read(utfChars, 0, nFileCheckDataLenght);

                if (Encoding.UTF8.GetString(utfChars) != strFileCheckData)
                {
                    Trace.WriteLine("检查升级文件，校验失败" + strFileFullPath);
                    fsSource.Close();
                    return false;
                }
                fsSource.Close();
                return true;
            }
            catch (Exception except)
            {
                Trace.WriteLine("检查升级文件，读文件异常" + strFileFullPath + "\n" + except.ToString());
                return false;
            }
        }
        #endregion
        //用于主界面初始化完毕后可执行批量功能
        public void MainWndInitFinish()
        {
            // Setting this flag starts real work in the batch and heartbeat threads. Calling it
            // more than once has no further effect.
            Interlocked.Exchange(ref _mainWndInitFinish, _MainWndInitFinishFlag);
        }
        #region brief 网络异常判断在线终端状态
        private void TerminalOffline(string terminalMAC)
        {
            // Clears the login user, the network flag and the state on the live entry. A MAC that
            // is not in the table returns without raising an event.
            if (terminalMAC == null)
            {
                return;
            }

            try 
            {
                DeviceData deviceDataToBeUpdate = null;
                lock (_mapDeviceDatas)
                {
                	DeviceData deviceDataInFact;
                	if (_mapDeviceDatas.TryGetValue(terminalMAC, out deviceDataInFact))
                	{
                        // The copy is taken before the entry is cleared, so the same three fields
                        // are cleared on the copy again before it is sent to the UI.
                        deviceDataToBeUpdate = new DeviceData(deviceDataInFact);
                		deviceDataInFact.LoginUserName = "";
                		deviceDataInFact.IsConnectNetwork = false;
                		deviceDataInFact.DeviceState = DeviceStateEnum.NotLogin;
                	}
                	else
                	{
                		return;
                	}
                }

				deviceDataToBeUpdate.LoginUserName = "";
				deviceDataToBeUpdate.DeviceState = DeviceStateEnum.NotLogin;
				deviceDataToBeUpdate.IsConnectNetwork = false;
                // 通知界面更新
                OnUpdateDeviceEvent(deviceDataToBeUpdate);
			}
            catch
            {
            }
        }
        #endregion
        // 根据Ip获取MAC
        private string GetDeviceMacByIp(string strIp)
        {
            // Walks the whole table without stopping at a match, so when two entries share an IP
            // the key found later in enumeration order wins. No match gives an empty string.
            string strMac = string.Empty;
            try 
            {
                if (strIp != null)
                {
                    lock (_mapDeviceDatas)
                    {
                        foreach (KeyValuePair<string, DeviceData> deviceData in _mapDeviceDatas)
                        {
                            if (deviceData.Value.DeviceIp == strIp)
                            {
                                strMac = deviceData.Key;
                            }
                        }
                    }
                }
			}
            catch (Exception)
            {
            }
            return strMac;
        }
        // 根据MAC数组获得设备数据，用于批量
        private List<DeviceData> GetDeviceDatasByMacs(List<string> listMac)
        {
            // Returns the live table objects, not copies, in the order of the input MACs. Null and
            // unknown MACs are skipped.
            List<DeviceData> listDeviceData = new List<DeviceData>();
            try 
            {
                if (listMac != null)
                {
                    lock (_mapDeviceDatas)
                    {
                        foreach (string strStrMac in listMac)
                        {
                            if (strStrMac != null)
                            {
                                DeviceData tempDeviceData;
                                if (_mapDeviceDatas.TryGetValue(strStrMac, out tempDeviceData))
                                {
                                    listDeviceData.Add(tempDeviceData);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return listDeviceData;
        }
        /// <summary>
        /// Takes the table lock for a plain key check. A null MAC makes ContainsKey throw, which
        /// the catch turns into false.
        /// </summary>
        private bool ContainDevice(string strMac)
        {
            bool bContain = false;
            try
            {
                lock (_mapDeviceDatas)
                {
                    bContain = _mapDeviceDatas.ContainsKey(strMac);
                }
            }
            catch (Exception)
            {
            }
            return bContain;
        }
        /// <summary>
        /// 根据IP更新设备参数
        /// 为了兼容老版本CCSModul
        /// </summary>
        /// <param name="strIp">IP</param>
        /// <param name="Parameter">设备参数</param>
        private void UpdateDeviceParameterByIp(string strIp, DeviceParameter Parameter)
        {
            // Stores a copy of the parameters on the first online device with this IP. The event
            // gets a copy of the device and the original parameter object.
            DeviceData deviceDataToBeUpdate = null;
            lock (_mapDeviceDatas)
            {
                foreach (KeyValuePair<string, DeviceData> deviceData in _mapDeviceDatas)
                {
                    
                    if (deviceData.Value.DeviceIp == strIp && deviceData.Value.IsConnectNetwork)
                    {
                        deviceData.Value.Parameter = new DeviceParameter(Parameter);
                        deviceDataToBeUpdate = new DeviceData(deviceData.Value);
                        break;
                    }
                }
            }
            if (deviceDataToBeUpdate != null)
            {
                OnUpdateDeviceParameterEvent(deviceDataToBeUpdate, Parameter);
            }
        }
        /// <summary>
        /// 根据MAC地址更新设备参数
        /// </summary>
        /// <param name="strMac">MAC地址</param>
        /// <param name="Parameter">设备参数</param>
        private void UpdateDeviceParameterByMac(string strMac, DeviceParameter Parameter)
        {

            // An unknown MAC leaves the out value null, so no event is raised. A known one gets a
            // parameter copy, and the event receives the live table entry.
            DeviceData deviceDataToBeUpdate = null;
            try
            {
                if (strMac != null && Parameter != null)
                {
                    lock (_mapDeviceDatas)
                    {
                        if (_mapDeviceDatas.TryGetValue(strMac, out deviceDataToBeUpdate))
                        {
                            deviceDataToBeUpdate.Parameter = new DeviceParameter(Parameter);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            if (deviceDataToBeUpdate != null)
            {
                OnUpdateDeviceParameterEvent(deviceDataToBeUpdate, Parameter);
            }
        }

        

        // 从终端获取参数（获取的参数异步通知给主程序，一个主要是为了不打断主线程一个是为了同步器尽快进入工作状态，一个是为了通知分离更加有利于维护）
        public bool GetDeviceParameter(DeviceData deviceData)
        {
            // Returns false for an offline device without sending. Otherwise the result is whether
            // the request was sent, and the reply arrives later through the dispatcher.
            bool bResult = false;
            if (!deviceData.IsConnectNetwork)
            {
                return bResult;
            }
            byte[] data = _deviceProtocol.CreateControl_GetDeviceParameter_DataPack();
            if (_udpServerNetwork.SendDataPack(deviceData.DeviceIp, data, data.Length))
            {
                return true;
            }
            return bResult;
        }

        #region XDS控制
        /// <summary>
        /// Sends the start or stop packet to every selected device in three rounds, without waiting
        /// for replies, and logs each send. It returns true whenever it finishes.
        /// </summary>
        public bool ControlXDS(List<string> lStringbuf, bool start)
        {
            DeviceData deviceData = null;
            LogMsg controlXDSRecored = null;

            List<DeviceData> listSelectDeviceData = GetDeviceDatasByMacs(lStringbuf);

            int times = 0;
            for (times = 0; times < 3; ++times)
            {
                foreach (DeviceData item in listSelectDeviceData)
                {
                    deviceData = item;
                    if (deviceData != null)
                    {
                        byte[] data = _deviceProtocol.CreateControl_ControlXDS_DataPack(item.Mac,start?1:0);
                        if (_udpServerNetwork.SendDataPack(deviceData.DeviceIp, data, data.Length))
                        {
                            controlXDSRecored = new LogMsg(LogMsgType.OPERATION_RECORD);
                            if (start)
                            {
                                controlXDSRecored.AppendContentString(Language.MapLanguages["Start XDS"]);
                            }
                            else
                            {
                                controlXDSRecored.AppendContentString(Language.MapLanguages["Stop XDS"]);
                            }
                            controlXDSRecored.AppendContentString(deviceData.DeviceName);
                            controlXDSRecored.AppendContentString(Environment.UserName);
                            _globalLogs.FileWrite("Management_logs", "DeviceSet", controlXDSRecored);
                        }
                        else
                        {
                            controlXDSRecored = new LogMsg(LogMsgType.ERROR);
                            if (start)
                            {
                                controlXDSRecored.AppendContentString(Language.MapLanguages["Start XDS"]);
                            }
                            else
                            {
                                controlXDSRecored.AppendContentString(Language.MapLanguages["Stop XDS"]);
                            }
                            controlXDSRecored.AppendContentString(deviceData.DeviceName);
                            controlXDSRecored.AppendContentString(Environment.UserName);
                            _globalLogs.FileWrite("Management_logs", "DeviceSet", controlXDSRecored);
                        }
                    }
                }
            }
            return true;
        } 

        #endregion

        #region 单台设置内容

        // 设置显示器分辨率
        public bool SetResolutionRatio(List<string> lStringbuf, string strResolutionRatio)
        {
            // Sends to each device in turn and waits up to 1 s after each. The first failed send
            // returns false and skips the rest, and the result is _isOk from the last wait.
            DeviceData singleDeviceData = null;
            LogMsg resolutionRatioChangeRecord = null;
            foreach (DeviceData item in GetDeviceDatasByMacs(lStringbuf))
            {
                singleDeviceData = item;
                if (singleDeviceData != null)
                {
                    _isOk = false;
                    byte[] data = _deviceProtocol.CreateControl_SetResolutionRatio_DataPack(strResolutionRatio);

                    if (_udpServerNetwork.SendDataPack(singleDeviceData.DeviceIp, data, data.Length))
                    {
                        resolutionRatioChangeRecord = new LogMsg(LogMsgType.OPERATION_RECORD);
                        resolutionRatioChangeRecord.AppendContentString(Language.MapLanguages["Require to set up resolution"]);
                        resolutionRatioChangeRecord.AppendContentString(singleDeviceData.DeviceName);
                        resolutionRatioChangeRecord.AppendContentString(Environment.UserName);
                        _globalLogs.FileWrite("Management_logs", "DeviceSet", resolutionRatioChangeRecord);
                    }
                    else
                    {
                        resolutionRatioChangeRecord = new LogMsg(LogMsgType.ERROR);
                        resolutionRatioChangeRecord.AppendContentString(Language.MapLanguages["Require to set up resolution"]);
                        resolutionRatioChangeRecord.AppendContentString(singleDeviceData.DeviceName);
                        resolutionRatioChangeRecord.AppendContentString(Environment.UserName);
                        _globalLogs.FileWrite("Management_logs", "DeviceSet", resolutionRatioChangeRecord);
                        return false;
                    }

                    _responseReceiveEvent.Reset();
                    _responseReceiveEvent.WaitOne(1000);
                }
            }

            // With an empty or unknown MAC list no command is sent, so this returns whatever _isOk
            // was left by an earlier command.
            return _isOk;
        }

        // 设置显示器频率
        public bool SetRefreshHz(string strMac, int nRefreshHz)
        {
            // Single-device variant of the display commands: it looks up a copy by MAC, sends and
            // waits 500 ms for an OK.
            DeviceData singleDeviceData = GetDeviceDataWithMac(strMac);
            if (singleDeviceData == null)
            {
                return false;
            }
            byte[] data = _deviceProtocol.CreateControl_SetRefreshHz_DataPack(nRefreshHz);
            LogMsg refreshHzChangeRecord = null;

            _isOk = false;
            if (!_udpServerNetwork.SendDataPack(singleDeviceData.DeviceIp, data, data.Length))
            {
                refreshHzChangeRecord = new LogMsg(LogMsgType.ERROR);
                refreshHzChangeRecord.AppendContentString(Language.MapLanguages["Refresh rate set up failed."]);
                refreshHzChangeRecord.AppendContentString(singleDeviceData.DeviceName);
                refreshHzChangeRecord.AppendContentString(Environment.UserName);
                _globalLogs.FileWrite("Management_logs", "DeviceSet", refreshHzChangeRecord);
                return false;
            }
            _responseReceiveEvent.Reset();
            _responseReceiveEvent.WaitOne(500); // 这个时间等待短点
            // The success text is logged after the wait whether or not an OK came back. Only the
            // return value shows the reply.
            refreshHzChangeRecord = new LogMsg(LogMsgType.OPERATION_RECORD);
            refreshHzChangeRecord.AppendContentString(Language.MapLanguages["Refresh rate set up successfully."]);
            refreshHzChangeRecord.AppendContentString(singleDeviceData.DeviceName);
            refreshHzChangeRecord.AppendContentString(Environment.UserName);
            _globalLogs.FileWrite("Management_logs", "DeviceSet", refreshHzChangeRecord);
            return _isOk;
        }


        // 设置显示色深
        public bool SetColourDepth(string strMac, int nColourDepth)
        {
            // Same send, wait and log pattern as SetRefreshHz, with the colour-depth packet. An
            // unknown MAC returns false before sending.
            DeviceData singleDeviceData = GetDeviceDataWithMac(strMac);
            if (singleDeviceData == null)
            {
                return false;
            }

            byte[] data = _deviceProtocol.CreateControl_SetColourDepth_DataPack(nColourDepth);
            LogMsg colourDepthChanegRecord = null;

            _isOk = false;

            if (!_udpServerNetwork.SendDataPack(singleDeviceData.DeviceIp, data, data.Length))
            {
                colourDepthChanegRecord = new LogMsg(LogMsgType.ERROR);
                colourDepthChanegRecord.AppendContentString(Language.MapLanguages["Color Setting"]);
                colourDepthChanegRecord.AppendContentString(singleDeviceData.DeviceName);
                colourDepthChanegRecord.AppendContentString(Environment.UserName);
                _globalLogs.FileWrite("Management_logs", "DeviceSet", colourDepthChanegRecord);
                return false;
            }

            _responseReceiveEvent.Reset();
            _responseReceiveEvent.WaitOne(500);

            colourDepthChanegRecord = new LogMsg(LogMsgType.OPERATION_RECORD);
            colourDepthChanegRecord.AppendContentString(Language.MapLanguages["Color Setting"]);
            colourDepthChanegRecord.AppendContentString(singleDeviceData.DeviceName);
            colourDepthChanegRecord.AppendContentString(Environment.UserName);
            _globalLogs.FileWrite("Management_logs", "DeviceSet", colourDepthChanegRecord);

            return _isOk;
        }


        // 设置音量
        public bool SetVolume(string strMac, int nVolume)
        {
            // Same send, wait and log pattern for volume. The volume value is passed unchanged
            // into the packet.
            DeviceData singleDeviceData = GetDeviceDataWithMac(strMac);
            if (singleDeviceData == null)
            {
                return false;
            }

            byte[] data = _deviceProtocol.CreateControl_SetVolume_DataPack(nVolume);
            LogMsg volumeChanegRecord = null;

            _isOk = false;
            if (!_udpServerNetwork.SendDataPack(singleDeviceData.DeviceIp, data, data.Length))
            {
                volumeChanegRecord = new LogMsg(LogMsgType.ERROR);
                volumeChanegRecord.AppendContentString(Language.MapLanguages["Volume Setting"]);
                volumeChanegRecord.AppendContentString(singleDeviceData.DeviceName);
                volumeChanegRecord.AppendContentString(Environment.UserName);
                _globalLogs.FileWrite("Management_logs", "DeviceSet", volumeChanegRecord);
                return false;
            }
            _responseReceiveEvent.Reset();
            _responseReceiveEvent.WaitOne(500);

            volumeChanegRecord = new LogMsg(LogMsgType.OPERATION_RECORD);
            volumeChanegRecord.AppendContentString(Language.MapLanguages["Volume Setting"]);
            volumeChanegRecord.AppendContentString(singleDeviceData.DeviceName);
            volumeChanegRecord.AppendContentString(Environment.UserName);
            _globalLogs.FileWrite("Management_logs", "DeviceSet", volumeChanegRecord);

            return _isOk;
        }


        // 设置背景类型
        public bool SetBackground(string strMac, string strBackground)
        {
            // Same pattern for the background setting. An unknown MAC returns false before
            // sending.
            DeviceData singleDeviceData = GetDeviceDataWithMac(strMac);
            if (singleDeviceData == null)
            {
                return false;
            }
            byte[] data = _deviceProtocol.CreateControl_SetBackground_DataPack(strBackground);
            LogMsg backgroundChanegRecord = null;

            _isOk = false;

            if (!_udpServerNetwork.SendDataPack(singleDeviceData.DeviceIp, data, data.Length))
            {
                backgroundChanegRecord = new LogMsg(LogMsgType.ERROR);
                backgroundChanegRecord.AppendContentString(Language.MapLanguages["Background Setting"]);
                backgroundChanegRecord.AppendContentString(singleDeviceData.DeviceName);
                backgroundChanegRecord.AppendContentString(Environment.UserName);
                _globalLogs.FileWrite("Management_logs", "DeviceSet", backgroundChanegRecord);
                return false;
            }

            _responseReceiveEvent.Reset();
            _responseReceiveEvent.WaitOne(500);
            backgroundChanegRecord = new LogMsg(LogMsgType.OPERATION_RECORD);
            backgroundChanegRecord.AppendContentString(Language.MapLanguages["Background Setting"]);
            backgroundChanegRecord.AppendContentString(singleDeviceData.DeviceName);
            backgroundChanegRecord.AppendContentString(Environment.UserName);
            _globalLogs.FileWrite("Management_logs", "DeviceSet", backgroundChanegRecord);
            return _isOk;
        }


        // 设置USB是否可用
        public bool SetUsbIsAvailable(List<string> lStringbuf, string UsbState)
        {
            // Sends to every device without a wait in between and then waits once for 1 s. _isOk
            // is cleared before each send, so the result reflects an OK seen after the last
            // device's send.
            DeviceData singleDeviceData = null;
            LogMsg setUsbIsAvailableRecord;
            foreach (DeviceData item in GetDeviceDatasByMacs(lStringbuf))
            {
                singleDeviceData = item;
                if (singleDeviceData != null)
                {
                    byte[] data = _deviceProtocol.CreateControl_SetUsbIsAvailable_DataPack((int) DeviceParameter.StringToUsbState(UsbState));

                    _isOk = false;
                    if (!_udpServerNetwork.SendDataPack(singleDeviceData.DeviceIp, data, data.Length))
                    {
                        setUsbIsAvailableRecord = new LogMsg(LogMsgType.ERROR);
                        setUsbIsAvailableRecord.AppendContentString(Language.MapLanguages["Require to set up USB failed."]);
                        setUsbIsAvailableRecord.AppendContentString(singleDeviceData.DeviceName);
                        setUsbIsAvailableRecord.AppendContentString(Environment.UserName);
                        _globalLogs.FileWrite("Management_logs", "DeviceSet", setUsbIsAvailableRecord);
                        return false;
                    }
                }
            }

            // This wait also runs when no device matched, and the result is then the _isOk left by
            // an earlier command.
            _responseReceiveEvent.Reset();
            _responseReceiveEvent.WaitOne(1000);
            return _isOk;
        }

        // 设置RDP版本号
        public bool SetRDPVersion(List<string> listDeviceMac, string strRDPVersion)
        {
            // Like SetUsbIsAvailable, it sends to all devices before waiting once. A single
            // success record is written, naming only the last device sent to.
            LogMsg rdpversionSetReocrd = null;
            DeviceData singleDeviceData = null;
            foreach (DeviceData item in GetDeviceDatasByMacs(listDeviceMac))
            {
                singleDeviceData = item;
                if (singleDeviceData != null)
                {
                    byte[] data = _deviceProtocol.CreateControl_SetRDPVersion_DataPack(strRDPVersion);

                    _isOk = false;

                    if (!_udpServerNetwork.SendDataPack(singleDeviceData.DeviceIp, data, data.Length))
                    {
                        rdpversionSetReocrd = new LogMsg(LogMsgType.ERROR);
                        rdpversionSetReocrd.AppendContentString(Language.MapLanguages["RDP version set failed!"]);
                        rdpversionSetReocrd.AppendContentString(singleDeviceData.DeviceName);
                        rdpversionSetReocrd.AppendContentString(Environment.UserName);
                        _globalLogs.FileWrite("Management_logs", "DeviceSet", rdpversionSetReocrd);
                        return false;
                    }
                }
            }

            if (singleDeviceData != null)
            {
                rdpversionSetReocrd = new LogMsg(LogMsgType.OPERATION_RECORD);
                rdpversionSetReocrd.AppendContentString(Language.MapLanguages["RDP version set successfully!"]);
                rdpversionSetReocrd.AppendContentString(singleDeviceData.DeviceName);
                rdpversionSetReocrd.AppendContentString(Environment.UserName);
                _globalLogs.FileWrite("Management_logs", "DeviceSet", rdpversionSetReocrd);
            }

            _responseReceiveEvent.Reset();
            _responseReceiveEvent.WaitOne(1000);
            return _isOk;
        }

        // 设置设备的名称
        public bool SetDeviceName(List<string> listDeviceMac, string strNewDeviceName)
        {
            // Sends the same new name to each selected device and waits up to 1 s after each. A
            // failed send returns false at once.
            LogMsg quchangeDeviceRecord = null;
            DeviceData singleDeviceData = null;
            foreach (DeviceData item in GetDeviceDatasByMacs(listDeviceMac))
            {
                singleDeviceData = item;
                if (singleDeviceData != null)
                {
                    byte[] data = _deviceProtocol.CreateControl_SetDeviceName_DataPack(strNewDeviceName);

                    _isOk = false;
                    if (_udpServerNetwork.SendDataPack(singleDeviceData.DeviceIp, data, data.Length))
                    {
                        quchangeDeviceRecord = new LogMsg(LogMsgType.OPERATION_RECORD);
                        quchangeDeviceRecord.AppendContentString(Language.MapLanguages["Require to set up name successfully!"]);
                        quchangeDeviceRecord.AppendContentString(singleDeviceData.DeviceName);
                        quchangeDeviceRecord.AppendContentString(Environment.UserName);
                        _globalLogs.FileWrite("Management_logs", "DeviceSet", quchangeDeviceRecord);
                    }
                    else
                    {
                        quchangeDeviceRecord = new LogMsg(LogMsgType.ERROR);
                        quchangeDeviceRecord.AppendContentString(Language.MapLanguages["Require to set up name failed."]);
                        quchangeDeviceRecord.AppendContentString(singleDeviceData.DeviceName);
                        quchangeDeviceRecord.AppendContentString(Environment.UserName);
                        _globalLogs.FileWrite("Management_logs", "DeviceSet", quchangeDeviceRecord);
                        return false;
                    }

                    _responseReceiveEvent.Reset();
                    _responseReceiveEvent.WaitOne(1000);
                }
            }

            return _isOk;
        }

        /// <summary>
        /// Returns true if at least one send succeeded. It waits for no reply, writes no log and
        /// leaves _isOk unchanged.
        /// </summary>
        public bool SetLanguage(List<string> listDeviceMac, int language)
        {
            bool bResult = false;
            DeviceData singleDeviceData = null;
            foreach (DeviceData item in GetDeviceDatasByMacs(listDeviceMac))
            {
                singleDeviceData = item;
                if (singleDeviceData != null)
                {
                    byte[] data = _deviceProtocol.CreateControl_SetLanguage_DataPack(language);

                    if (_udpServerNetwork.SendDataPack(singleDeviceData.DeviceIp, data, data.Length))
                    {
                        bResult = true;
                    }
                }
            }
            return bResult;
        }

        #endregion
    }
}
