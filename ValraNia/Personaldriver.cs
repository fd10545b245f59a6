/*
 * Maps drive letters, listed as value names under a machine registry key, to per-user virtual
 * drives by writing text commands to a kernel device. Init resolves each letter's NT device name,
 * builds a per-user link target and a per-logon-session DOS device name, records both in an
 * instance dictionary, then creates them. Refresh compares the registry with that dictionary,
 * deletes vanished mappings and creates only new ones. After each create or delete, the shell is
 * told to refresh that drive's root. Static helpers also list drive letters and write Explorer
 * label keys under the current user's hive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace ValraNia
{
    internal class PersonalDriver
    {
        /// <summary>
        /// The constructor always creates the dictionary, so Init and Refresh can use it without
        /// null checks.
        /// </summary>
        public PersonalDriver()
        {
            _localDriverToVirtualDriver = new Dictionary<string, PersonalDriverData>();
        }

        /// <summary>
        /// Any exception ends the loop and skips CreateVirtualDrivers. Calling Init twice on one
        /// instance makes Add throw on an already recorded letter, so nothing is created on the
        /// second call. The result is always true.
        /// </summary>
        public bool Init()
        {
            try
            {
                var personalDriversInRegistry = GetPersonalDriversInRegistry();
                foreach (var driver in personalDriversInRegistry)
                {
                    // The buffer holds 10240 characters. QueryDosDevice returns the number of
                    // characters stored, or 0 on failure, and a letter whose lookup fails is
                    // skipped.
                    var capacity = 10240U;
                    var stringBuilder = new StringBuilder((int) capacity);
                    var length = QueryDosDevice(driver, stringBuilder, capacity);
                    if (length != 0)
                    {
                        // The marshalled StringBuilder ends at the first null character, so only
                        // the first target name is kept.
                        var deviceName = stringBuilder.ToString();
                        var symLinkTarget = deviceName + '\\' + _personalDirectoryName + '\\' + _user;
                        if (Environment.UserDomainName.ToUpper() != Environment.MachineName.ToUpper())
                        {
                            symLinkTarget = symLinkTarget + '.' + Environment.UserDomainName;
                        }
                        // For letter "E:" this is "\Sessions\0\DosDevices\" + the logon LUID +
                        // "\E:", which scopes the drive to one logon session.
                        var dosDeviceName = "\\Sessions\\0\\DosDevices\\" + _LUID + '\\' + driver;
                        var personalDriverData = new PersonalDriverData();
                        personalDriverData.driver = driver;
                        personalDriverData.srcDeviceName = deviceName;
                        personalDriverData.DosDeviceName = dosDeviceName;
                        personalDriverData.SymLinkTargetDeviceName = symLinkTarget;
                        _localDriverToVirtualDriver.Add(driver, personalDriverData);
                    }
                }
                CreateVirtualDrivers(_localDriverToVirtualDriver);
            }
            catch
            {
                // ignored
            }
            return true;
        }

        /// <summary>
        /// Works on the difference between the registry and the dictionary. With mapped {D:, E:}
        /// and registry {E:, F:}, D: is deleted, E: is left alone and F: is resolved and created.
        /// Exceptions are swallowed, and the result is always true.
        /// </summary>
        public bool Refresh()
        {
            try
            {
                var personalDriversInRegistry = GetPersonalDriversInRegistry();
                var mappedDrivers = _localDriverToVirtualDriver.Keys.ToList<string>();
                var addedDrivers = new List<string>();
                var removedDrivers = new List<string>();
                foreach (var driver in personalDriversInRegistry)
                {
                    if (!mappedDrivers.Contains(driver))
                    {
                        addedDrivers.Add(driver);
                    }
                }
                foreach (var driver in mappedDrivers)
                {
                    if (!personalDriversInRegistry.Contains(driver))
                    {
                        removedDrivers.Add(driver);
                    }
                }
                // Must run before the dictionary removals because RemoveVirtualDrivers looks each
                // letter's data up there; reversing the order would find nothing and send no
                // delete command.
                RemoveVirtualDrivers(removedDrivers);
                foreach (var item in removedDrivers)
                {
                    _localDriverToVirtualDriver.Remove(item);
                }
                // Holds only this call's new entries, so existing mappings are not sent a second
                // create command.
                var dictionary = new Dictionary<string, PersonalDriverData>();
                foreach (var driver in addedDrivers)
                {
                    var capacity = 10240U;
                    var stringBuilder = new StringBuilder((int) capacity);
                    var length = QueryDosDevice(driver, stringBuilder, capacity);
                    if (length != 0)
                    {
                        var deviceName = stringBuilder.ToString();
                        var symLinkTarget = deviceName + '\\' + _personalDirectoryName + '\\' + _user;
                        if (Environment.UserDomainName.ToUpper() != Environment.MachineName.ToUpper())
                        {
                            symLinkTarget = symLinkTarget + '.' + Environment.UserDomainName;
                        }
                        var dosDeviceName = "\\Sessions\\0\\DosDevices\\" + _LUID + '\\' + driver;
                        var personalDriverData = new PersonalDriverData();
                        personalDriverData.driver = driver;
                        personalDriverData.srcDeviceName = deviceName;
                        personalDriverData.DosDeviceName = dosDeviceName;
                        personalDriverData.SymLinkTargetDeviceName = symLinkTarget;
                        _localDriverToVirtualDriver.Add(driver, personalDriverData);
                        dictionary.Add(driver, personalDriverData);
                    }
                }
                CreateVirtualDrivers(dictionary);
            }
            catch
            {
                // ignored
            }
            return true;
        }

        /// <summary>
        /// Sends a delete for each letter found in the dictionary and skips unknown letters; it
        /// does not remove entries itself, and it returns true regardless of the device's reply.
        /// </summary>
        public bool RemoveVirtualDrivers(List<string> localDrivers)
        {
            if (localDrivers == null)
            {
                return true;
            }
            foreach (var driver in localDrivers)
            {
                PersonalDriverData personalDriverData;
                if (_localDriverToVirtualDriver.TryGetValue(driver, out personalDriverData))
                {
                    RemoveVirtualDriver(personalDriverData);
                    RefreshDriver(driver + '\\');
                }
            }
            return true;
        }

        /// <summary>
        /// Creates each mapping, then refreshes its root, e.g. "E:\". An exception stops the
        /// remaining entries, and the result is always true.
        /// </summary>
        public static bool CreateVirtualDrivers(Dictionary<string, PersonalDriverData> localDriverToVirtualDriver)
        {
            try
            {
                foreach (var keyValuePair in localDriverToVirtualDriver)
                {
                    var key = keyValuePair.Key;
                    var value = keyValuePair.Value;
                    CreateVirtualDriver(value);
                    RefreshDriver(key + '\\');
                }
            }
            catch
            {
                /* ignored */
            }
            return true;
        }

        public static bool CreateVirtualDriver(PersonalDriverData pdd)
        {
            var result = false;
            if (pdd == null)
            {
                return result;
            }
            var request = 'A' + pdd.DosDeviceName + '|' + pdd.SymLinkTargetDeviceName;
            if (CommunicatDriver(request))
            {
                result = true;
            }
            return result;
        }

        public static bool RemoveVirtualDriver(PersonalDriverData pdd)
        {
            var result = false;
            if (pdd == null)
            {
                return result;
            }
            // A delete request carries only the link name after 'D'.
            var request = 'D' + pdd.DosDeviceName;
            if (CommunicatDriver(request))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Writes the request string as UTF-16 to the driver device. Returns true only when the
        /// write finished without throwing; a failed write also returns false, because error stays 1.
        /// </summary>
        public static bool CommunicatDriver(string data)
        {
            Console.WriteLine(data);
            var error = 1;
            // Opens the device for writing only; OPEN_EXISTING fails rather than creating anything
            // when the device is absent.
            var safeFileHandle = CreateFile(_driverDevice, GENERIC_WRITE, FILE_SHARE_WRITE,
                IntPtr.Zero, OPEN_EXISTING, 0U, IntPtr.Zero);
            if (!safeFileHandle.IsInvalid)
            {
                try
                {
                    // The FileStream takes over the handle, so Close also releases it.
                    var fileStream = new FileStream(safeFileHandle, FileAccess.ReadWrite);
                    // Encoding.Unicode gives UTF-16 little-endian bytes; GetBytes adds no
                    // byte-order mark and no terminating null.
                    var bytes = Encoding.Unicode.GetBytes(data);
                    fileStream.Write(bytes, 0, bytes.Length);
                    fileStream.Close();
                    error = 0;
                }
                catch
                {
                    // ignored
                }
            }
            else
            {
                // SetLastError on the CreateFile import makes the open failure's error code
                // available here.
                error = Marshal.GetLastWin32Error();
            }
            return error == 0;
        }

        /// <summary>
        /// Remove(2) keeps the first two characters of each root, turning "C:\" into "C:". On an
        /// exception the letters collected so far are returned.
        /// </summary>
        public static List<string> GetAllDrivers()
        {
            var list = new List<string>();
            try
            {
                var drives = DriveInfo.GetDrives();
                foreach (var drive in drives)
                {
                    list.Add(drive.RootDirectory.ToString().Remove(2));
                }
            }
            catch
            {
            }
            return list;
        }

        /// <summary>
        /// Codes 65 to 90 are 'A' to 'Z', so the result lists letters such as "F:" that no current
        /// drive uses.
        /// </summary>
        public static List<string> GetAllUnusedDrivers()
        {
            var list = new List<string>();
            var allDrivers = GetAllDrivers();
            try
            {
                for (var i = 65; i <= 90; i++)
                {
                    var driver = ChrToStr(i) + ":";
                    if (!allDrivers.Contains(driver))
                    {
                        list.Add(driver);
                    }
                }
            }
            catch
            {
            }
            return list;
        }

        /// <summary>
        /// Accepts 0 to 255, but ASCIIEncoding decodes bytes above 127 as '?'; any other code gives
        /// an empty string.
        /// </summary>
        public static string ChrToStr(int asciiCode)
        {
            if (asciiCode is >= 0 and <= 255)
            {
                var asciiEncoding = new ASCIIEncoding();
                var bytes = new byte[]
                {
                    (byte) asciiCode
                };
                return asciiEncoding.GetString(bytes);
            }
            return "";
        }

        /// <summary>
        /// Posts a directory-update notification for the path; FLUSHNOWAIT returns without waiting
        /// for the shell to process it. The result is always true.
        /// </summary>
        public static bool RefreshDriver(string path)
        {
            try
            {
                // SHCNF_PATHA requires an ANSI path.
                var hglobal = Marshal.StringToHGlobalAnsi(path);
                DesktopRefurbish.SHChangeNotify(HChangeNotifyEventID.SHCNE_UPDATEDIR,
                    HChangeNotifyFlags.SHCNF_PATHA | HChangeNotifyFlags.SHCNF_FLUSHNOWAIT, hglobal, IntPtr.Zero);
                Marshal.FreeHGlobal(hglobal);
            }
            catch
            {
                // ignored
            }
            return true;
        }

        /// <summary>
        /// Reads the 64-bit registry view whatever the process bitness. List.Remove("") drops the
        /// unnamed default value, and a missing key yields an empty list.
        /// </summary>
        public static List<string> GetPersonalDriversInRegistry()
        {
            var list = new List<string>();
            try
            {
                var registryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                if (registryKey != null)
                {
                    var personalKey = registryKey.OpenSubKey("SOFTWARE\\Lansavel\\Storage Configuration\\Personal");
                    if (personalKey != null)
                    {
                        list.AddRange(personalKey.GetValueNames());
                        list.Remove("");
                        personalKey.Close();
                    }
                    registryKey.Close();
                }
            }
            catch
            {
            }
            return list;
        }

        /// <summary>
        /// Same lookup as the personal list but under the Shared key, and each name is also written
        /// to the console.
        /// </summary>
        public static List<string> GetSharedDriversInRegistry()
        {
            var list = new List<string>();
            try
            {
                var registryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                if (registryKey != null)
                {
                    var sharedKey = registryKey.OpenSubKey("SOFTWARE\\Lansavel\\Storage Configuration\\Shared");
                    if (sharedKey != null)
                    {
                        list.AddRange(sharedKey.GetValueNames());
                        list.Remove("");
                        sharedKey.Close();
                    }
                    registryKey.Close();
                }
            }
            catch
            {
            }
            foreach (var item in list)
            {
                Console.WriteLine(item);
            }
            return list;
        }

        /// <summary>
        /// CreateSubKey opens or creates both levels under the current user, and the label is
        /// stored as DefaultLabel's default value. The result is always true.
        /// </summary>
        public static bool ModifyDriverLabel(string driver, string label)
        {
            try
            {
                var registryKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                var driveIconKey =
                    registryKey.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\DriveIcons\\" +
                                             driver);
                var labelKey = driveIconKey.CreateSubKey("DefaultLabel");
                labelKey.SetValue("", label);
                labelKey.Close();
                driveIconKey.Close();
                registryKey.Close();
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// Creates or opens Policies\DefaultLabel under the current user and stores the integer 1,
        /// a DWORD, as its default value. The result is always true.
        /// </summary>
        public static bool AddRegistryAccess(string user)
        {
            try
            {
                var registryKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                var policiesKey = registryKey.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies");
                var labelKey = policiesKey.CreateSubKey("DefaultLabel");
                labelKey.SetValue("", 1);
                labelKey.Close();
                policiesKey.Close();
                registryKey.Close();
            }
            catch
            {
            }
            return true;
        }

        [DllImport("kernel32.dll ")]
        private static extern int DefineDosDevice(int dwFlags, string lpDeviceName, string lpTargetPath);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern int QueryDosDevice(string lpDeviceName, StringBuilder lpTargetPath, uint ucchMax);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode,
            IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        /// <summary>
        /// Bit flags for DefineDosDevice's dwFlags, combined with OR.
        /// </summary>
        private const int DDD_RAW_TARGET_PATH = 1;

        private const int DDD_REMOVE_DEFINITION = 2;

        private const int DDD_EXACT_MATCH_ON_REMOVE = 4;

        private const int DDD_NO_BROADCAST_SYSTEM = 8;

        /// <summary>
        /// GENERIC_READ is 0x80000000 and GENERIC_WRITE is 0x40000000, the standard access bits for
        /// CreateFile.
        /// </summary>
        private const uint GENERIC_READ = 2147483648U;

        private const uint GENERIC_WRITE = 1073741824U;

        private const uint FILE_SHARE_READ = 1U;

        private const uint FILE_SHARE_WRITE = 2U;

        private const uint OPEN_EXISTING = 3U;

        /// <summary>
        /// Keyed by registry value name; only letters whose device lookup succeeded are recorded.
        /// </summary>
        private Dictionary<string, PersonalDriverData>? _localDriverToVirtualDriver;

        /// <summary>
        /// Static fields are set once, when the class is first used, and shared by every instance.
        /// </summary>
        private static string _user = Environment.UserName;

        /// <summary>
        /// The logon LUID is computed once and goes into every DOS device name.
        /// </summary>
        private static string _LUID = LSAEnumUserSessions.GetLUID();

        private static string _driverDevice = "\\\\.\\\\LansavelSC";

        /// <summary>
        /// Inserted between the source device name and the user name in each link target.
        /// </summary>
        private static string _personalDirectoryName = "HClient personal";
    }
}
