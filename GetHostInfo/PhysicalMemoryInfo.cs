/*
 * Reads physical memory figures through WMI, on the local machine when the scope is null or on the
 * host the scope names. Both methods return bytes. Any failure, including an unparsable value,
 * returns whatever was accumulated before it, which is 0 when nothing was read.
 */
using System;
using System.Management;

namespace GetHostInfo
{
    [Serializable]
    public class PhysicalMemoryInfo
    {
        public static ulong GetFreePhysicalMemory(ManagementScope scope)
        {
            ulong mem = 0;
            try
            {
                var queryCollection = WMIPicker.GetQueryCollection("SELECT * FROM Win32_OperatingSystem", scope);
                if (queryCollection != null)
                {
                    foreach (ManagementObject manage in queryCollection)
                    {
                        if (manage["FreePhysicalMemory"] != null)
                        {
                            // FreePhysicalMemory is reported in kilobytes, so 2048 becomes 2097152
                            // bytes. If several rows are returned, the last one wins.
                            mem = 1024 * ulong.Parse(manage["FreePhysicalMemory"].ToString());
                        }
                        manage.Dispose();
                    }
                    queryCollection.Dispose();
                }
            }
            catch (Exception)
            {
            }
            return mem;
        }

        public static ulong GetTotalPhysicalMemory(ManagementScope scope)
        {
            ulong mem = 0;
            try
            {
                // Total memory is the sum of the Capacity of every installed module, already in
                // bytes. For example, two modules of 8589934592 give 17179869184.
                var queryCollection = WMIPicker.GetQueryCollection("SELECT * FROM Win32_PhysicalMemory", scope);
                if (queryCollection != null)
                {
                    foreach (ManagementObject manage in queryCollection)
                    {
                        if (manage["Capacity"] != null)
                        {
                            mem = mem + ulong.Parse(manage["Capacity"].ToString());
                        }
                        manage.Dispose();
                    }
                    queryCollection.Dispose();
                }
            }
            catch (Exception)
            {
            }
            return mem;
        }
    }
}
