/*
 * Collects host information, either locally or from a remote machine through WMI and a remoting
 * proxy, and publishes it through the base class events. Init starts a background thread. That
 * thread takes a first full snapshot, raises the Adding events and then InitComplete, and starts
 * an update loop. The loop refreshes realtime data every cycle and, every few cycles, diffs
 * network and disk lists against NetworkInfos and DiskInfos. The two threads share _bExit (stop)
 * and _suspendUpdate (pause). Close sets the exit flag and waits for each thread before aborting
 * it.
 */
namespace GetHostInfo
{
    using System;
    using System.Management;
    using System.Threading;
    using System.Collections;
    using System.Text;
    using System.IO;

    public class HostInfoManager : HostInfoBase
    {
        private RealtimeInfo _realtimeInfo;
        private SystemInfo _systemInfo;
        private HardwareInfo _hardInfo;
        /// <summary>
        /// Baseline for network diffs, replaced on each successful refresh. Because the setter is
        /// public, assigning to it changes what the next refresh reports as added or removed.
        /// </summary>
        public NetworkInfo[] NetworkInfos { get; set; }
        /// <summary>
        /// Baseline for disk diffs, replaced with each new snapshot in RefreshDiskInfo.
        /// </summary>
        public DiskInfo[] DiskInfos { get; set; }
        private Thread _updateThread;
        private Thread _updateCpuUsageThread;
        private Thread _initThread;
        private int _cpuUsage;
        /// <summary>
        /// A plain flag that Close sets. The update loop reads it at the top of each cycle and
        /// before each slow refresh.
        /// </summary>
        private bool _bExit;
        /// <summary>
        /// 1 pauses the update work and 0 resumes it. It is a long so that Interlocked can read and
        /// write it atomically across threads.
        /// </summary>
        private long _suspendUpdate;

        /// <summary>
        /// Sleep in milliseconds between update cycles.
        /// </summary>
        private int _updateRealtimeInfoInterval = 1000;
        /// <summary>
        /// Counted in cycles, not time. i counts up to 6, which passes the "&gt; 5" test, so
        /// network and disk refresh run on every sixth cycle, about every 6 seconds plus query
        /// time.
        /// </summary>
        private int _updateNetworkAndDiskInfoInterval = 5;

        private ManagementScope _scope;
        RemoteHostInfo _remoteHostInfo;

        private readonly string _remoteMachineIp = "";
        private readonly string _remoteMachineName = "";
        private readonly string _remoteMachineMac = "";

        /// <summary>
        /// On a local manager both parts are empty, so this gives "()".
        /// </summary>
        public string HostName { get { return _remoteMachineName + "(" + _remoteMachineIp + ")"; } }

        public string HostMac { get { return _remoteMachineMac; } }

        /// <summary>
        /// True only when the constructor received a non-empty IP and built a scope.
        /// </summary>
        public bool Remote { get { return _scope != null; } }

        public HostInfoManager()
        {
        }

        /// <summary>
        /// With a null or empty IP nothing is stored, and the manager works locally. The scope
        /// points at root\CIMv2 on the given IP with the given credentials. It is not connected
        /// until InitThreadFunc runs.
        /// </summary>
        public HostInfoManager(string remoteMachineMac, string remoteMachineName, string remoteMachineIp, string userName, string password)
        {
            if (!string.IsNullOrEmpty(remoteMachineIp))
            {
                _remoteMachineIp = remoteMachineIp;
                _remoteMachineName = remoteMachineName;
                _remoteMachineMac = remoteMachineMac;
                ConnectionOptions connectionOptions = new ConnectionOptions();
                connectionOptions.Username = userName;
                connectionOptions.Password = password;
                connectionOptions.EnablePrivileges = true;
                connectionOptions.Impersonation = System.Management.ImpersonationLevel.Impersonate;
                connectionOptions.Authentication = System.Management.AuthenticationLevel.PacketPrivacy;
                if (_scope == null)
                {
                    string path = string.Format("\\\\{0}\\root\\CIMv2", _remoteMachineIp);
                    _scope = new ManagementScope(path, connectionOptions);
                }
            }
        }

        /// <summary>
        /// Returns at once. All results arrive later through events raised on the init thread.
        /// </summary>
        public void Init()
        {
            _initThread = new Thread(InitThreadFunc);
            _initThread.IsBackground = true;
            _initThread.Start();
        }

        /// <summary>
        /// Waits up to 10 s for each thread in turn and aborts any that are still running. The init
        /// thread is joined first. If it starts the update thread after _bExit is set, that loop
        /// sees the flag and ends at once.
        /// </summary>
        public void Close()
        {
            _bExit = true;
            try
            {
                if(_initThread != null && !_initThread.Join(10*1000))
                {                  
                    _initThread.Abort();
                }
            }catch
            {
            }

            try
            {
                if (_updateThread != null && !_updateThread.Join(10 * 1000))
                {
                    _updateThread.Abort();
                }
            }
            catch
            {
            }

            try
            {
                if (_updateCpuUsageThread != null && !_updateCpuUsageThread.Join(10 * 1000))
                {
                    _updateCpuUsageThread.Abort();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Has no effect before the update thread exists or after Close. While paused, the loop
        /// still runs CheckScope and sleeps, but fetches and raises nothing.
        /// </summary>
        public void PauseUpdate()
        {
            if (!_bExit && _updateThread != null)
            {
                Interlocked.Exchange(ref _suspendUpdate, 1);
            }
        }

        public void ContinueUpdate()
        {
            if (!_bExit && _updateThread != null)
            {
                Interlocked.Exchange(ref _suspendUpdate, 0);
            }
        }

        /// <summary>
        /// Appends a timestamped entry to a fixed file. FileShare.ReadWrite lets other readers or
        /// writers keep the file open meanwhile, and any write failure is ignored.
        /// </summary>
        private void WriteLog(string str)
        {
            try
            {
                string fileName = @"c:\hostinfo.txt";
                using (FileStream fileStream = new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(("\r\n" + DateTime.Now.ToString() + ":\r\n") + str);
                    fileStream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// For a remote host, connection and proxy failures are only logged, and the snapshot still
        /// proceeds. Activator.GetObject only builds a remoting proxy without contacting the
        /// server, so an unreachable service shows up later as 0 or null from the GetRemote
        /// methods.
        /// </summary>
        private void InitThreadFunc()
        {
            if (_scope != null)
            {
                try
                {
                    _scope.Connect();
                }
                catch (Exception ex)
                {
                    WriteLog(ex.ToString());
                }
                // The proxy address is built from the remote IP, a fixed port and the object URI.
                string url = string.Format("tcp://{0}:{1}/RemoteHostInfo", _remoteMachineIp, 8080);
                try
                {
                    _remoteHostInfo = (RemoteHostInfo)Activator.GetObject(typeof(RemoteHostInfo), url);
                }
                catch (Exception ex)
                {
                    WriteLog(ex.ToString());
                }
            }

            _realtimeInfo = RealtimeInfo.GetRealtimeInfo(_scope);
            _systemInfo = SystemInfo.GetSystemInfo(_scope);
            _hardInfo = HardwareInfo.GetHardwareInfo(_scope);
            if (_scope != null)
            {
                // This can be null if the remoting call fails. Handlers then get null here, and
                // RefreshNetworkInfo replaces a null baseline with an empty array.
                NetworkInfos = GetRemoteNetworkInfo();
                // Unlike the update loop, init assigns the remote uptime even when it is 0.
                _realtimeInfo.ServerRuntime = GetRemoteSystemUptime();
            }
            else
            {
                NetworkInfos = NetworkInfo.GetAllIEthernetNetworkInfo();
            }
            // A failed disk scan becomes an empty array, so the partition loop below and later
            // diffs have a non-null baseline.
            DiskInfos = DiskInfo.GetAllDiskInfos(_scope) ?? new DiskInfo[0];

            // Event order at init: realtime, system, hardware, network, disks, partitions for each
            // disk, then InitComplete.
            OnAddingRealtimeInfo(_realtimeInfo);
            OnAddingSystemInfo(_systemInfo);
            OnAddingHardwareInfo(_hardInfo);
            OnAddingNetworkInfo(NetworkInfos);
            OnAddingDiskInfo(DiskInfos);
            foreach (var diskInfo in DiskInfos)
            {
                OnAddingPartitionInfo((PartitionInfo[])diskInfo.PartitionInfos.ToArray(typeof(PartitionInfo)));
            }
            OnHostInfoInitComplete();

            // The update loop starts only after all init events have been raised, so Update events
            // never come before the Adding events.
            _updateThread = new Thread(UpdateThreadFunc);
            _updateThread.IsBackground = true;
            _updateThread.Start();
        }

        private void UpdateThreadFunc()
        {
            int i = 0;
            while (!_bExit)
            {
                //检查连接是否断开
                CheckScope();

                i++;
                // i has already been incremented, even while paused, so the first cycle after
                // resuming may run a network and disk refresh.
                if (Interlocked.Read(ref _suspendUpdate) == 0)
                {
                    var realtimeInfo = RealtimeInfo.GetRealtimeInfo(_scope);
                    if (_scope != null)
                    {
                        var remoteRuntime = GetRemoteSystemUptime();
                        // 0 means no proxy or a failed call, so the WMI-based ServerRuntime is
                        // kept in that case.
                        if (remoteRuntime > 0)
                        {
                            realtimeInfo.ServerRuntime = remoteRuntime;
                        }
                    }

                    realtimeInfo.CpuUsage = CpuInfo.GetCpuUsage(_scope);
                    OnUpdateRealtimeInfo(realtimeInfo);

                    if (i > _updateNetworkAndDiskInfoInterval)
                    {
                        i = 0;
                        // Checking the exit flag between the slow refreshes lets Close finish
                        // sooner than waiting for a full cycle.
                        if (_bExit)
                        {
                            break;
                        }
                        RefreshNetworkInfo();
                        if (_bExit)
                        {
                            break;
                        }
                        RefreshDiskInfo();
                    }
                }
                Thread.Sleep(_updateRealtimeInfoInterval);
            }
        }

        /// <summary>
        /// Runs Close on a pool task, because Close can block for up to 10 s per thread.
        /// </summary>
        public void AsyncClose()
        {
            var task = new System.Threading.Tasks.Task(() => { Close(); });
            task.Start();
        }

        /// <summary>
        /// Probes a remote scope with a light query each cycle. A null result is taken as a lost
        /// connection, and the scope is rebuilt with the same path and options and connected. If
        /// Connect throws, the new, unconnected scope stays in place and is probed again on the
        /// next cycle.
        /// </summary>
        private void CheckScope()
        {
            try
            {
                if (_scope != null)
                {
                    var objs = WMIPicker.GetQueryCollection("SELECT * FROM Win32_OperatingSystem", _scope);
                    if (objs == null)
                    {
                        _scope = new ManagementScope(_scope.Path, _scope.Options);
                        _scope.Connect();
                    }
                    else
                    {
                        objs.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Adapters are matched by Mac. A null fetch leaves the baseline unchanged and raises
        /// nothing. With no adapter added or removed, the full list goes to UpdateNetworkInfo.
        /// Otherwise only the removed adapters go to RemoveNetworkInfo and then only the new ones
        /// to AddingNetworkInfo, with no Update event in that cycle.
        /// </summary>
        private void RefreshNetworkInfo()
        {
            try
            {
                NetworkInfo[] networkInfos = null;
                if (_scope != null)
                {
                    networkInfos = GetRemoteNetworkInfo();
                }
                else
                {
                    networkInfos = NetworkInfo.GetAllIEthernetNetworkInfo();
                }

                if (networkInfos == null)
                {
                    return;
                }

                if (NetworkInfos == null)
                {
                    NetworkInfos = new NetworkInfo[0];
                }

                ArrayList addArrayList = new ArrayList();
                foreach (var networkInfo in networkInfos)
                {
                    bool bOld = false;
                    foreach (var oldNetworkInfo in NetworkInfos)
                    {
                        if (oldNetworkInfo.Mac == networkInfo.Mac)
                        {
                            bOld = true;
                            break;
                        }
                    }

                    if (!bOld)
                    {
                        addArrayList.Add(networkInfo);
                    }
                }

                ArrayList removeArrayList = new ArrayList();
                foreach (var oldNetworkInfo in NetworkInfos)
                {
                    bool bNew = false;
                    foreach (var networkInfo in networkInfos)
                    {
                        if (networkInfo.Mac == oldNetworkInfo.Mac)
                        {
                            bNew = true;
                            break;
                        }
                    }

                    if (!bNew)
                    {
                        removeArrayList.Add(oldNetworkInfo);
                    }
                }

                // The baseline is replaced before events are raised, so a handler that reads
                // NetworkInfos already sees the new list.
                NetworkInfos = networkInfos;

                if (addArrayList.Count == 0 && removeArrayList.Count == 0)
                {
                    OnUpdateNetworkInfo(NetworkInfos);
                    return;
                }

                if (removeArrayList.Count > 0)
                {
                    OnRemoveNetworkInfo((NetworkInfo[])removeArrayList.ToArray(typeof(NetworkInfo)));
                }

                if (addArrayList.Count > 0)
                {
                    OnAddingNetworkInfo((NetworkInfo[])addArrayList.ToArray(typeof(NetworkInfo)));
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// All four diffs are computed against the old baseline before DiskInfos is replaced. If
        /// the set of disks is unchanged, partition additions and removals are raised, then an
        /// Update for the disks and one for each disk's partitions. Otherwise only whole-disk
        /// changes are raised: removed disks with their partitions, then added disks with theirs. A
        /// failed scan returns before any change.
        /// </summary>
        private void RefreshDiskInfo()
        {
            try
            {
                DiskInfo[] newDiskInfos = DiskInfo.GetAllDiskInfos(_scope);
                if (newDiskInfos == null)
                {
                    return;
                }
                DiskInfo[] addingDiskInfos = DiskInfo.CompareAdding(DiskInfos, newDiskInfos);
                DiskInfo[] removeDiskInfos = DiskInfo.CompareRemove(DiskInfos, newDiskInfos);
                PartitionInfo[] addingPartitionInfos = DiskInfo.CompareAddingPartitionInfos(DiskInfos, newDiskInfos);
                PartitionInfo[] removePartitionInfos = DiskInfo.CompareRemovePartitionInfos(DiskInfos, newDiskInfos);
                DiskInfos = newDiskInfos;

                if (addingDiskInfos.Length == 0
                    && removeDiskInfos.Length == 0)
                {
                    if (addingPartitionInfos.Length != 0)
                    {
                        OnAddingPartitionInfo(addingPartitionInfos);
                    }

                    if (removePartitionInfos.Length != 0)
                    {
                        OnRemovePartitionInfo(removePartitionInfos);
                    }

                    OnUpdateDiskInfo(DiskInfos);
                    foreach (var diskInfo in DiskInfos)
                    {
                        OnUpdatePartitionInfo((PartitionInfo[])diskInfo.PartitionInfos.ToArray(typeof(PartitionInfo)));
                    }
                    return;
                }

                if (removeDiskInfos.Length != 0)
                {
                    OnRemoveDiskInfo(removeDiskInfos);
                    foreach (var diskInfo in removeDiskInfos)
                    {
                        OnRemovePartitionInfo((PartitionInfo[])diskInfo.PartitionInfos.ToArray(typeof(PartitionInfo)));
                    }
                }

                if (addingDiskInfos.Length != 0)
                {
                    OnAddingDiskInfo(addingDiskInfos);
                    foreach (var diskInfo in addingDiskInfos)
                    {
                        OnAddingPartitionInfo((PartitionInfo[])diskInfo.PartitionInfos.ToArray(typeof(PartitionInfo)));
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns 0 when there is no proxy or the remote call throws. The update loop treats 0 as
        /// "unavailable".
        /// </summary>
        private UInt64 GetRemoteSystemUptime()
        {
            UInt64 uptime = 0;
            try
            {
                if (_remoteHostInfo != null)
                {
                    uptime = _remoteHostInfo.GetSystemUptime();
                }
            }
            catch (Exception ex)
            {

            }

            return uptime;
        }

        /// <summary>
        /// Returns null when there is no proxy or the remote call throws. RefreshNetworkInfo then
        /// skips that cycle.
        /// </summary>
        private NetworkInfo[] GetRemoteNetworkInfo()
        {
            NetworkInfo[] networkInfos = null;
            try
            {
                if (_remoteHostInfo != null)
                {
                    networkInfos = _remoteHostInfo.GetNetworkInfo();
                }
            }
            catch (Exception ex)
            {

            }

            return networkInfos;
        }
    }
}
