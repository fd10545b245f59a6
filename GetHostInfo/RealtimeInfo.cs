/*
 * Holds a point-in-time set of host figures for display: CPU usage, physical memory, uptime and
 * logged-on session count. GetRealtimeInfo fills it from the memory and session helpers. The Text
 * properties format the stored values for presentation.
 */
using System;
using System.Management;

namespace GetHostInfo
{
    [Serializable]
    public class RealtimeInfo
    {
        private uint _cpuUsage = 0;
        public uint CpuUsage
        {
            get
            {
                return _cpuUsage;
            }
            set
            {
                _cpuUsage = value;
            }
        }
        public string CpuUsageText
        {
            get {
                // The embedded newline puts the label and the percentage on separate lines, as in
                // "CPU\n42%".
                return "CPU\n" + _cpuUsage.ToString() + "%";
            }
        }

        private ulong _totalPhysicalMemory = 0;
        public ulong TotalPhysicalMemory
        {
            get
            {
                return _totalPhysicalMemory;
            }
            set
            {
                _totalPhysicalMemory = value;
            }
        }

        private ulong _freePhysicalMemory = 0;
        public ulong FreePhysicalMemory
        {
            get
            {
                return _freePhysicalMemory;
            }
            set
            {
                _freePhysicalMemory = value;
            }
        }

        public string FreePhysicalMemoryText
        {
            get
            {
                return ConvertData.CapacityToString(_freePhysicalMemory);
            }
        }

        public ulong UsedPhysicalMemory
        {
            get
            {
                // Computed from the two stored figures, so both setters must have been given
                // values from the same moment.
                return _totalPhysicalMemory - _freePhysicalMemory;
            }
        }

        public string UsedPhysicalMemoryText
        {
            get
            {
                return ConvertData.CapacityToString(_totalPhysicalMemory - _freePhysicalMemory);
            }
        }

        private ulong _serverRuntime = 0;

        public ulong ServerRuntime
        {
            get
            {
                return _serverRuntime;
            }
            set
            {
                _serverRuntime = value;
            }
        }

        public string ServerRuntimText
        {
            get
            {
                return ConvertData.TimeToString(_serverRuntime);
            }
        }

        private int _logonUserCount = 0;

        public int LogonUserCount
        {
            get
            {
                return _logonUserCount;
            }
            set
            {
                _logonUserCount = value;
            }
        }

        public string LogonUserCountText
        {
            get
            {
                return _logonUserCount.ToString();
            }
        }

        /// <summary>
        /// Gathers memory and session figures for the given scope, where null means the local
        /// machine. CpuUsage is always left at 0 here. Uptime is filled only for the local case,
        /// since TickCount describes this process's own machine. For a remote scope ServerRuntime
        /// stays 0.
        /// </summary>
        public static RealtimeInfo GetRealtimeInfo(ManagementScope scope)
        {
            var info = new RealtimeInfo();
            info.CpuUsage = 0;
            info.TotalPhysicalMemory = PhysicalMemoryInfo.GetTotalPhysicalMemory(scope);
            info.FreePhysicalMemory = PhysicalMemoryInfo.GetFreePhysicalMemory(scope);

            if (scope == null)
            {
                // TickCount is a signed millisecond count that becomes negative after about 24.9
                // days. Casting through uint keeps it positive up to about 49.7 days, so -1
                // becomes 4294967295.
                info.ServerRuntime = (ulong)(uint)Environment.TickCount;
            }

            info.LogonUserCount = SessionInfo.GetTotalSessions(scope);

            return info;
        }
    }
}
