/*
 * Holds the events through which host snapshots are published. The events cover adding, removing
 * and updating disks, partitions and network adapters; adding hardware, system and realtime info;
 * updating realtime info; and the end of initialization. Each On method raises its event only when
 * a handler is attached. HostInfoManager derives from this class and calls these methods from its
 * own background threads. Handlers therefore run on those threads, not on the thread that
 * subscribed.
 */
namespace GetHostInfo
{
    public class HostInfoBase
    {
        public event AddingDiskInfoEventHandler AddingDiskInfo;
        /// <summary>
        /// HostInfoManager raises this with the full disk list at init, and with only the newly
        /// found disks during refresh.
        /// </summary>
        public void OnAddingDiskInfo(DiskInfo[] diskInfos)
        {
            if (AddingDiskInfo != null)
            {
                AddingDiskInfo(diskInfos);
            }
        }

        public event RemoveDiskInfoEventHandler RemoveDiskInfo;
        public void OnRemoveDiskInfo(DiskInfo[] diskInfos)
        {
            if (RemoveDiskInfo != null)
            {
                RemoveDiskInfo(diskInfos);
            }
        }

        public event UpdateDiskInfoEventHandler UpdateDiskInfo;
        /// <summary>
        /// HostInfoManager raises this with the full current disk list on refresh cycles that find
        /// no disk added or removed.
        /// </summary>
        public void OnUpdateDiskInfo(DiskInfo[] diskInfos)
        {
            if (UpdateDiskInfo != null)
            {
                UpdateDiskInfo(diskInfos);
            }
        }

        public event AddingHardwareInfoEventHandler AddingHardwareInfo;
        public void OnAddingHardwareInfo(HardwareInfo hardwareInfo)
        {
            if (AddingHardwareInfo != null)
            {
                AddingHardwareInfo(hardwareInfo);
            }
        }

        public event AddingNetworkInfoEventHandler AddingNetworkInfo;
        /// <summary>
        /// HostInfoManager raises this with the full adapter list at init. On refresh it is raised
        /// with only the adapters whose Mac is new.
        /// </summary>
        public void OnAddingNetworkInfo(NetworkInfo[] networkInfos)
        {
            if (AddingNetworkInfo != null)
            {
                AddingNetworkInfo(networkInfos);
            }
        }

        public event RemoveNetworkInfoEventHandler RemoveNetworkInfo;
        public void OnRemoveNetworkInfo(NetworkInfo[] networkInfos)
        {
            if (RemoveNetworkInfo != null)
            {
                RemoveNetworkInfo(networkInfos);
            }
        }

        public event UpdateNetworkInfoEventHandler UpdateNetworkInfo;
        /// <summary>
        /// HostInfoManager raises this with the full list when a refresh finds no adapter added or
        /// removed.
        /// </summary>
        public void OnUpdateNetworkInfo(NetworkInfo[] networkInfos)
        {
            if (UpdateNetworkInfo != null)
            {
                UpdateNetworkInfo(networkInfos);
            }
        }

        public event AddingPartitionInfoEventHandler AddingPartitionInfo;
        /// <summary>
        /// HostInfoManager raises this once per disk at init, with that disk's partitions, and
        /// later for new disks or new partitions.
        /// </summary>
        public void OnAddingPartitionInfo(PartitionInfo[] diskInfos)
        {
            if (AddingPartitionInfo != null)
            {
                AddingPartitionInfo(diskInfos);
            }
        }

        public event RemovePartitionInfoEventHandler RemovePartitionInfo;
        public void OnRemovePartitionInfo(PartitionInfo[] diskInfos)
        {
            if (RemovePartitionInfo != null)
            {
                RemovePartitionInfo(diskInfos);
            }
        }

        public event UpdatePartitionInfoEventHandler UpdatePartitionInfo;
        /// <summary>
        /// HostInfoManager raises this once for each disk on unchanged-disk refreshes, each time
        /// with that disk's partitions.
        /// </summary>
        public void OnUpdatePartitionInfo(PartitionInfo[] diskInfos)
        {
            if (UpdatePartitionInfo != null)
            {
                UpdatePartitionInfo(diskInfos);
            }
        }

        public event AddingRealtimeInfoEventHandler AddingRealtimeInfo;
        /// <summary>
        /// HostInfoManager raises this once, at init. Later values arrive through
        /// UpdateRealtimeInfo on every update cycle.
        /// </summary>
        public void OnAddingRealtimeInfo(RealtimeInfo realtimeInfo)
        {
            if (AddingRealtimeInfo != null)
            {
                AddingRealtimeInfo(realtimeInfo);
            }
        }

        public event UpdateRealtimeInfoEventHandler UpdateRealtimeInfo;
        public void OnUpdateRealtimeInfo(RealtimeInfo realtimeInfo)
        {
            if (UpdateRealtimeInfo != null)
            {
                UpdateRealtimeInfo(realtimeInfo);
            }
        }

        public event AddingSystemInfoEventHandler AddingSystemInfo;
        public void OnAddingSystemInfo(SystemInfo systemInfo)
        {
            if (AddingSystemInfo != null)
            {
                AddingSystemInfo(systemInfo);
            }
        }

        public event HostInfoInitCompleteEventHandler HostInfoInitComplete;
        /// <summary>
        /// HostInfoManager raises this after all the Adding events at init and before its update
        /// thread starts.
        /// </summary>
        public void OnHostInfoInitComplete()
        {
            if (HostInfoInitComplete != null)
            {
                HostInfoInitComplete();
            }
        }

    }
}
