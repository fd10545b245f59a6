/*
 * Points the shell's Desktop known folder at a per-user folder on a drive read from the machine
 * registry, or back at the profile's own Desktop when no drive is set. Init and Refresh both
 * compare the registry value with the last applied drive and rewrite the folder path only when it
 * has changed.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.IO;

namespace ValraNia
{
    public class DesktopLocationManager
    {
        private static Guid Desktop = new Guid("B4BFCC3A-DB2C-424C-B029-7FE99A87C641");
        private const string _DesktopFolderName = "Desktop";
        private const string _CustomDesktopRootFolderName = "HClient Desktop";

        /// <summary>
        /// Last applied drive; it starts null, so the first Refresh always applies a path, even
        /// when the registry gives an empty string.
        /// </summary>
        private string _CurrentDesktopDrive;

        [DllImport("shell32.dll")]
        static extern int SHSetKnownFolderPath(ref Guid folderId, uint flags, IntPtr token, [MarshalAs(UnmanagedType.LPWStr)] string path);

        [DllImport("shell32.dll")]
        static extern void SHChangeNotify(uint wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);
        const uint SHCNE_ASSOCCHANGED = 0x08000000;
        const uint SHCNF_FLUSH = 0x1000;

        public void Init()
        {
            Refresh();
        }

        public void Refresh()
        {
            var drive = GetMigrationDriveInReg();
            if (_CurrentDesktopDrive != drive)
            {
                _CurrentDesktopDrive = drive;
                var newPath = string.Empty;
                if (string.IsNullOrEmpty(_CurrentDesktopDrive))
                {
                    newPath = Path.Combine(Environment.GetEnvironmentVariable("USERPROFILE"), _DesktopFolderName);
                }
                else
                {
                    var uName = Environment.UserName;
                    if (Environment.UserDomainName.ToUpper() != Environment.MachineName.ToUpper())
                    {
                        uName = uName + "." + Environment.UserDomainName;
                    }
                    newPath = Path.Combine(_CurrentDesktopDrive + "\\",
                        _CustomDesktopRootFolderName, uName);
                }
                // Zero means success, and only then is the shell told to flush so the new location
                // shows.
                if (SHSetKnownFolderPath(ref Desktop, 0, IntPtr.Zero, newPath) == 0)
                {
                    SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_FLUSH, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }

        private string GetMigrationDriveInReg()
        {
            var drive = string.Empty;
            // Any registry failure, such as a missing key, yields an empty drive and so the
            // profile Desktop.
            try
            {
                var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                var pKey = baseKey.OpenSubKey(@"SOFTWARE\Lansavel\CustomWellKnownFolderPath");
                if (pKey != null)
                {
                    drive = pKey.GetValue(_DesktopFolderName, string.Empty).ToString();
                    pKey.Close();
                }
                baseKey.Close();
            }
            catch (Exception)
            {
            }
            return drive;
        }
    }
}
