/*
 * Declares the shared vocabulary for reporting host information: a disk classification and a set
 * of event handler signatures. The signatures carry snapshots of disks, partitions, network
 * adapters, realtime figures, system details and hardware. Add, update and remove notifications
 * each pass an array, so several items can travel in one event. Initialisation completion carries
 * no data.
 */
using System.Management;
using System.Runtime;

namespace GetHostInfo
{
    /// <summary>
    /// Numeric values are fixed explicitly, so stored or transmitted values keep their meaning if
    /// members are reordered.
    /// </summary>
    public enum DiskType
    {
        Unknown = 0,
        Removable = 1,
        External = 2,
        Fixed = 3,
    }

    public delegate void HostInfoInitCompleteEventHandler();
    public delegate void AddingDiskInfoEventHandler(DiskInfo[] diskInfos);
    public delegate void UpdateDiskInfoEventHandler(DiskInfo[] diskInfos);
    public delegate void RemoveDiskInfoEventHandler(DiskInfo[] diskInfos);
    public delegate void AddingPartitionInfoEventHandler(PartitionInfo[] diskInfos);
    public delegate void UpdatePartitionInfoEventHandler(PartitionInfo[] diskInfos);
    public delegate void RemovePartitionInfoEventHandler(PartitionInfo[] diskInfos);
    public delegate void AddingNetworkInfoEventHandler(NetworkInfo[] networkInfos);
    public delegate void UpdateNetworkInfoEventHandler(NetworkInfo[] networkInfos);
    public delegate void RemoveNetworkInfoEventHandler(NetworkInfo[] networkInfos);
    public delegate void AddingRealtimeInfoEventHandler(RealtimeInfo realtimeInfo);
    public delegate void UpdateRealtimeInfoEventHandler(RealtimeInfo realtimeInfo);
    public delegate void AddingSystemInfoEventHandler(SystemInfo systemInfo);
    public delegate void AddingHardwareInfoEventHandler(HardwareInfo hardwareInfo);
}
