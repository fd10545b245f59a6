/*
 * Reads and writes settings in one INI file, cfg.ini in the application's base directory, through
 * the Windows profile functions in kernel32. Each named getter fixes a section, a key and a
 * default, and passes that default to the API so a missing file or key yields it. String getters
 * return the stored text, and most integer getters parse it and fall back to the default on
 * unparsable or negative input. Each named setter writes one key and turns the API's
 * zero-on-failure result into a bool. Three generic helpers take section and key from the caller
 * and act only when the file already exists.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

namespace ConfigurationManager
{
    /// <summary>
    /// All members are static and nothing is cached in the class, so every getter call reads the
    /// file again and every setter writes through immediately.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// 完整路径加文件名称
        /// </summary>
        private static string _strFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"cfg.ini");
       
        /// <summary>
        /// 写INI文件函数
        /// </summary> section:段落, key:键, val:需要写入的内容, filepath:INI文件的完整路径
        [DllImport("kernel32")]
        private static extern int WritePrivateProfileString(string section, string key, string val, string filepath);

        /// <summary>
        /// 读INI文件函数
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retval, int size, string filePath);
        /// <summary>
        /// Used only by ReadIniDataInt. None of these imports sets CharSet, so strings are
        /// marshalled as ANSI and text outside the system code page can change on a write and read
        /// round trip.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileInt(string lpAppName, string lpKeyName, int nDefault, string lpFileName);
               

        /// <summary>
        /// 获取软件版本
        /// </summary>
        public static string GetSoftwareVersion()
        {
            const string section = "System";
            const string key = "SoftwareVersion";
            const string def = "V1.2 20190815";

            // The API copies the stored value, or def when the key or file is absent, into this
            // buffer. The size of 256 includes the terminating null, so at most 255 characters
            // come back and longer values are cut.
            StringBuilder sbRetVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);

            // The buffer is empty only when the key exists with nothing after the equals sign,
            // e.g. SoftwareVersion= ; that case also returns def, so a blank entry reads the same
            // as a missing one.
            if (sbRetVal.Length != 0)
            {
                return sbRetVal.ToString();
            }

            return def;
        }

        /// <summary>
        /// 语言类型
        /// </summary>
        public static string GetLanguage()
        {
            const string section = "System";
            const string key = "Language";
            const string def = "English";

            // Same steps as GetSoftwareVersion: a missing file, a missing key or a blank Language=
            // entry all give English.
            StringBuilder sbRetVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);

            if (sbRetVal.Length != 0)
            {
                return sbRetVal.ToString();
            }

            return def;
        }

        /// <param name="strLanguageName"></param> 设置语言类型
        public static bool SetLanguage(string strLanguageName)
        {
            string section = "System";
            string key = "Language";

            // WritePrivateProfileString returns zero on failure, for example when the directory is
            // not writable, and any nonzero result counts as success. A missing cfg.ini is created
            // by the API rather than reported as a failure.
            if ((WritePrivateProfileString(section, key, strLanguageName, _strFilePath)) == 0)
            {
                return false;
            }
            
            return true;
        }

        /// <returns></returns> //终端设备类型
        public static string GetTerminalType()
        {
            const string section = "System";
            const string key = "TerminalType";
            const string def = "X3N";
            StringBuilder sbRetVal = new StringBuilder(256);

            // TerminalType falls back to X3N in the same three cases as the other string getters.
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);
            if (sbRetVal.Length != 0)
            {
                return sbRetVal.ToString();
            }

            return def;
            
        }

        /// <summary>
        /// Private, so only code inside this class can call it; it writes the same
        /// System/TerminalType key that GetTerminalType reads.
        /// </summary>
        private static bool SetTerminalType(string strTerminalType)
        {
            string section = "System";
            string key = "TerminalType";

            if ((WritePrivateProfileString(section, key, strTerminalType, _strFilePath)) == 0)
            {
                return false;
            }             

            return true;
        }

        public static int GetWaitTerminalStartingUpTime()
        {
            const string section = "DeviceManage";
            const string key = "WaitTerminalStartingUpTime";
            const string def = "50000";

            StringBuilder sbRetVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);
            // Seeded with the default so that an empty buffer, which skips the parse below, still
            // returns 50000.
            int nValue = 50000;
            if (sbRetVal.Length != 0)
            {
                // A failed TryParse sets nValue to 0, so def is parsed again to restore 50000;
                // e.g. WaitTerminalStartingUpTime=abc or =1.5 both give 50000.
                if(!Int32.TryParse(sbRetVal.ToString(), out nValue))
                {
                    Int32.TryParse(def, out nValue);
                }
            }
            // Negative values are replaced: -1 becomes 50000, while 0 passes through as a valid
            // result.
            if(nValue < 0)
            {
                nValue = 50000;
            }

            return nValue;
        }

        public static int GetWaitX1NTerminalStartingUpTime()
        {
            const string section = "DeviceManage";
            const string key = "WaitX1NTerminalStartingUpTime";
            const string def = "90000";

            StringBuilder sbRetVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);
            int nValue = 90000;
            if (sbRetVal.Length != 0)
            {
                // Same parse-then-clamp steps with 90000: a stored -5 or text such as 90s returns
                // 90000, and 0 is kept.
                if (!Int32.TryParse(sbRetVal.ToString(), out nValue))
                {
                    Int32.TryParse(def, out nValue);
                }
            }
            if (nValue < 0)
            {
                nValue = 90000;
            }
            return nValue;
        }

        public static int GetWaitX5NTerminalStartingUpTime()
        {
            const string section = "DeviceManage";
            const string key = "WaitX5NTerminalStartingUpTime";
            const string def = "0";

            StringBuilder sbRetVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);
            int nValue = 0;
            // Here default, seed and clamp value are all 0, so a missing, blank, unparsable or
            // negative entry each give 0.
            if (sbRetVal.Length != 0)
            {
                if (!Int32.TryParse(sbRetVal.ToString(), out nValue))
                {
                    Int32.TryParse(def, out nValue);
                }
            }
            if (nValue < 0)
            {
                nValue = 0;
            }
            return nValue;
        }

        public static int GetWaitTerminalConnectSessionTime()
        {
            const string section = "DeviceManage";
            const string key = "WaitTerminalConnectSessionTime";
            const string def = "5000";

            StringBuilder sbRetVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);
            int nValue = 5000;
            if (sbRetVal.Length != 0)
            {
                // Same steps with 5000: e.g. WaitTerminalConnectSessionTime=-100 returns 5000, and
                // 3000 returns 3000.
                if (!Int32.TryParse(sbRetVal.ToString(), out nValue))
                {
                    Int32.TryParse(def, out nValue);
                }
            }
            if (nValue < 0)
            {
                nValue = 5000;
            }
            return nValue;
        }

        public static int GetWindowsServer2012R2WaitTerminalConnectSessionTime()
        {
            const string section = "DeviceManage";
            const string key = "WindowsServer2012R2WaitTerminalConnectSessionTime";
            const string def = "0";

            StringBuilder sbRetVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);
            int nValue = 0;
            // Default and clamp value are both 0, so only a non-negative integer in the file
            // changes the result.
            if (sbRetVal.Length != 0)
            {
                if (!Int32.TryParse(sbRetVal.ToString(), out nValue))
                {
                    Int32.TryParse(def, out nValue);
                }
            }
            if (nValue < 0)
            {
                nValue = 0;
            }
            return nValue;
        }

        public static int GetConnectSessionInterval()
        {
            const string section = "DeviceManage";
            const string key = "ConnectSessionInterval";
            const string def = "2000";

            StringBuilder sbRetVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);
            int nValue = 2000;
            if (sbRetVal.Length != 0)
            {
                // Same steps with 2000: a value of 2,000 does not parse under the default integer
                // style and returns 2000 from def.
                if (!Int32.TryParse(sbRetVal.ToString(), out nValue))
                {
                    Int32.TryParse(def, out nValue);
                }
            }
            if (nValue < 0)
            {
                nValue = 2000;
            }
            return nValue;
        }

        public static int GetWindowsServer2012R2ConnectSessionInterval()
        {
            const string section = "DeviceManage";
            const string key = "WindowsServer2012R2ConnectSessionInterval";
            const string def = "0";

            StringBuilder sbRetVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);
            int nValue = 0;
            // As with the other zero-default getters, any missing, blank, unparsable or negative
            // entry gives 0.
            if (sbRetVal.Length != 0)
            {
                if (!Int32.TryParse(sbRetVal.ToString(), out nValue))
                {
                    Int32.TryParse(def, out nValue);
                }
            }
            if (nValue < 0)
            {
                nValue = 0;
            }
            return nValue;
        }

        /// <returns></returns> 获取网络连接状态配置
        public static int GetNetWorkState()
        {
            string section = "DeviceManage";
            string key = "bNetEnable";
            const string def = "1";
            StringBuilder sbRetVal = new StringBuilder(256);

            // The value is read from section "DeviceManage", where SetNetWorkState writes it.
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);

            // Text that is not an Int32, for example "true", gives the default like the other getters.
            int nValue;
            // The length test runs first, so an empty buffer goes straight to the default. Unlike
            // the getters above, no negative check follows: bNetEnable=-1 returns -1.
            if (sbRetVal.Length != 0 && Int32.TryParse(sbRetVal.ToString(), out nValue))
            {
                return nValue;
            }
            else
            {
                // Parsing the constant 1 cannot throw, so this branch always returns 1.
                return Int32.Parse(def);
            }

        }

        /// <summary>
        /// Writes DeviceManage/bHandUpEnable; no named getter here reads that key, so it is read
        /// back through ReadIniDataString or ReadIniDataInt.
        /// </summary>
        public static bool SetHandUpState(string strHandUp)
        {
            string section = "DeviceManage";
            string key = "bHandUpEnable";

            if ((WritePrivateProfileString(section, key, strHandUp, _strFilePath)) == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This writes to section "DeviceManage", where GetNetWorkState reads it.
        /// </summary>
        public static bool SetNetWorkState(string strNetWork)
        {
            string section = "DeviceManage";
            string key = "bNetEnable";

            // The string is stored as given, so callers write a number such as 1 or 0;
            // GetNetWorkState turns any non-integer text into 1.
            if ((WritePrivateProfileString(section, key, strNetWork, _strFilePath)) == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns Exit unless MainModule/ExitMode holds other text; the value is returned as
        /// stored and is not checked against any list of modes.
        /// </summary>
        public static string GetExitMode()
        {
            const string section = "MainModule";
            const string key = "ExitMode";
            const string def = "Exit";

            StringBuilder sbRetVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);

            if (sbRetVal.Length != 0)
            {
                return sbRetVal.ToString();
            }
            
            return def;
        }
        public static bool SetExitMode(string strExitMode)
        {
            string section = "MainModule";
            string key = "ExitMode";

            if ((WritePrivateProfileString(section, key, strExitMode, _strFilePath)) == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only read here, since no setter for ClusterType exists in this class; eNone is the
        /// fallback.
        /// </summary>
        public static string GetClusterType()
        {
            const string section = "ClusterModule";
            const string key = "ClusterType";
            const string def = "eNone";

            StringBuilder sbRetVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);

            if (sbRetVal.Length != 0)
            {
                return sbRetVal.ToString();
            }  

            return def;
        }
            
        /// <summary>
        /// Both AD getters return the text exactly as stored, limited to 255 characters by the
        /// buffer.
        /// </summary>
        public static string GetADUserName()
        {
            const string section = "ADInformation";
            const string key = "UserName";
            const string def = "";

            StringBuilder sbRetVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);

            if (sbRetVal.Length != 0)
            {
                return sbRetVal.ToString();
            }

            return def;
        }

        public static bool SetADUserName(string str)
        {
            string section = "ADInformation";
            string key = "UserName";

            if ((WritePrivateProfileString(section, key, str, _strFilePath)) == 0)
            {
                return false;
            }
            return true;
        }

        public static string GetADPassword()
        {
            const string section = "ADInformation";
            const string key = "Password";
            const string def = "";

            StringBuilder sbRetVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);
            if (sbRetVal.Length != 0)
            {
                return sbRetVal.ToString();
            }

            return def;
        }

        /// <summary>
        /// Writes the given text unchanged, so whatever is passed here is what GetADPassword later
        /// returns.
        /// </summary>
        public static bool SetADPassword(string str)
        {
            string section = "ADInformation";
            string key = "Password";

            if ((WritePrivateProfileString(section, key, str, _strFilePath)) == 0)
            {
                return false;
            }
            return true;
        }
            
        /// <summary>
        /// Returns the raw text rather than a bool, so callers get the string false by default and
        /// must parse it themselves; any casing stored is returned unchanged.
        /// </summary>
        public static string GetGuaidCfg()
        {
            const string section = "System";
            const string key = "Guaid";
            const string def = "false";

            StringBuilder sbRetVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);
            if (sbRetVal.Length != 0)
            {
                return sbRetVal.ToString();
            }

            return def;
        }

        public static bool SetGuaidCfg(string str)
        {
            string section = "System";
            string key = "Guaid";

            if ((WritePrivateProfileString(section, key, str, _strFilePath)) == 0)
            {
                return false;
            }

            return true;
        }

        public static bool GetCustomLogo()
        {
            bool value = false;

            const string section = "System";
            const string key = "CustomLogo";
            const string def = "0";

            StringBuilder sbRetVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);
            // As in the integer getters, a failed parse zeroes nValue and is undone by parsing
            // def, though here the default is 0 anyway.
            int nValue = 0;
            if (sbRetVal.Length != 0)
            {
                if (!Int32.TryParse(sbRetVal.ToString(), out nValue))
                {
                    Int32.TryParse(def, out nValue);
                }
            }

            // Only the exact integer 1 enables the custom logo; 0, 2, -1 or text such as true all
            // return false, matching the 1/0 pair SetCustomLogo writes.
            if (nValue == 1)
            {
                value = true;
            }

            return value;
        }

        public static bool SetCustomLogo(bool customLogo)
        {
            string section = "System";
            string key = "CustomLogo";

            // Written as 1 or 0 so that GetCustomLogo's integer comparison recognises it.
            string value = customLogo ? "1" : "0";
            if ((WritePrivateProfileString(section, key, value, _strFilePath)) == 0)
            {
                return false;
            }

            return true;
        }
           
        /// <summary>
        /// Returns raw text like GetGuaidCfg, with the string false as fallback;
        /// SetRebootAfterRepair stores whatever string it is given.
        /// </summary>
        public static string GetRebootAfterRepair()
        {
            const string section = "MainModule";
            const string key = "RebootAfterRepair";
            const string def = "false";

            StringBuilder sbRetVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);
            if (sbRetVal.Length != 0)
            {
                return sbRetVal.ToString();
            }

            return def;
        }

        public static bool SetRebootAfterRepair(string str)
        {
            string section = "MainModule";
            string key = "RebootAfterRepair";

            if ((WritePrivateProfileString(section, key, str, _strFilePath)) == 0)
            {
                return false;
            }

            return true;
        }

        public static string GetMask()
        {
            const string section = "System";
            const string key = "Mask";
            const string def = "M";
            StringBuilder sbRetVal = new StringBuilder(256);

            // Mask falls back to M for a missing file, missing key or blank value.
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);

            if(sbRetVal.Length != 0)
            {
                return sbRetVal.ToString();
            }

            return def;
        }

        public static bool SetMask(string strMask)
        {
            string section = "System";
            string key = "Mask";

            if ((WritePrivateProfileString(section, key, strMask, _strFilePath)) == 0)
            {
                return false;
            }

            return true;
        }

        public static string GetDeviceListSpreadColumns()
        {
            const string section = "DeviceListSpreadColumns";
            const string key = "Columns";
            // The default is a string of pipe-separated numbers; it is returned unsplit, and
            // SetDeviceListSpreadColumns stores whatever the caller has formatted.
            const string def = "2|3|4|6|11";

            StringBuilder sbRetVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, sbRetVal, 256, _strFilePath);
            if (sbRetVal.Length != 0)
            {
                return sbRetVal.ToString();
            }

            return def;
        }

        public static bool SetDeviceListSpreadColumns(string strDeviceListSpreadColumns)
        {
            string section = "DeviceListSpreadColumns";
            string key = "Columns";

            if ((WritePrivateProfileString(section, key, strDeviceListSpreadColumns, _strFilePath)) == 0)
            {
                return false;
            }

            return true;
        }

        public static int ReadIniDataInt(string section, string Key, int def)
        {           
            // Returns -1 when cfg.ini is absent, ignoring def. With the file present, the API
            // result is returned, which is def when the key is missing.
            if (File.Exists(_strFilePath))
            {               
                return GetPrivateProfileInt(section, Key, def, _strFilePath);               
            }

            return -1;
        }

        public static string ReadIniDataString(String Section, String Key, String NoText)
        {
            if (File.Exists(_strFilePath))
            {
                // Unlike the named getters there is no blank-value fallback: Key= returns an empty
                // string, while a missing key returns NoText from the API.
                StringBuilder Temp = new StringBuilder(256);
                GetPrivateProfileString(Section, Key, NoText, Temp, 256, _strFilePath);
                return Temp.ToString();
            }
            else
            {
                // A missing file yields an empty string, not NoText.
                return String.Empty;
            }
        }

        public static bool WriteIniDataString(String Section, String Key, String Value)
        {
            // Writes only into an existing file and returns false otherwise, whereas the named
            // setters let the API create cfg.ini.
            if (File.Exists(_strFilePath))
            {
                if ((WritePrivateProfileString(Section, Key, Value, _strFilePath)) == 0)
                {
                    return false;
                }

                return true;
            }
            else
            {
                return false;
            }
        }

       
    }
}
