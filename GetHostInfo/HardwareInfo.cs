/*
 * Gathers one-line text descriptions of the processor, mainboard, graphics adapters and installed
 * memory, each from its own WMI query. Every getter swallows errors and returns whatever it had
 * built so far. A failed query therefore gives "" or an empty array, not the "Unknown" defaults.
 */
namespace GetHostInfo
{
    using System;
    using System.Collections;
    using System.Management;   
    
    [Serializable]
    public class HardwareInfo
    {
        public string Processor;
        public string Mainboard;
        public string[] DisplayCard;
        public string Memory;

        /// <summary>
        /// GetHardwareInfo overwrites all four fields, so these defaults remain only on instances
        /// built directly.
        /// </summary>
        public HardwareInfo()
        {
            Processor = "Unknown";
            Mainboard = "Unknown";
            Memory = "Unknown";
            DisplayCard = new string[0];
        }

        static public HardwareInfo GetHardwareInfo(ManagementScope scope = null)
        {   
            HardwareInfo hardwareInfo = new HardwareInfo();
            hardwareInfo.Processor = HardwareInfo.GetProcessor(scope);
            hardwareInfo.Mainboard = HardwareInfo.GetMainboard(scope);
            hardwareInfo.DisplayCard = HardwareInfo.GetDisplayCard(scope);
            hardwareInfo.Memory = HardwareInfo.GetMemory(scope);
            return hardwareInfo;
        }

        /// <summary>
        /// MaxClockSpeed is in MHz and is divided by 1000 to give GHz with two decimals, for
        /// example 3400 gives "3.4GHz". With several processors, only the last one's text is kept.
        /// </summary>
        static private string GetProcessor(ManagementScope scope = null)
        {
            string result = "";
            try
            {
                var objs = WMIPicker.GetQueryCollection("SELECT * FROM Win32_Processor", scope);
                foreach(ManagementObject obj in objs)
                {
                    result = (string)obj["Name"] + " (" + Math.Round((UInt32)obj["MaxClockSpeed"] / (decimal)1000, 2).ToString() + "GHz)";
                }
            }
            catch (Exception)
            {
            }
            
            return result;
        }

        static private string GetMainboard(ManagementScope scope = null)
        {
            string result = "";
            try
            {
                var objs = WMIPicker.GetQueryCollection("SELECT * FROM Win32_BaseBoard", scope);
                foreach (ManagementObject obj in objs)
                {
                    // Manufacturer and Product are joined with no separator, and only the last
                    // board returned is kept.
                    result = (string)obj["Manufacturer"] + obj["Product"];
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// One string per controller: its Caption, plus AdapterRAM shown in MB when present. The
        /// inner try means a failure reading the RAM still leaves the caption in the list.
        /// </summary>
        static private string[] GetDisplayCard(ManagementScope scope = null)
        {
            ArrayList arrayList = new ArrayList();
            try
            {
                var objs = WMIPicker.GetQueryCollection("SELECT * FROM Win32_VideoController", scope);
                foreach (ManagementObject obj in objs)
                {
                    try
                    {
                        string item = "";
                        item += (string)obj["Caption"];
                        try
                        {
                            if (obj["AdapterRAM"] != null)
                            {
                                // AdapterRAM is in bytes and is divided by 1048576, so 2147483648
                                // shows as "(2048MB)".
                                item += " (" + Math.Round((UInt32)obj["AdapterRAM"] / (decimal)1048576, 2).ToString() + "MB)";
                            }
                        }
                        catch
                        {
                        }
                        arrayList.Add(item);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
            return (string[])arrayList.ToArray(typeof(string));
        }

        /// <summary>
        /// Sums Capacity in bytes across all memory modules and shows the total in GB. For example,
        /// two modules of 8589934592 give "16GB". The speed shown is that of the last module that
        /// reports one.
        /// </summary>
        static private string GetMemory(ManagementScope scope = null)
        {
            string result = "";           
            string freq = "";
            ulong memory = 0;
            try
            {
                var objs = WMIPicker.GetQueryCollection("SELECT * FROM Win32_PhysicalMemory", scope);
                foreach (ManagementObject obj in objs)
                {
                    // A module with no Capacity makes this cast throw, which ends the loop. The
                    // total gathered so far is still formatted below.
                    memory += (UInt64)(obj["Capacity"]);
                    if (obj["Speed"] != null)
                    {
                        freq = obj["Speed"].ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
           
            if (string.IsNullOrEmpty(freq))
            {
                result = Math.Round(memory / (decimal)1073741824, 2).ToString() + "GB";
            }
            else
            {
                result = Math.Round(memory / (decimal)1073741824, 2).ToString() + "GB (" + freq + "MHz)";
            }

            return result;
        }
    }
}
