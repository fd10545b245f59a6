/*
 * Reports the operating system's caption, architecture and version, and finds the drive the system
 * is installed on. WMI supplies these values for a given scope. The local drive case is resolved
 * from the file system path instead.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.IO;

namespace GetHostInfo
{
    [Serializable]
    public class SystemInfo
    {
        public string Name;
        public string Type;
        public string Version;
        
        /// <summary>
        /// "Unknown" stays in any field the query does not overwrite, for example when the query
        /// fails or returns no rows.
        /// </summary>
        public SystemInfo()
        {
            Name = "Unknown";
            Type = "Unknown";
            Version = "Unknown";
        }

        public static SystemInfo GetSystemInfo(ManagementScope scope = null)
        {
            var systemInfo = new SystemInfo();

            try
            {
                var queryCollection = WMIPicker.GetQueryCollection("SELECT * FROM Win32_OperatingSystem", scope);
                foreach (ManagementObject manage in queryCollection)
                {
                    // Each cast yields null if WMI has no value for the property, which replaces
                    // the "Unknown" default.
                    systemInfo.Name = (string)manage["Caption"];
                    systemInfo.Type = (string)manage["OSArchitecture"];
                    systemInfo.Version = (string)manage["Version"];
                }
            }
            catch (Exception)
            {
            }

            return systemInfo;
        }

        /// <summary>
        /// Returns a drive designator such as "C:", or an empty string on any failure.
        /// </summary>
        public static string GetSystemDrive(ManagementScope scope)
        {
            var systemDrive = "";
            try
            {
                if (scope != null)
                {
                    var queryCollection = WMIPicker.GetQueryCollection("SELECT * FROM Win32_OperatingSystem", scope);
                    foreach (ManagementObject manage in queryCollection)
                    {
                        systemDrive = (string)manage["SystemDrive"];
                    }
                }
                else
                {
                    // For a system folder of C:\Windows\system32, GetPathRoot gives "C:\" and
                    // Remove(2) cuts it to "C:". This matches the form WMI's SystemDrive uses for
                    // remote hosts.
                    systemDrive = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.System)).Remove(2);
                }

            }
            catch (Exception)
            {
            }

            return systemDrive;
        }
    }
}
