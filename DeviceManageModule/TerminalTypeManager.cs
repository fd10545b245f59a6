/*
 * Selects per-model terminal settings from fixed lookup tables. Each table holds one row per
 * DeviceTypeEnum member in declaration order and is indexed by the enum's integer value. The
 * constructor resolves the model name once and stores the matching row of most tables in the
 * _current fields, which the getters then return. A few properties index their tables afresh on
 * each read. A null or unknown model name falls back to X3N.
 */
using CommonType = Assistant.CommonType;
using System;
using System.Collections.Generic;

namespace DeviceManageModule
{
    /// <summary>
    /// Member values 0 to 9 are row numbers into every table in TerminalTypeManager. Appending a
    /// member without adding a row to each table makes the constructor throw when that model is
    /// selected.
    /// </summary>
    public enum DeviceTypeEnum
    {
        X1N = 0,
        X3N,
        X5N,
        R0,
        R1,
        R2,
        R3,
        Rplus,
        RSOP,
        R1Pro,
    }

    /// <summary>
    /// 终端类型管理类
    /// </summary>
    public class TerminalTypeManager
    {
        /// <summary>
        /// Upgrade file names for the current model. Most models have one file, X5N has three, and
        /// R1Pro reuses the R0 file name.
        /// </summary>
        private readonly List<string> _currentUpgrdadeFileNames;
        /// <summary>
        /// Check text for the current model's upgrade file, taken from a table in which R1Pro
        /// repeats the R0 entry.
        /// </summary>
        private readonly string _currentUpgradeFileCheckData;
        /// <summary>
        /// Identical for all models, because the constructor assigns one fixed command string
        /// rather than reading a table.
        /// </summary>
        private readonly string _currentStartMaintenanceCmd;
        /// <summary>
        /// Per-model command taken from _StopMaintenanceCmd.
        /// </summary>
        private readonly string _currentStopMaintenanceCmd;
        /// <summary>
        /// USB option texts. Only X5N offers three, including USB Redirection. In the two-item
        /// lists Disable USB sits at index 1, so a list position equals a USBStateEnum value only
        /// for X5N.
        /// </summary>
        private readonly List<string> _currentUsbSetItems;
        /// <summary>
        /// Resolution option texts. X1N, X3N and X5N start at 800x600, while the R models start at
        /// 1024x768 and add 1680x1050.
        /// </summary>
        private readonly List<string> _currentResolutionRatioSetItems;
        /// <summary>
        /// Not readonly, but it is only assigned in the constructor. X1N and X3N differ from the
        /// other models in the first two constructor arguments; all models share the last two.
        /// </summary>
        private CommonType.BroadcastParameter _currentBroadcastParameter;
        /// <summary>
        /// Returns the stored BroadcastParameter itself; GetBroadcastParameter and
        /// GetBroadcastDisplayResolution return its text forms instead.
        /// </summary>
        public CommonType.BroadcastParameter BroadcastParameter
        {
            get { return _currentBroadcastParameter; }
        }

        /// <summary>
        /// Indexes _SupportOperateSystem on every read rather than using a cached field. It returns
        /// the table's own list, so adding to it changes what later reads see.
        /// </summary>
        public List<string> CurrentSupportOperateSystem
        {
            get { return _SupportOperateSystem[(int)_currentTeminalType]; }
        }

        /// <summary>
        /// Joins the list with commas and trims the trailing one. For X5N this gives "Windows 7
        /// Ultimate SP1 64bit,Windows Server 2012 R2 Standard"; an empty list gives an empty
        /// string.
        /// </summary>
        public string CurrentSupportOperateSystemString
        {
            get
            {
                string str = "";
                foreach (string item in CurrentSupportOperateSystem)
                {
                    str += item + ",";
                }
                if (str.Length > 0)
                    str = str.Remove(str.Length - 1);
                return str;
            }
        }

        /// <summary>
        /// Patch identifiers for desktop Windows. X3N's row is empty, and every other model has the
        /// same ten.
        /// </summary>
        public List<string> NeedInstallWindowsPatchs
        {
            get { return _needInstallWindowsPatchs[(int)_currentTeminalType]; }
        }

        /// <summary>
        /// Server variant of the patch list: the same rows without KB2908518 and KB2939180, leaving
        /// eight, with X3N again empty.
        /// </summary>
        public List<string> NeedInstallWindowsPatchsForServer
        {
            get { return _needInstallWindowsPatchsForServer[(int)_currentTeminalType]; }
        }

        /// <summary>
        /// Fixed at construction; no member changes the type afterwards.
        /// </summary>
        public DeviceTypeEnum CurrentTerminalType
        {
            get { return _currentTeminalType; }
        }

        /// <summary>
        /// 终端升级文件名
        /// </summary>
        private readonly List<List<string>> _UpgradeFilesName = new List<List<string>>()
        {
            new List<string>() {"update.tar"},  // X1N-不用
            new List<string>() { "x3nupdate.tar" }, // X3N
            new List<string>() { "x5nupdate.tar", "X5N_Vnopn.bin", "data.bin" }, // X5N
            new List<string>() { "R0update.tar" }, // R0
            new List<string>() { "R1update.tar" }, // R1
            new List<string>() { "R2update.tar" }, // R2
            new List<string>() { "R3update.tar" }, // R3
            new List<string>() { "Rplusupdate.tar" }, // Rplus
            new List<string>() { "RSOPupdate.apk" }, // RSOP,和其他不一样：转换工具进行apk形式升级
            new List<string>() { "R0update.tar" }, // R1Pro
        };
        /// <summary>
        /// 终端升级文件检查码
        /// </summary>
        private readonly List<string> _UpgerdeFilesCheckData = new List<string>()
        {
            "WXSVeY224u7ZmBjjOpBk", // X1N-不用
            "1QKmXemRIuaggu5ni4HW", // X3N
            "b5TkPinunlOpnqx8n21U", // X5N
            "erSpen0v0R0jihYDOtlP", // R0
            "bOq8UqEJrA9gTbrLtiFZ", // R1
            "vBkD1z9RXTgcIUr3hU8h", // R2
            "bx7JVEqSADznc5xc5jsG", // R3
            "VI4d7BTOttNv6k3HzzpM", // Rplus
            "VjAraTDbG*DZ.gZ51M3o", // RSOP
            "erSpen0v0R0jihYDOtlP", // R1PRO
        };
        /// <summary>
        /// Per-model command for ending maintenance, which starts a service again: WtsSvrApp for
        /// X3N and termservice for all others. Rows follow DeviceTypeEnum order like every table
        /// here.
        /// </summary>
        private readonly List<string> _StopMaintenanceCmd = new List<string>()
        {
            "net start termservice", // X1N
            "net start WtsSvrApp", // X3N
            "net start termservice", // X5N
            "net start termservice", // R0
            "net start termservice", // R1
            "net start termservice", // R2
            "net start termservice", // R3
            "net start termservice", // Rplus
            "net start termservice", // RSOP
            "net start termservice", // R1PRO
        };

        /// <summary>
        /// 设置分辨率按钮文字
        /// </summary>
        private readonly List<List<string>> _ResolutionRatioSetItems = new List<List<string>>()
        {
            // X1N
            new List<string>(){ "VGA_800x600", "VGA_1024x768", "VGA_1280x1024", "VGA_1360x768", "VGA_1366x768", "VGA_1440x900", "VGA_1600x900", "VGA_1280x720_HDMIx720P", "VGA_1920x1080_HDMIx1080P" },
            // X3N
            new List<string>(){ "VGA_800x600", "VGA_1024x768", "VGA_1280x1024", "VGA_1360x768", "VGA_1366x768", "VGA_1440x900", "VGA_1600x900", "VGA_1280x720_HDMIx720P", "VGA_1920x1080_HDMIx1080P" },
            // X5N
            new List<string>(){"VGA_800x600", "VGA_1024x768", "VGA_1280x1024", "VGA_1360x768", "VGA_1440x900", "VGA_1600x900",  "VGA_1600x1200", "VGA_1280x720_HDMIx720P", "VGA_1920x1080_HDMIx1080P" },
            // R0
            new List<string>(){ "VGA_1024x768", "VGA_1280x1024", "VGA_1366x768", "VGA_1440x900", "VGA_1600x900", "VGA_1680x1050", "VGA_1280x720_HDMIx720P", "VGA_1920x1080_HDMIx1080P" },
            // R1
            new List<string>(){ "VGA_1024x768", "VGA_1280x1024", "VGA_1366x768", "VGA_1440x900", "VGA_1600x900", "VGA_1680x1050", "VGA_1280x720_HDMIx720P", "VGA_1920x1080_HDMIx1080P" },
            // R2
            new List<string>(){ "VGA_1024x768", "VGA_1280x1024", "VGA_1366x768", "VGA_1440x900", "VGA_1600x900", "VGA_1680x1050", "VGA_1280x720_HDMIx720P", "VGA_1920x1080_HDMIx1080P" },
            // R3
            new List<string>(){ "VGA_1024x768", "VGA_1280x1024", "VGA_1366x768", "VGA_1440x900", "VGA_1600x900", "VGA_1680x1050", "VGA_1280x720_HDMIx720P", "VGA_1920x1080_HDMIx1080P" },
            // Rplus
            new List<string>(){ "VGA_1024x768", "VGA_1280x1024", "VGA_1366x768", "VGA_1440x900", "VGA_1600x900", "VGA_1680x1050", "VGA_1280x720_HDMIx720P", "VGA_1920x1080_HDMIx1080P" },
            // RSOP
            new List<string>(){ "VGA_1024x768", "VGA_1280x1024", "VGA_1366x768", "VGA_1440x900", "VGA_1600x900", "VGA_1680x1050", "VGA_1280x720_HDMIx720P", "VGA_1920x1080_HDMIx1080P" },
            // R1PRO
            new List<string>(){ "VGA_1024x768", "VGA_1280x1024", "VGA_1366x768", "VGA_1440x900", "VGA_1600x900", "VGA_1680x1050", "VGA_1280x720_HDMIx720P", "VGA_1920x1080_HDMIx1080P" }
        };

        /// <summary>
        /// USB设置
        /// </summary>
        private readonly List<List<string>> _UsbSetItems = new List<List<string>>()
        {
            new List<string>(){ "USB Mounts", "Disable USB" },  // X1N
            new List<string>(){ "USB Mounts", "Disable USB" },  // X3N
            new List<string>(){ "USB Mounts", "USB Redirection", "Disable USB" },  // X5N
            new List<string>(){ "USB Mounts", "Disable USB" },  // R0
            new List<string>(){ "USB Mounts", "Disable USB" },  // R1
            new List<string>(){ "USB Mounts", "Disable USB" },  // R2
            new List<string>(){ "USB Mounts", "Disable USB" },  // R3
            new List<string>(){ "USB Mounts", "Disable USB" },  // Rplus
            new List<string>(){ "USB Mounts", "Disable USB" },  // RSOP
            new List<string>(){ "USB Mounts", "Disable USB" },  // R1PRO
        };

        /// <summary>
        /// 终端支持的操作系统
        /// </summary>
        private readonly List<List<string>> _SupportOperateSystem = new List<List<string>>()
        {
            // X1N
            new List<string>()
            {
                "Windows 7 Ultimate SP1 64bit",
            },
            // X3N
            new List<string>()
            {
                "Windows 7 Ultimate SP1 64bit",
             },
            // X5N
            new List<string>()
            {
                "Windows 7 Ultimate SP1 64bit",
                "Windows Server 2012 R2 Standard",
            },
            // R0
            new List<string>()
            {
                "Windows 7 Ultimate SP1 64bit",
                "Windows 10 Professional 64bit",
                "Windows Server 2012 R2 Standard",
                "Windows Server 2016 Standard",
                "Ubuntu 16.04",
            },
            // R1
            new List<string>()
            {
                "Windows 7 Ultimate SP1 64bit",
                "Windows 10 Professional 64bit",
                "Windows Server 2008 R2 Standard",
                "Windows Server 2012 R2 Standard",
                "Windows Server 2016 Standard",
            },
            // R2
            new List<string>()
            {
                "Windows 7 Ultimate SP1 64bit",
                "Windows 10 Professional 64bit",
                "Windows Server 2012 R2 Standard",
                "Windows Server 2016 Standard",
            },
            // R3
            new List<string>()
            {
                "Windows 7 Ultimate SP1 64bit",
                "Windows 10 Professional 64bit",
                "Windows Server 2012 R2 Standard",
                "Windows Server 2016 Standard",
            },
            // Rplus
            new List<string>()
            {
                "Windows 7 Ultimate SP1 64bit",
                "Windows 10 Professional 64bit",
                "Windows Server 2012 R2 Standard",
                "Windows Server 2016 Standard",
                "Ubuntu 16.04",
            },
            // RSOP
            new List<string>()
            {
                "Windows 7 Ultimate SP1 64bit",
                "Windows 10 Professional 64bit",
                "Windows Server 2012 R2 Standard",
                "Windows Server 2016 Standard",
            },
            // R1PRO
            new List<string>()
            {
                "Windows 7 Ultimate SP1 64bit",
                "Windows 10 Professional 64bit",
                "Windows Server 2008 R2 Standard",
                "Windows Server 2012 R2 Standard",
                "Windows Server 2016 Standard",
            },
        };

        /// <summary>
        /// 终端需要另外安装补丁
        /// </summary>
        private readonly List<List<string>> _needInstallWindowsPatchs = new List<List<string>>()
        {
            // X1N
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102", "KB2908518", "KB2927767", "KB2939180", "KB2973201", "KB3021064", "KB958488" },
            // X3N
            new List<string>() { /* 取消打补丁 */ },
            // X5N
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102", "KB2908518", "KB2927767", "KB2939180", "KB2973201", "KB3021064", "KB958488" },
            // R0
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102", "KB2908518", "KB2927767", "KB2939180", "KB2973201", "KB3021064", "KB958488" },
            // R1
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102", "KB2908518", "KB2927767", "KB2939180", "KB2973201", "KB3021064", "KB958488" },
            // R2
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102", "KB2908518", "KB2927767", "KB2939180", "KB2973201", "KB3021064", "KB958488" },
            // R3
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102", "KB2908518", "KB2927767", "KB2939180", "KB2973201", "KB3021064", "KB958488" },
            // Rplus
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102", "KB2908518", "KB2927767", "KB2939180", "KB2973201", "KB3021064", "KB958488" },
            // RSOP
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102", "KB2908518", "KB2927767", "KB2939180", "KB2973201", "KB3021064", "KB958488" },
            // R1PRO
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102", "KB2908518", "KB2927767", "KB2939180", "KB2973201", "KB3021064", "KB958488" },
        };

        /// <summary>
        /// 终端需要另外安装补丁[服务器版]
        /// </summary>
        private readonly List<List<string>> _needInstallWindowsPatchsForServer = new List<List<string>>()
        {
            // X1N
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102", "KB2927767", "KB2973201", "KB3021064", "KB958488" },
            // X3N
            new List<string>() { /* 取消打补丁 */ },
            // X5N
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102","KB2927767", "KB2973201", "KB3021064", "KB958488" },
            // R0
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102","KB2927767", "KB2973201", "KB3021064", "KB958488" },
            // R1
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102","KB2927767", "KB2973201", "KB3021064", "KB958488" },
            // R2
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102","KB2927767", "KB2973201", "KB3021064", "KB958488" },
            // R3
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102","KB2927767", "KB2973201", "KB3021064", "KB958488" },
            // Rplus
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102","KB2927767", "KB2973201", "KB3021064", "KB958488" },
            // RSOP
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102","KB2927767", "KB2973201", "KB3021064", "KB958488" },
            // R1PRO
            new List<string>() { "KB2574819", "KB2592687", "KB2666484", "KB2780102","KB2927767", "KB2973201", "KB3021064", "KB958488" },
        };

        /// <summary>
        /// 终端广播参数
        /// </summary>
        private readonly CommonType.BroadcastParameter[] _BroadcastParameters = new CommonType.BroadcastParameter[]
        {
            new CommonType.BroadcastParameter(1280, 720, 20, 32752), // X1N
            new CommonType.BroadcastParameter(1280, 720, 20, 32752), // X3N
            new CommonType.BroadcastParameter(1024, 768, 20, 32752), // X5N
            new CommonType.BroadcastParameter(1024, 768, 20, 32752), // R0
            new CommonType.BroadcastParameter(1024, 768, 20, 32752), // R1
            new CommonType.BroadcastParameter(1024, 768, 20, 32752), // R2
            new CommonType.BroadcastParameter(1024, 768, 20, 32752), // R3
            new CommonType.BroadcastParameter(1024, 768, 20, 32752), // Rplus 
            new CommonType.BroadcastParameter(1024, 768, 20, 32752), // RSOP
            new CommonType.BroadcastParameter(1024, 768, 20, 32752), // R1PRO
        };

        /// <summary>
        /// Defaults for when the constructor gets no usable model name. Readonly fields can still
        /// be assigned in the constructor, which overwrites both values for a valid name.
        /// </summary>
        private readonly string _strCurrentTeminalType = "X3N";
        private readonly DeviceTypeEnum _currentTeminalType = DeviceTypeEnum.X3N;

        public TerminalTypeManager(string strTeminalType)
        {
            // Enum.IsDefined with a string matches member names exactly and case-sensitively. "R1"
            // selects R1, but "r1", "4" or null keep the X3N defaults.
            if (strTeminalType != null && Enum.IsDefined(typeof(DeviceTypeEnum), strTeminalType))
            {
                _currentTeminalType = (DeviceTypeEnum)Enum.Parse(typeof(DeviceTypeEnum), strTeminalType);
                // Rebuilding the name from the parsed value keeps the stored string identical to
                // the enum member name.
                _strCurrentTeminalType = Enum.GetName(typeof(DeviceTypeEnum), _currentTeminalType);
            }

            // Each row is looked up here by the enum's integer value; for example R2 is 5, so it
            // takes the sixth row of every table. The lists are stored by reference, not copied.
            _currentUpgrdadeFileNames = _UpgradeFilesName[(int)_currentTeminalType];
            _currentUpgradeFileCheckData = _UpgerdeFilesCheckData[(int)_currentTeminalType];
            _currentStartMaintenanceCmd = "net stop termservice /yes";
            _currentStopMaintenanceCmd = _StopMaintenanceCmd[(int)_currentTeminalType];
            _currentUsbSetItems = _UsbSetItems[(int)_currentTeminalType];
            _currentResolutionRatioSetItems = _ResolutionRatioSetItems[(int)_currentTeminalType];
            _currentBroadcastParameter = _BroadcastParameters[(int)_currentTeminalType];
        }

        /// <summary>
        /// 获得当前终端类型
        /// </summary>
        /// <returns></returns>
        public string GetTerminalType()
        {
            // Returns the stored name, which is "X3N" when the constructor fell back to the
            // default.
            return _strCurrentTeminalType;
        }

        /// <summary>
        /// 仅用于显示
        /// </summary>
        /// <returns></returns>
        public string GetTerminalTypeShowString()
        {
            // Only X5N gets the "(X6N)" suffix, giving "X5N(X6N)". GetTerminalType still returns
            // plain "X5N".
            if (_currentTeminalType == DeviceTypeEnum.X5N)
                return _currentTeminalType.ToString() + "(X6N)";

            return _currentTeminalType.ToString();
        }

        /// <summary>
        /// 当前升级文件名
        /// </summary>
        /// <returns></returns>
        public string[] GetUpgradeFileName()
        {
            // ToArray gives the caller a new array, so changing it leaves the table untouched,
            // unlike the List getters below.
            return _currentUpgrdadeFileNames.ToArray();
        }

        /// <summary>
        /// 当前升级文件检查码
        /// </summary>
        /// <returns></returns>
        public string GetUpgradeFileCheckData()
        {
            // Returns the check text chosen in the constructor; R1Pro and R0 share the same value.
            return _currentUpgradeFileCheckData;
        }

        /// <summary>
        /// 开启维护
        /// </summary>
        /// <returns></returns>
        public string GetStartMaintenanceCmd()
        {
            // Starting maintenance uses the fixed command that stops termservice.
            // GetStopMaintenanceCmd returns the per-model command that starts a service again.
            return _currentStartMaintenanceCmd;
        }

        /// <summary>
        /// 解除维护
        /// </summary>
        /// <returns></returns>
        public string GetStopMaintenanceCmd()
        {
            return _currentStopMaintenanceCmd;
        }

        /// <summary>
        /// 本机USB设置
        /// </summary>
        /// <returns></returns>
        public List<string> GetUsbSetItems()
        {
            // Returns the table's own list, so a caller that edits it changes the options for
            // every later call on this instance.
            return _currentUsbSetItems;
        }

        /// <summary>
        /// mstsc/console
        /// </summary>
        /// <returns></returns>
        public bool ShowRDPVersion()
        {
            // 2验证X3N时 屏蔽此选项
            if (_currentTeminalType == DeviceTypeEnum.X3N)
                return false;
            // Every model except X3N shows the RDP version option.
            return true;
        }

        /// <summary>
        /// CDP链接
        /// </summary>
        /// <returns></returns>
        public bool UseCDP()
        {
            // X3N is the only model for which this returns true, the reverse of ShowRDPVersion.
            if (_currentTeminalType == DeviceTypeEnum.X3N)
                return true;
            return false;
        }

        /// <summary>
        /// 设置分辨率按钮文字
        /// </summary>
        /// <returns></returns>
        public List<string> GetResolutionRatioSetItems()
        {
            // Returns the table row directly. The R models have identical option texts, but each
            // row is a separate list instance.
            return _currentResolutionRatioSetItems;
        }

        /// <summary>
        /// 广播参数
        /// </summary>
        /// <returns></returns>
        public string GetBroadcastParameter()
        {
            // Returns the text form of the row chosen in the constructor; the format is defined by
            // CommonType.BroadcastParameter.
            return _currentBroadcastParameter.ToString();
        }

        public string GetBroadcastDisplayResolution()
        {
            // Reads from the same stored BroadcastParameter as GetBroadcastParameter.
            return _currentBroadcastParameter.GetDisplayResolution();
        }
    }
}
