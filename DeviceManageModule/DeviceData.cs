/*
 * Holds the state of one terminal (DeviceData) and its reported settings (DeviceParameter), with
 * copy constructors and conversions to display strings. The DeviceData properties are plain
 * get/set wrappers over private fields, with no validation. The two field constructors start a
 * device as not logged in, offline and not standby, with empty account strings and no Parameter.
 * The copy constructor makes its own copy of Parameter, so the copy and the source do not share
 * it. DeviceParameter exposes public fields and converts USB states between enum, integer and text
 * form.
 */
using System;
using LanguageManage;

namespace DeviceManageModule
{
    /// <summary>
    /// 设备数据
    /// </summary>
    public class DeviceData
    {
        private string _userName = null;                            //终端账号
        private string _serverIp = null;                            //终端服务器IP
        private string _password = null;                            //终端密码
        private string _loginServerIp = null;                       //登录服务器IP
        private string _loginUserName = null;                       //登录用户名
        private string _lastLoginUserName = null;                   //最后登录用户名   
        private string _deviceName = null;                          //用户的自定义名称
        private string _deviceType = null;                          //设备类型
        private string _hardwareVersions = null;                    //设备硬件版本号
        private string _mac = null;                                 //MAC地址
        private string _deviceIp = null;                            //设备自身IP地址
        private bool _isConnectNetwork = false;                     //云端是否连接设备
        private DeviceStateEnum _deviceState;                       //设备状态
        private bool _isStandby = false;                            //是否正在备演机
        private DeviceParameter _parameter = null;                  //设备参数
        /// <summary>
        /// Neither field constructor sets this, so it stays at DateTime.MinValue until assigned.
        /// </summary>
        private DateTime _LastReceiveDataTime;                      //最后接受数据的时间

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strDeviceName">设备在识图服务器上设置的名字</param>
        /// <param name="strDeviceType">设备类型</param>
        /// <param name="strHardwareVersions">设备硬件版本号</param>
        /// <param name="strDeviceIp">设备当前IP地址</param>
        /// <param name="strMac">MAC地址</param>
        /// <param name="loginServerIp">设备当前登录的服务器IP地址</param>
        public DeviceData(string strDeviceName, string strDeviceType, string strHardwareVersions, string strDeviceIp, string strMac, string loginServerIp)
        {
            // Only this constructor sets LoginServerIp; in both field constructors ServerIp stays
            // null and LastReceiveDataTime stays at its default.
            this.DeviceName = strDeviceName;
            DeviceType = strDeviceType;
            HardwareVersions = strHardwareVersions;
            Mac = strMac;
            DeviceIp = strDeviceIp;
            LoginServerIp = loginServerIp;
            IsStandby = false;
            IsConnectNetwork = false;
            DeviceState = DeviceStateEnum.NotLogin;
            UserName = "";
            Password = "";
            LoginUserName = "";
            LastLoginUserName = "";
            Parameter = null;

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strDeviceNum"></param>
        /// <param name="strDeviceType"></param>
        /// <param name="strHardwareVersions"></param>
        /// <param name="strDeviceIp"></param>
        /// <param name="strMac"></param>
        public DeviceData(string strDeviceNum, string strDeviceType, string strHardwareVersions, string strDeviceIp, string strMac)
        {
            // Same as the other field constructor except that LoginServerIp is left null;
            // DeviceDataBsae.GetDevices builds its devices through this one.
            this.DeviceName = strDeviceNum;
            DeviceType = strDeviceType;
            HardwareVersions = strHardwareVersions;
            Mac = strMac;
            DeviceIp = strDeviceIp;
            IsStandby = false;
            IsConnectNetwork = false;
            DeviceState = DeviceStateEnum.NotLogin;
            UserName = "";
            Password = "";
            LoginUserName = "";
            LastLoginUserName = "";
            Parameter = null;

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="Data">原始数据</param>
        public DeviceData(DeviceData Data)
        {
            // A null source leaves every field at its declared default: null strings, false flags,
            // DeviceState at the enum's default value and a null Parameter. This differs from the
            // field constructors, which set NotLogin and empty strings.
            if (Data != null)
            {
                UserName = Data.UserName;
                ServerIp = Data.ServerIp;
                Password = Data.Password;
                LoginServerIp = Data.LoginServerIp;
                LoginUserName = Data.LoginUserName;
                LastLoginUserName = Data.LastLoginUserName;
                DeviceName = Data.DeviceName;
                DeviceType = Data.DeviceType;
                HardwareVersions = Data.HardwareVersions;
                Mac = Data.Mac;
                DeviceIp = Data.DeviceIp;
                IsConnectNetwork = Data.IsConnectNetwork;
                IsStandby = Data.IsStandby;
                DeviceState = Data.DeviceState;
                // Parameter is copied into a new DeviceParameter, so edits to one device's
                // settings do not reach the other; the strings are shared, but strings are
                // immutable, so sharing them has no such effect.
                if (Data.Parameter != null)
                {
                    Parameter = new DeviceParameter(Data.Parameter);
                }
                LastReceiveDataTime = Data.LastReceiveDataTime;
            }
        }

        /// <summary>
        /// 终端账号
        /// </summary>
        public string UserName
        {
            get
            {
                return _userName;
            }

            set
            {
                _userName = value;
            }
        }

        /// <summary>
        /// 端服务器IP
        /// </summary>
        public string ServerIp
        {
            get
            {
                return _serverIp;
            }

            set
            {
                _serverIp = value;
            }
        }

        /// <summary>
        /// 终端密码
        /// </summary>
        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                _password = value;
            }
        }

        /// <summary>
        /// 当前登录服务器IP
        /// </summary>
        public string LoginServerIp
        {
            get
            {
                return _loginServerIp;
            }

            set
            {
                _loginServerIp = value;
            }
        }

        /// <summary>
        /// 当前登录的账户
        /// </summary>
        public string LoginUserName
        {
            get
            {
                return _loginUserName;
            }

            set
            {
                _loginUserName = value;
            }
        }

        /// <summary>
        /// 最后登录用户名
        /// </summary>
        public string LastLoginUserName
        {
            get
            {
                return _lastLoginUserName;
            }

            set
            {
                _lastLoginUserName = value;
            }
        }

        /// <summary>
        /// 用户的自定义名称
        /// </summary>
        public string DeviceName
        {
            get
            {
                return _deviceName;
            }

            set
            {
                _deviceName = value;
            }
        }

        /// <summary>
        /// 设备类型
        /// </summary>
        public string DeviceType
        {
            get
            {
                return _deviceType;
            }

            set
            {
                _deviceType = value;
            }
        }

        /// <summary>
        /// 设备硬件版本号
        /// </summary>
        public string HardwareVersions
        {
            get
            {
                return _hardwareVersions;
            }

            set
            {
                _hardwareVersions = value;
            }
        }

        /// <summary>
        /// Mac地址
        /// </summary>
        public string Mac
        {
            get
            {
                return _mac;
            }

            set
            {
                _mac = value;
            }
        }

        /// <summary>
        /// 设备IP
        /// </summary>
        public string DeviceIp
        {
            get
            {
                return _deviceIp;
            }

            set
            {
                _deviceIp = value;
            }
        }

        /// <summary>
        /// 设备是否连接网络
        /// </summary>
        public bool IsConnectNetwork
        {
            get
            {
                return _isConnectNetwork;
            }

            set
            {
                _isConnectNetwork = value;
            }
        }

        /// <summary>
        /// 设备是否备用
        /// </summary>
        public bool IsStandby
        {
            get
            {
                return _isStandby;
            }

            set
            {
                _isStandby = value;
            }
        }

        /// <summary>
        /// 设备状态
        /// </summary>
        public DeviceStateEnum DeviceState
        {
            get
            {
                return _deviceState;
            }

            set
            {
                _deviceState = value;
            }
        }

        /// <summary>
        /// 设备参数
        /// </summary>
        public DeviceParameter Parameter
        {
            get
            {
                return _parameter;
            }

            set
            {
                _parameter = value;
            }
        }

        /// <summary>
        /// 最后接受数据的时间
        /// </summary>
        public DateTime LastReceiveDataTime
        {
            get
            {
                return _LastReceiveDataTime;
            }

            set
            {
                _LastReceiveDataTime = value;
            }
        }

        /// <summary>
        /// 判断两个设备数据是否一样
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public bool IsSameData(DeviceData d)
        {
            // Compares eight fields, using value equality for strings. UserName, ServerIp,
            // Password, LoginServerIp, LastLoginUserName, IsStandby, Parameter and
            // LastReceiveDataTime are ignored, so two devices that differ only there count as the
            // same. d must not be null, since its properties are read directly.
            if (this.DeviceName == d.DeviceName
                && this.DeviceType == d.DeviceType
                && this.HardwareVersions == d.HardwareVersions
                && this.Mac == d.Mac
                && this.DeviceIp == d.DeviceIp
                && this.LoginUserName == d.LoginUserName
                && this.DeviceState == d.DeviceState
                && this.IsConnectNetwork == d.IsConnectNetwork)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 检测设备是否连接
        /// </summary>
        /// <returns></returns>
        public string IsConnectNetworkToString()
        {
            // Returns fixed English text, not a translated string from LanguageManage.
            if (this.IsConnectNetwork)
            {
                return "Online";
            }

            return "Offline";
        }

        /// <summary>
        /// 状态转字符串
        /// </summary>
        /// <returns></returns>
        public string DeviceStateToString()
        {
            // Escape and every state other than Login map to "-", so only Login yields readable
            // text; this first check returns the same value as the fallthrough.
            if (this.DeviceState == DeviceStateEnum.Escape)
            {
                return "-";
            }
            if (this.DeviceState == DeviceStateEnum.Login)
            {
                return "Login";
            }

            return "-";
        }
    }

    /// <summary>
    /// 设备参数
    /// </summary>
    public class DeviceParameter
    {
        public string MacStr;                                           //MAC
        public string ResolutionRatioStr;                               //分辨率（用像素, 给出X像素宽和Y像素高）
        public Int32 RefreshHzN;                                            //刷新率
        public Int32 ColourDepthN;                                          //颜色深度（24位)
        public Int32 VolumeN = 0;                                               //音量
        public bool BackgroundB = false;                                    //后台执行
        public USBStateEnum USBState;                   //USB状态
        public string RDPVersion = null;                                //RDP版本
        public string MAC = null;                                       //　网卡的MAC地址。参数有网卡索引号确定。
        public LanguageEnum Language;                                   //Language语言
        public string ExePath;                                          // 保存己启动的exe目录
        /// <summary>
        /// Like every other field here, IsOk is carried over by the copy constructor.
        /// </summary>
        public bool IsOk;
        public DeviceParameter()
        {
        }

        /// <summary>
        /// 复制构造函数
        /// </summary>
        /// <param name="Parameter">原始参数</param>
        public DeviceParameter(DeviceParameter Parameter)
        {
            // Copies all twelve fields one by one; a null source leaves the defaults (VolumeN 0,
            // BackgroundB false, RDPVersion and MAC null). A new field must also be copied here,
            // or copies will drop it.
            if (Parameter != null)
            {
                MacStr = Parameter.MacStr;
                ResolutionRatioStr = Parameter.ResolutionRatioStr;
                RefreshHzN = Parameter.RefreshHzN;
                ColourDepthN = Parameter.ColourDepthN;
                VolumeN = Parameter.VolumeN;
                BackgroundB = Parameter.BackgroundB;
                USBState = Parameter.USBState;
                RDPVersion = Parameter.RDPVersion;
                MAC = Parameter.MAC;
                Language = Parameter.Language;
                ExePath = Parameter.ExePath;
                IsOk = Parameter.IsOk;
            }
        }

        /// <summary>
        /// 后台执行状态转字符串
        /// </summary>
        /// <returns></returns>
        public string BackgroundBToString()
        {
            // true shows as "Display" and false as "NO Display".
            if (BackgroundB)
            {
                return "Display";
            }
            else
            {
                return "NO Display";
            }
        }

        /// <summary>
        /// USB状态转字符串
        /// </summary>
        /// <returns></returns>
        public string UsbIsAvailableBToString()
        {
            // Same mapping as the static UsbStateToString, applied to this instance's USBState; an
            // undefined enum value falls back to "USB Mounts".
            string strRet = null;
            switch (USBState)
            {
                case USBStateEnum.USB_Mounts:
                    strRet = "USB Mounts";
                    break;
                case USBStateEnum.USB_Redirection:
                    strRet = "USB Redirection";
                    break;
                case USBStateEnum.USB_Disable:
                    strRet = "Disable USB";
                    break;
                default:
                    strRet = "USB Mounts";
                    break;
            }

            return strRet;
        }

        /// <summary>
        /// USB状态转字符串
        /// </summary>
        /// <param name="USBState">USB状态</param>
        /// <returns></returns>
        public static string UsbStateToString(USBStateEnum USBState)
        {
            // Gives the inverse of StringToUsbState for the three named states, so a round trip
            // returns the input; any other enum value becomes "USB Mounts", which parses back as
            // USB_Mounts.
            string strRet = null;
            switch (USBState)
            {
                case USBStateEnum.USB_Mounts:
                    strRet = "USB Mounts";
                    break;
                case USBStateEnum.USB_Redirection:
                    strRet = "USB Redirection";
                    break;
                case USBStateEnum.USB_Disable:
                    strRet = "Disable USB";
                    break;
                default:
                    strRet = "USB Mounts";
                    break;
            }

            return strRet;
        }

        /// <summary>
        /// USB状态字符串转USB状态
        /// </summary>
        /// <param name="strUSBState">USB状态字符串</param>
        /// <returns></returns>
        public static USBStateEnum StringToUsbState(string strUSBState)
        {
            USBStateEnum uSBstate = USBStateEnum.USB_Mounts;
            // Matching is exact and case-sensitive: "usb mounts" or a null string fall to the
            // default, USB_Mounts, without an exception.
            switch (strUSBState)
            {
                case "USB Mounts":
                    uSBstate = USBStateEnum.USB_Mounts;
                    break;
                case "USB Redirection":
                    uSBstate = USBStateEnum.USB_Redirection;
                    break;
                case "Disable USB":
                    uSBstate = USBStateEnum.USB_Disable;
                    break;
                default:
                    uSBstate = USBStateEnum.USB_Mounts;
                    break;
            }

            return uSBstate;
        }

        /// <summary>
        /// 设置USB状态
        /// </summary>
        /// <param name="state">USB状态</param>
        public void SetUsbState(int state)
        {
            // Integer codes 0, 1 and 2 select USB_Mounts, USB_Redirection and USB_Disable. Any
            // other code selects USB_Mounts: SetUsbState(5) followed by UsbIsAvailableBToString
            // gives "USB Mounts".
            switch (state)
            {
                case 0:
                    USBState = USBStateEnum.USB_Mounts;
                    break;
                case 1:
                    USBState = USBStateEnum.USB_Redirection;
                    break;
                case 2:
                    USBState = USBStateEnum.USB_Disable;
                    break;
                default:
                    USBState = USBStateEnum.USB_Mounts;
                    break;
            }
        }
    }
}
