/*
 * Reads total processor utilization from the formatted WMI performance counter for the "_Total"
 * processor instance.
 */
namespace GetHostInfo
{
    using System;
    using System.Management;

    [Serializable]
    public class CpuInfo
    {
        /// <summary>
        /// Returns 0 when the query gives null or no rows, or when parsing throws, so 0 also means
        /// "not available". If several rows come back, the last parsed value wins. Each row and the
        /// collection are disposed after they are read.
        /// </summary>
        public static uint GetCpuUsage(ManagementScope scope = null)
        {
            uint cpuUsage = 0;
            try
            {
                var objs = WMIPicker.GetQueryCollection("SELECT PercentProcessorTime FROM Win32_PerfFormattedData_PerfOS_Processor WHERE Name='_Total'", scope);
                if (objs != null)
                {
                    foreach (var obj in objs)
                    {
                        cpuUsage = uint.Parse(obj["PercentProcessorTime"].ToString());
                        obj.Dispose();
                    }
                    objs.Dispose();
                }
            }
            catch (Exception ex)
            {
            }

            return cpuUsage;
        }
    }
}
