using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Principal;
using System.DirectoryServices;
using LanguageManage;
using System.Text.RegularExpressions;

namespace SessionManageModule
{
    /// <summary>
    /// 创建指定数量虚机配置类
    /// </summary>
    public class CreateDesktops_UserNameRule
    {
        private const int MaxAvariableStartNumberLength = 9;   //可变部分最大起始值的长度
        public readonly int TotalUserCount;   //总数
        public CreateUserNameMode createUserNameMode;
        public static int MaxAvariableLength = 9;
        public static int MaxLength = 20;
        public readonly string Prefix;   //不变的前缀
        public readonly string Posfix;    //不变的后缀
        public readonly string AvariableLenth;  //可变部分长度
        public readonly string AvariableStartNumber;  // 可变部分开始数字
        System.Text.RegularExpressions.Regex _regUserName = new System.Text.RegularExpressions.Regex("^[a-z0-9]*$");
        System.Text.RegularExpressions.Regex _regAvariableStartNumber = new System.Text.RegularExpressions.Regex("^[0-9]*$");
        private string _tip = "";
        private string _preview = "";

        public string Preview
        {
            get { return this._preview; }
        }

        public string InvalidTip
        {
            get { return this._tip; }
        }

        /// <summary>
        /// 自动方式 构造函数
        /// </summary>
        public CreateDesktops_UserNameRule(int totalUserCount)
        {
            this.createUserNameMode = CreateUserNameMode.Auto;
            this.TotalUserCount = totalUserCount;
            IsInvalid();
        }

        /// <summary>
        /// 自定义方式 构造函数
        /// </summary>
        public CreateDesktops_UserNameRule(int totalUserCount, string prefix, string posfix, string avariableLenth, string avariableStartNumber)
        {
            this.createUserNameMode = CreateUserNameMode.Custom;
            this.TotalUserCount = totalUserCount;
            this.Prefix = prefix;
            this.Posfix = posfix;
            this.AvariableLenth = avariableLenth;
            this.AvariableStartNumber = avariableStartNumber;
            IsInvalid();
        }

        /// <summary>
        /// This returns true when the rules pass, despite its name. Auto mode always passes. In
        /// custom mode it fills InvalidTip with the last failing rule and, on success, fills
        /// Preview.
        /// </summary>
        private bool IsInvalid()
        {
            bool isInvalid = false;
            if (this.createUserNameMode == CreateUserNameMode.Auto)
            {
                isInvalid = true;
                return isInvalid;
            }
            bool isPrefixInvalid = false;
            bool isPosfixInvalid = false;
            bool isavariableLenthInvalid = false;
            bool isAvariableStartNumberInvalid = false;
            bool isTotalInvalid = false;
            int avariableStartNumber = -1;
            int avariableLen = -1;
            int preAndPostfixLength = 0;
            // A null Prefix or Posfix makes Regex.IsMatch throw. An empty one matches, since the
            // pattern allows zero characters. Only lowercase letters and digits are accepted.
            if (!this._regUserName.IsMatch(Prefix))
            {
                this._tip = Language.MapLanguages["Username should consist of following characters : Letter,Number"] + "\r\n";
                isPrefixInvalid = true;
            }
            else
            {
                preAndPostfixLength += Prefix.Length;
            }
            if (!this._regUserName.IsMatch(Posfix))
            {
                if (String.IsNullOrEmpty(_tip))
                {
                    this._tip = Language.MapLanguages["Username should consist of following characters : Letter,Number"] + "\r\n";
                }
                isPosfixInvalid = true;
            }
            else
            {
                preAndPostfixLength += Posfix.Length;
            }
            // Any integer parses here, including 0 and negative values. A failed parse leaves
            // avariableLen at 0.
            if (!int.TryParse(AvariableLenth, out avariableLen))
            {
               
                this._tip = Language.MapLanguages["The various part format should be positive integer"] + "\r\n";
                isavariableLenthInvalid = true;
               
            }
            if (String.IsNullOrEmpty(AvariableStartNumber))
            {
                this._tip = Language.MapLanguages["Initiative number of variable part can not be ampty"] + "\r\n";
                isAvariableStartNumberInvalid = true;
              
            }
            else if (AvariableStartNumber.Length > MaxAvariableStartNumberLength)
            {
                this._tip = Language.MapLanguages["Initiative number length of variable part can not exceed "] + MaxAvariableStartNumberLength.ToString() + "\r\n";
                isAvariableStartNumberInvalid = true;
            }
            else if (!int.TryParse(AvariableStartNumber, out avariableStartNumber))
            {
                this._tip = Language.MapLanguages["Initiative number of variable part can not be negative integer"] + "\r\n";
                isAvariableStartNumberInvalid = true;
            }
            else if (avariableStartNumber < 0)
            {
                this._tip = Language.MapLanguages["Initiative number of variable part can not less than 0"] + "\r\n";
                isAvariableStartNumberInvalid = true;
            }

            // Each failing check overwrites _tip, so only the last failure's message is shown. The
            // combined length check runs only when every field is valid.
            if (!isPrefixInvalid && !isPosfixInvalid && !isavariableLenthInvalid && !isAvariableStartNumberInvalid)
            {
                if (preAndPostfixLength > MaxLength)
                {
                    this._tip = Language.MapLanguages["Username Length can not exceed "] + MaxLength.ToString() + "\r\n";
                    isTotalInvalid = true;
                }
                else
                {
                    /// 对可变部总位数进行校验
                    int eventualAvariableStartNumber = avariableStartNumber + this.TotalUserCount - 1;///最后一个可变部值
                    // If the start string or the last number has more digits than the requested
                    // width, D formatting widens the number, so the real width is counted instead.
                    // Example: width 2, start 5, 100 users gives last 104, which is 3 digits.
                    if (AvariableStartNumber.Length > avariableLen ||
                        eventualAvariableStartNumber.ToString().Length > avariableLen)
                    {
                        preAndPostfixLength += eventualAvariableStartNumber.ToString().Length;
                    }
                    else
                    {
                        preAndPostfixLength += avariableLen;
                    }                    

                    ///按上述计算后，总长度仍然超过设定值
                    if (preAndPostfixLength > MaxLength)
                    {
                        isTotalInvalid = true;
                        this._tip = Language.MapLanguages["Username Length can not exceed "] + MaxLength.ToString() + "\r\n";
                    }
                    else
                    {
                        string firstUsernamee = "";
                        string lastUsernamee = "";

                        if (!String.IsNullOrEmpty(Prefix))
                        {
                            firstUsernamee += Prefix;
                            lastUsernamee += Prefix;
                        }

                        // The D format pads with zeros to the requested width. Example: prefix
                        // "pc", width 3, start 7 and 10 users gives the preview "pc007 to pc016".
                        firstUsernamee += avariableStartNumber.ToString("D" + avariableLen.ToString());
                        lastUsernamee += eventualAvariableStartNumber.ToString("D" + avariableLen.ToString());

                        if (!String.IsNullOrEmpty(Posfix))
                        {
                            firstUsernamee += Posfix;
                            lastUsernamee += Posfix;
                        }

                        // string.Format is given an already-built string, so a brace in the
                        // localized "to" text would make it throw.
                        this._preview = string.Format(firstUsernamee + " " + Language.MapLanguages["to"] + " " + lastUsernamee);
                    }
                }

                isInvalid = !isTotalInvalid;
            }

            return isInvalid;
        }

        public string GetUserName(int currentNumber)
        {
            string userName = "";
            // Validation runs again on every call, so each name repeats the regex and length
            // checks. In auto mode no AvariableLenth is parsed, so the width is 0 and the name is
            // the number with no padding.
            if (IsInvalid())
            {
                int avariableLen = -1;
                int.TryParse(AvariableLenth, out avariableLen);
                string tempStr = "";
                if (!String.IsNullOrEmpty(Prefix))
                {
                    tempStr += Prefix;
                }
                tempStr += currentNumber.ToString("D" + avariableLen.ToString());
                if (!String.IsNullOrEmpty(Posfix))
                {
                    tempStr += Posfix;
                }

                userName = tempStr;
            }
            return userName;
        }

    }

    /// <summary>
    /// 创建指定数量虚机配置类密码规则
    /// </summary>
    public class CreateDesktops_PassswordRule
    {
        private const int MaxLength = 20;  //用户密码最大长度
        private const int MinLength = 6;   //用户密码最小长度

        public CreatePasswordMode createPasswordMode;
        public string Password;

        System.Text.RegularExpressions.Regex _regPassword = new System.Text.RegularExpressions.Regex("^[A-Za-z0-9!@#$%^&*()]*$");
        private string _tip = "";

        public string InvalidTip
        {
            get { return this._tip; }
        }


        public CreateDesktops_PassswordRule(bool Unified, string password)
        {
            // A unified password maps to Auto and anything else maps to Custom. Since neither is
            // EqualUserName, the early pass in IsInvalid is never taken from this constructor.
            createPasswordMode = Unified==true?CreatePasswordMode.Auto:CreatePasswordMode.Custom;
            Password = password;
            IsInvalid();
        }

        /// <summary>
        /// This returns true when the password is acceptable. Checks run in order of empty, too
        /// long (over 20), too short (under 6), then the allowed character set, and only the first
        /// failure sets InvalidTip.
        /// </summary>
        private bool IsInvalid()
        {
            bool isInvalid = false;
            if (this.createPasswordMode == CreatePasswordMode.EqualUserName)
            {
                isInvalid = true;
                return isInvalid;
            }

            if (String.IsNullOrEmpty(Password))
            {
                this._tip = Language.MapLanguages["Password can not be empty!"];
            }
            else if (Password.Length > MaxLength)
            {
                this._tip = Language.MapLanguages["Password length can not exceed "] + MaxLength.ToString();
            }
            else if (Password.Length < MinLength)
            {
                this._tip =Language.MapLanguages["Password length can not less than "] + MinLength.ToString();
            }
            else if (!_regPassword.IsMatch(Password))
            {
                this._tip = Language.MapLanguages["Paaaword should consist of following characters : Letter,Number,Special characters !@#$%^&*()"];
            }
            else
            {
                isInvalid = true;
            }
            return isInvalid;
        }
    }



    /// <summary>
    /// 创建指定数量虚机配置类
    /// </summary>
    public class CreateDesktopsConfiguration
    {
        public CreateDesktops_UserNameRule createDesktops_UserNameRule;
        public CreateDesktops_PassswordRule createDesktops_Passsword;
        public int SpareDektopConut;
        public bool IsAdmin;

        /// <summary>
        /// The tips are concatenated in the order name rule then password rule. Null rules are
        /// skipped, so an empty result means no failing rule was reported.
        /// </summary>
        public string InvalidTip
        {
            get 
            {
                string tip = "";
                if (createDesktops_UserNameRule != null)
                {
                    tip += createDesktops_UserNameRule.InvalidTip;
                }
                if (createDesktops_Passsword != null)
                {
                    tip += createDesktops_Passsword.InvalidTip;
                }
                return tip;
            }
        }
        public bool IgnoreAssignedTerminal = true;     /// 自动创建账户时，忽略有分配精灵的终端
        public bool UseServerAvailableDesktop = true;  /// 使用主机的备用虚机进行分配精灵
    }

    //终端、服务器和会话对应类
    public class SessionData
    {
        private UserData _user;
        private WTSessionInfo _userSessionInfo; //会话信息
        private DateTime _loginTime;            //终端登录时间                
        private object _objInfo;                //终端或者服务器信息
        private string _terminalMac;            //终端mac地址
        private string _assignedServerMac;      //分配了的主机的mac地址
        private string _assignedServerName;     //分配了的主机的名字

        public UserData User
        {
            get { return this._user; }
        }

        public WTSessionInfo UserSessionInfo
        {
            get { return this._userSessionInfo; }
            set { this._userSessionInfo = value; }
        }

        public DateTime LoginTime
        {
            get { return this._loginTime; }
            set { this._loginTime = value; }
        }

        public object ObjInfo
        {
            get { return this._objInfo; }
            set { this._objInfo = value; }
        }

        public string TerminalMac
        {
            get { return this._terminalMac; }
            set { this._terminalMac = value; }
        }

        public string AssignedServerMac
        {
            get { return this._assignedServerMac; }
            set { this._assignedServerMac = value; }
        }

        public string AssignedServerName
        {
            get { return this._assignedServerName; }
            set { this._assignedServerName = value; }
        }

        public SessionData(UserData user) :this(user, string.Empty, null, null)
        {

        }

        public SessionData(UserData user, string strterminalMac) : this(user, strterminalMac, null, null)
        {
        }

        /// <summary>
        /// Delegating with null casts selects the four-argument constructor that takes a session
        /// info object, which prevents the call from recursing into this overload.
        /// </summary>
        public SessionData(UserData user, string strterminalMac, string assignedServerMac, string assignedServerName)
            : this(user, strterminalMac, (WTSessionInfo)null, (object)null)
        {
            this._assignedServerMac = assignedServerMac;
            this._assignedServerName = assignedServerName;
        }

        public SessionData(string strUserName, string strPassword, string strDescription, string strSubjection)
            :this(strUserName, strPassword, strDescription, strSubjection, string.Empty, null, null)
        {
        }

        public SessionData(string strUserName, string strPassword, string strDescription, string strSubjection, string strterminalMac, WTSessionInfo userSessionInfo, object ob)
        {
            this._user = new UserData(strUserName, strPassword, strDescription, strSubjection);

            //终端MAC地址
            this._terminalMac = strterminalMac;

            //会话信息
            this._userSessionInfo = userSessionInfo;

            //终端登录时间默认为1601/01/01 00:00:00
            this._loginTime = new DateTime(1601, 1, 1, 0, 0, 0, 0);

            this._objInfo = ob;
        }

        public SessionData(UserData user, string strterminalMac, WTSessionInfo userSessionInfo, object ob)
        {
            this._user = user;
            //终端MAC地址
            this._terminalMac = strterminalMac;

            //会话信息
            this._userSessionInfo = userSessionInfo;

            //终端登录时间默认为1601/01/01 00:00:00
            this._loginTime = new DateTime(1601, 1, 1, 0, 0, 0, 0);

            this._objInfo = ob;
        }

        public SessionData(UserData user, string strterminalMac, string strServerMac, string strServerName, WTSessionInfo userSessionInfo, object ob)
        {
            this._user = user;
            //终端MAC地址
            this._terminalMac = strterminalMac;

            //会话信息
            this._userSessionInfo = userSessionInfo;

            //终端登录时间默认为1601/01/01 00:00:00
            this._loginTime = new DateTime(1601, 1, 1, 0, 0, 0, 0);

            //主机和服务器信息
            this._assignedServerMac = strServerMac;
            this._assignedServerName = strServerName;

            this._objInfo = ob;
        }

        //是否有终端使用该帐户登陆
        public string IsTerminalLoginToString()
        {
            // Only the Active state counts as logged in, so a disconnected session still reports
            // "Not Logined".
            if (this._userSessionInfo != null && this._userSessionInfo.ConnectState == WTS_CONNECTSTATE_CLASS.WTSActive)
            {
                return "Logined";
            }
            return "Not Logined";
        }

        public bool IsSameUser(SessionData sessionData)
        {
            // Two entries are the same user when both Subjection and UserName match. A null
            // argument gives false.
            if (sessionData!=null&&this.User.Subjection == sessionData.User.Subjection && this.User.UserName == sessionData.User.UserName)
            {
                return true;
            }
            return false;
        }
    }

    //虚机连接状态
    public class WTSessionInfo
    {
        //初始程序名
        public string InitialProgram;           
        //应用程序名
        public string ApplicationName;          
        //初始程序工作目录路径
        public string WorkingDirectory;         
        //提供厂商的Id
        public string OEMId;                    
        //会话Id
        public int SessionId;
        //虚机用户名
        public string UserName;                 
        //会话名称
        public string WinStationName;
        //虚机用户所在域
        public string DomainName;               
        //连接状态
        public WTS_CONNECTSTATE_CLASS ConnectState;
        //客户端系统的编号
        public int ClientBuildNumber;
        //客户端名称
        public string ClientName;
        //客户程序完全路径
        public string ClientDirectory;
        //客户端产品Id
        public int ClientProductId;
        //客户端物理设备硬件Id
        public int ClientHardwareId;
        //客户端地址
        public WTS_CLIENT_ADDRESS ClientAddress;
        //客户端显示器信息
        public WTS_CLIENT_DISPLAY ClientDisplay;
        //网络类型
        public int ClientProtocolType;
        //空闲时间
        public int IdleTime;
        //登录时间
        public int LogonTime;
    }

    //会话数据
    public class WTSessionData
    {
        //会话Id
        private int SessionId;
        //连接状态
        private WTS_CONNECTSTATE_CLASS ConnectionState;
        //会话名称
        private string StationName;


        public WTSessionData(int sessionId, WTS_CONNECTSTATE_CLASS connState, string stationName)
        {
            this.SessionId = sessionId;
            this.ConnectionState = connState;

            // A null station name leaves StationName as null, so the result is the same either
            // way.
            if (stationName != null)
            {
                this.StationName = stationName;
            }

        }
        public int GetSessionId()
        {
            return this.SessionId;
        }
        public WTS_CONNECTSTATE_CLASS GetConnectState()
        {
            return this.ConnectionState;
        }
        public string GetStationName()
        {
            return this.StationName;
        }

        //将会话数据转成字符串
        public override string ToString()
        {
            return string.Format("{0} {1} {2}", this.SessionId, this.ConnectionState, this.StationName);
        }

    }

    //会话控制类
    class SessionControl
    {
        //获取服务器句柄
        //pServerName 服务器的名称
        [DllImport("wtsapi32.dll")]
        private static extern IntPtr WTSOpenServer([MarshalAs(UnmanagedType.LPStr)] String pServerName);
        //关闭服务器句柄
        //hServer	    要关闭的服务器结果
        [DllImport("wtsapi32.dll")]
        private static extern void WTSCloseServer(IntPtr hServer);

        //获取终端服务器上的会话列表
        //hServer		    要被枚举的的Terminal Services服务器句柄
        //Reserved		    保留值，必须为0
        //Version		    Terminal Services枚举会话的版本
        //ppSessionInfo	    WTS_SESSION_INFO结构的指针，该结构表示Terminal Server服务器上的会话
        //pCount		    ppSessionInfo返回的会话数量
        [DllImport("wtsapi32", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern Int32 WTSEnumerateSessions(
            IntPtr hServer,
            [MarshalAs(UnmanagedType.U4)] Int32 Reserved,
            [MarshalAs(UnmanagedType.U4)] Int32 Version,
            ref IntPtr ppSessionInfo,
            [MarshalAs(UnmanagedType.U4)] ref Int32 pCount);

        //获取终端服务器上的会话集合
        //hServer		    要被枚举的的Terminal Services服务器句柄
        //pLevel		    指示Terminal Services服务器返回的信息种类，此参数必须设置为1，WTS_SESSION_INFO_1描述的结构体
        //Filter		    指示要在ppSessionInfo中返回的会话类型
        //ppSessionInfo	    WTS_SESSION_INFO_1结构体指针
        //pCount		    枚举出的会话数量
        [DllImport("wtsapi32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 WTSEnumerateSessionsEx(
            IntPtr hServer,
            [MarshalAs(UnmanagedType.U4)] ref Int32 pLevel,
            [MarshalAs(UnmanagedType.U4)] Int32 Filter,
            ref IntPtr ppSessionInfo,
            [MarshalAs(UnmanagedType.U4)] ref Int32 pCount);

        //释放内存
        //pMemory		是一个指针在内存中，由WTSEnumerateProcesses和WTSEnumerateServers请求分配。
        [DllImport("wtsapi32.dll")]
        public static extern void WTSFreeMemory(IntPtr pMemory);

        //释放WTSEnumerateSessionsEx分配的内存
        //WTSTypeClass		    指定内存块中包含的WTS信息类型
        //pMemory			    指向一个WTS_SESSION_INFO_1结构体数组的指针
        //pCount			    元素个数
        [DllImport("wtsapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int WTSFreeMemoryEx(WTS_TYPE_CLASS WTSTypeClass, System.IntPtr pMemory, Int32 pCount);

        //注销会话
        //hServer		    服务器句柄，当前服务器为null
        //SessionId		    要注销的用户会话id，当SessionId为0时，系统会注销当前服务器的控制台会话
        //bWait			    函数是否等待直到消息处理
        [DllImport("wtsapi32.dll")]
        public static extern bool WTSLogoffSession(System.IntPtr hServer, int SessionId, bool bWait);

        //断开会话
        //SessionId		    要断开的用会话户ID，当SessionId为0时，系统断开当前服务器的控制台会话
        //bWait			    函数是否等待直到消息处理
        [DllImport("wtsapi32.dll")]
        public static extern bool WTSDisconnectSession(System.IntPtr hServer, int SessionId, bool bWait);

        //向指定的会话发送消息
        //nSessionId		消息要发送到的会话ID，此参数可以指定为WTS_CURRENT_SESSION
        //strTitle		    指向标题字符串缓冲区，该字符串将显示在信息框的标题栏中
        //nTitleSize		strTitle参数的字节数
        //strMessage		指向将显示在消息框中的消息字符串缓冲区
        //nMessageSize		strMessage参数的字节数
        //nStyle			指定消息框的内容和行为，包括显示在该对话框中的按钮和图标的种类。
        //nTimeout			指定等待的超时值，如果nTimeout = 0，那么函数将等待无限长的时间，直到用户响应了消息框。
        //nResponse			返回用户的响应
        //bWait			    TRUE，函数将会等待用户响应消息。FALSE将立即返回指定时间的更多响应，而无论用户是否响应
        [DllImport("wtsapi32", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool WTSSendMessageW(
            IntPtr hServer,
            [MarshalAs(UnmanagedType.U4)] Int32 nSessionId,
            String strTitle,
            [MarshalAs(UnmanagedType.U4)] Int32 nTitleSize,
            String strMessage,
            [MarshalAs(UnmanagedType.U4)] Int32 nMessageSize,
            [MarshalAs(UnmanagedType.U4)] Int32 nStyle,
            [MarshalAs(UnmanagedType.U4)] Int32 nTimeout,
            [MarshalAs(UnmanagedType.U4)] ref Int32 nResponse,
            bool bWait);

        //获取会话信息
        //hServer			    标识一个远程Terminal Services服务器。如果该值为NULL表示当前的服务器
        //sessionId		        要查询的会话标识符
        //wtsInfoClass		    要查询的信息种类
        //ppBuffer			    指向一个指向缓冲区的地址，当函数返回时，缓冲区包含所请求的信息
        //pBytesReturned		指向一个变量的指针接收由ppBuffer返回的字节数
        [DllImport("Wtsapi32.dll")]
        public static extern bool WTSQuerySessionInformation(System.IntPtr hServer, int sessionId, WTS_INFO_CLASS
        wtsInfoClass,
        out IntPtr ppBuffer, out uint pBytesReturned);

        //释放LSA分配的缓冲区
        [DllImport("secur32.dll", SetLastError = false)]
        private static extern uint LsaFreeReturnBuffer(IntPtr buffer);

        //枚举登录会话
        [DllImport("Secur32.dll", SetLastError = false)]
        private static extern uint LsaEnumerateLogonSessions(
                                out UInt64 LogonSessionCount,
                                out IntPtr LogonSessionList);

        //获取登录会话数据
        [DllImport("Secur32.dll", SetLastError = false)]
        private static extern uint LsaGetLogonSessionData(IntPtr luid,
                                                            out IntPtr ppLogonSessionData);


        //打开目标服务器
        public static IntPtr OpenServer(string Name)
        {
            return WTSOpenServer(Name);
        }

        //关闭目标服务器
        public static void CloseServer(IntPtr ServerHandle)
        {
            WTSCloseServer(ServerHandle);
        }

        //文件时间转成日期时间
        public DateTime FileTimeToDateTime(System.Runtime.InteropServices.ComTypes.FILETIME ft)

        {
            // FILETIME keeps the 64-bit tick count as two 32-bit halves. The low half is cast to
            // uint so that a set top bit is not sign-extended over the high half before the OR.
            return DateTime.FromFileTime(((long)ft.dwHighDateTime << 32) | (uint)ft.dwLowDateTime);
        }

        //获取虚机登陆信息
        public void ListSessions(string strServerDNS, ref Dictionary<string, Dictionary<string, WTSessionInfo>> wtsiDic)
        {

            IntPtr ServerHandle = IntPtr.Zero;

            ServerHandle = OpenServer(strServerDNS);

            IntPtr pUserName = IntPtr.Zero;
            try
            {
                uint bytes;
                IntPtr pSessionInfo = IntPtr.Zero;
                int sessionCnt = 0;
                // Reserved must be 0 and Version must be 1 for this call. A non-zero return means
                // success, and sessionCnt is only meaningful in that case.
                int retval = WTSEnumerateSessions(ServerHandle, 0, 1, ref pSessionInfo, ref
                    sessionCnt);
                // Entries in the session array are contiguous and each is the marshaled size of
                // WTS_SESSION_INFO. The walk uses Int64 arithmetic so the address is not truncated
                // in a 64-bit process.
                int dataSize = Marshal.SizeOf(typeof(WTS_SESSION_INFO));
                //64位系统时IntPtr是64位的
                long current = pSessionInfo.ToInt64();
                if (retval != 0)
                {
                    for (int i = 0; i < sessionCnt; i++)
                    {
                        WTS_SESSION_INFO si = (WTS_SESSION_INFO)Marshal.PtrToStructure((IntPtr)current, typeof(WTS_SESSION_INFO));
                        current += dataSize;

                        WTSessionInfo wtsi = new WTSessionInfo();
                        wtsi.SessionId = si.SessionId;

                        // pUserName is reused as the out buffer for every query. Each successful
                        // query's buffer is freed and the pointer reset before the next query
                        // overwrites it.
                        if (WTSQuerySessionInformation(ServerHandle, si.SessionId, WTS_INFO_CLASS.UserName, out pUserName, out bytes))
                        {
                            // The import has no CharSet, so the buffer is read as ANSI to match
                            // the strings that the query returns.
                            string userNameStr = Marshal.PtrToStringAnsi(pUserName);
                            WTSFreeMemory(pUserName);
                            pUserName = IntPtr.Zero;
                            
                            wtsi.UserName = userNameStr;
                        }

                        if (WTSQuerySessionInformation(ServerHandle, si.SessionId, WTS_INFO_CLASS.ConnectState, out pUserName, out bytes))
                        {
                            int connectState = Marshal.ReadInt32(pUserName);
                            WTSFreeMemory(pUserName);
                            pUserName = IntPtr.Zero;

                            wtsi.ConnectState = (WTS_CONNECTSTATE_CLASS)Enum.ToObject(typeof(WTS_CONNECTSTATE_CLASS),
                                connectState);
                        }

                        if (WTSQuerySessionInformation(ServerHandle, si.SessionId, WTS_INFO_CLASS.DomainName, out pUserName, out bytes))
                        {
                            //将域部分赋给domain
                            String domainStr = Marshal.PtrToStringAnsi(pUserName);
                            WTSFreeMemory(pUserName);
                            pUserName = IntPtr.Zero;
                            
                            wtsi.DomainName = domainStr;
                        }
                        if (WTSQuerySessionInformation(ServerHandle, si.SessionId, WTS_INFO_CLASS.ClientName, out pUserName, out bytes))
                        {
                            //客户端的名称
                            string clientNameStr = Marshal.PtrToStringAnsi(pUserName);
                            wtsi.ClientName = clientNameStr;
                            WTSFreeMemory(pUserName);
                            pUserName = IntPtr.Zero;
                        }

                        // Only sessions with a user name are recorded. They are grouped by domain,
                        // and within one domain the first session seen for a user name is kept and
                        // later ones are ignored.
                        if (wtsi.UserName != null && wtsi.UserName != string.Empty && wtsi.DomainName != string.Empty)
                        {
                            Dictionary<string, WTSessionInfo> dicTem = new Dictionary<string,WTSessionInfo>();
                            if (wtsiDic.TryGetValue(wtsi.DomainName, out dicTem))
                            {
                                if (!dicTem.ContainsKey(wtsi.UserName))
                                {
                                    dicTem.Add(wtsi.UserName, wtsi);
                                }
                            }
                            else
                            {
                                wtsiDic.Add(wtsi.DomainName, new Dictionary<string, WTSessionInfo>{{wtsi.UserName, wtsi}});
                            }
                        }
                        
                    }
                    
                }
                else if (string.IsNullOrEmpty(strServerDNS))
                {
                    Trace.WriteLine("ListSessions strServerDNS is null or empty,error code :" + Marshal.GetLastWin32Error().ToString());
                }
                else
                {
                    Trace.WriteLine("ListSessions strServerDNS is ," + strServerDNS + "error code :" + Marshal.GetLastWin32Error().ToString());
                }

                // The session array is freed on both paths. When enumeration failed, pSessionInfo
                // is still IntPtr.Zero.
                WTSFreeMemory(pSessionInfo);
            }
            finally
            {
                if (ServerHandle != IntPtr.Zero)
                {
                    CloseServer(ServerHandle);
                }
            }
        }

        //用户注销
        public bool LogoffSession(string strServerDNS, int nSessionId)
        {
            bool ret = false;
            IntPtr hServer = IntPtr.Zero;
            // A null server name leaves the handle at IntPtr.Zero, which the WTS calls treat as
            // the local server. In that case nothing is opened, so nothing is closed.
            if (strServerDNS != null)
            {
                hServer = OpenServer(strServerDNS);
            }
            try
            {
                // bWait is false, so the call returns without waiting for the logoff to finish.
                ret = WTSLogoffSession(hServer, nSessionId, false);
            }
            finally
            {
                if (hServer != IntPtr.Zero)
                {
                    CloseServer(hServer);
                }
            }
            return ret;
        }

        //用户断开
        public bool DisconnectSession(string strServerDNS, int nSessionId)
        {
            bool ret = false;
            IntPtr hServer = IntPtr.Zero;
            if (strServerDNS != null)
            {
                hServer = OpenServer(strServerDNS);
            }
            try
            {
                // bWait is false, so the call returns without waiting for the disconnect to
                // finish.
                ret = WTSDisconnectSession(hServer, nSessionId, false);
            }
            finally
            {
                if (hServer != IntPtr.Zero)
                {
                    CloseServer(hServer);
                }
            }
            return ret;
        }
        
        //发送消息到虚机
        public bool SendMessage(string strServerDNS, int nSessionId, List<string> message)
        {
            bool ret = false;
            IntPtr hServer = IntPtr.Zero;
            if (strServerDNS != null)
            {
                hServer = OpenServer(strServerDNS);
            }
            try
            {
                // The message list must hold the title at index 0 and the body at index 1. A
                // shorter list throws, the empty catch swallows it, and the method returns false.
                string title = message[0];
                string content = message[1];
                int pResponse = 0;

                const int MB_ICONINFORMATION = 0x00000040;
                const int MB_TOPMOST = 0x00001000;
                // Both sizes are in bytes, two per UTF-16 character, so a 5-character title is
                // passed as 10. A timeout of 0 with bWait false returns at once without a
                // response.
                ret = WTSSendMessageW(hServer, nSessionId, title, title.Length * 2, content, content.Length * 2,
                    MB_ICONINFORMATION | MB_TOPMOST, 0, ref pResponse, false);
            }
            catch { }
            finally
            {
                if (hServer != IntPtr.Zero)
                {
                    CloseServer(hServer);
                }
            }
            return ret;
        }

        /// 对于虚机登陆时，在服务器生成了用户的临时文件，通过此方法能获取虚机最后登陆时间。
        /// <param name="listUser">用户名列表</param>
        public Dictionary<string, DateTime> GetSessionDataTimeDic(List<string> listUser)
        {
            Dictionary<string, DateTime> dicSessionLoginTime = new Dictionary<string,DateTime>();
            foreach (string strUserName in listUser)
            {
                // Every requested user starts with the 1601-01-01 placeholder, so a user with no
                // matching logon session keeps that value. A duplicate name in listUser makes Add
                // throw before the try block is reached.
                dicSessionLoginTime.Add(strUserName, new DateTime(1601, 1, 1, 0, 0, 0, 0));
            }

            try 
            {
                //本地时间比utc时间多8个小时
                DateTime startTime = new DateTime(1601, 1, 1, 8, 0, 0, 0);
                UInt64 count;
                IntPtr luids = IntPtr.Zero;
                LsaEnumerateLogonSessions(out count, out luids);
                IntPtr current = luids;
                for (UInt64 i = 0; i < count; i++)
                {
                    IntPtr sessionData;
                    LsaGetLogonSessionData(current, out sessionData);
                    // The session data buffer is copied into a managed struct before any field is
                    // read, and the string fields still point into that buffer, so they must be
                    // read before LsaFreeReturnBuffer is called below.
                    SECURITY_LOGON_SESSION_DATA data = (SECURITY_LOGON_SESSION_DATA)Marshal.PtrToStructure(sessionData, typeof(SECURITY_LOGON_SESSION_DATA));
                    if (data.PSiD != IntPtr.Zero)
                    {
                        SecurityIdentifier sid = new SecurityIdentifier(data.PSiD);
                        string username = Marshal.PtrToStringUni(data.Username.buffer).Trim();
                        string domain = Marshal.PtrToStringUni(data.LoginDomain.buffer).Trim();
                        string logonPackage = Marshal.PtrToStringUni(data.AuthenticationPackage.buffer).Trim();
                        SECURITY_LOGON_TYPE logonType = (SECURITY_LOGON_TYPE)data.LogonType;

                        // The match is on the bare user name only, so users with the same name in
                        // different domains share one entry. With several sessions, the last one
                        // enumerated wins, not the latest time.
                        if (dicSessionLoginTime.ContainsKey(username))
                        {
                            dicSessionLoginTime[username] = startTime.AddTicks((long)data.LoginTime);
                        }
                    }
                    // LUIDs in the returned list are packed back to back, so the pointer steps by
                    // the LUID size (8 bytes) to reach the next one; the per-session buffer is
                    // freed after its fields have been copied into managed strings.
                    current = (IntPtr)(current.ToInt64() + Marshal.SizeOf(typeof(LUID)));        // move to next
                    LsaFreeReturnBuffer(sessionData);
                }
                LsaFreeReturnBuffer(luids);
           }
           catch
           { }

            return dicSessionLoginTime;
        }

        #region LSA related structure

        private struct SECURITY_LOGON_SESSION_DATA
        {
            public UInt32 Size;
            public LUID LoginID;
            public LSA_UNICODE_STRING Username;
            public LSA_UNICODE_STRING LoginDomain;
            public LSA_UNICODE_STRING AuthenticationPackage;
            public UInt32 LogonType;
            public UInt32 Session;
            public IntPtr PSiD;
            public UInt64 LoginTime;
            public LSA_UNICODE_STRING LogonServer;
            public LSA_UNICODE_STRING DnsDomainName;
            public LSA_UNICODE_STRING Upn;
        }

        private struct LSA_UNICODE_STRING
        {
            public UInt16 Length;
            public UInt16 MaximumLength;
            public IntPtr buffer;
        }

        private struct LUID
        {
            public UInt32 LowPart;
            public UInt32 HighPart;
        }

        private enum SECURITY_LOGON_TYPE : uint
        {
            Interactive = 2,        //The security principal is logging on interactively.
            Network,                //The security principal is logging using a network.
            Batch,                  //The logon is for a batch process.
            Service,                //The logon is for a service account.
            Proxy,                  //Not supported.
            Unlock,                 //The logon is an attempt to unlock a workstation.
            NetworkCleartext,       //The logon is a network logon with cleartext credentials.
            NewCredentials,         //Allows the caller to clone its current token and specify new credentials for outbound connections.
            RemoteInteractive,      //A terminal server session that is both remote and interactive.
            CachedInteractive,      //Attempt to use the cached credentials without going out across the network.
            CachedRemoteInteractive,//Same as RemoteInteractive, except used internally for auditing purposes.
            CachedUnlock            //The logon is an attempt to unlock a workstation.
        }
        #endregion
    }

    public class ServerUser
    {
        private string _userName = String.Empty;
        private string _subjection = String.Empty;
        
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public String Subjection
        {
            get { return _subjection; }
            set { _subjection = value; }
        }

        public ServerUser(string userName, string subjection)
        {
            _userName = userName;
            _subjection = subjection;
        }

        public bool IsSameValue(ServerUser su)
        {
            // su must not be null; its properties are read without a check.
            if (_userName == su.UserName &&
                _subjection == su.Subjection)
            {
                return true;
            }
            return false;
        }
    }

    public class ServerData
    {
        private string _serverName = string.Empty;
        private string _remoteDesktopUsersGroup = string.Empty;
        private string _administratorsGroup = string.Empty;
        public ServerData(string serverName, string remoteDesktopUsersGroup, string admimistratorsGroup)
        {
            this._serverName = serverName;
            this._remoteDesktopUsersGroup = remoteDesktopUsersGroup;
            this._administratorsGroup = admimistratorsGroup;
        }

        public ServerData(ServerData serverData)
        {
            // A null source leaves all three fields as empty strings, not null.
            if (serverData != null)
            {
                this._serverName = serverData.ServerName;
                this._remoteDesktopUsersGroup = serverData.RemoteDesktopUsersGroup;
                this._administratorsGroup = serverData.AdministratorsGroup;
            }
        }

        public string ServerName
        {
            get { return this._serverName; }
        }

        public string RemoteDesktopUsersGroup
        {
            get { return this._remoteDesktopUsersGroup; }
        }

        public string AdministratorsGroup
        {
            get { return this._administratorsGroup; }
        }
    }

    //虚机IP管理
    public class DomainComputer
    {
        private string _computerName = string.Empty;
        private string _computerIp;

        public string ComputerName
        {
            get { return _computerName; }
            set { _computerName = value; }
        }

        public string ComputerIp
        {
            get { return _computerIp; }
            set { _computerIp = value; }
        }

        public DomainComputer(string computerName, string computerIp)
        {
            _computerName = computerName;
            _computerIp = computerIp;
        }
    }

    /// <summary>
    /// 存放主机登陆基础数据信息
    /// </summary>
    public class ServerLogonData
    {
        private string _aduser;
        private string _domain;
        private string _dns;
        private string _adpassword;
        private string _mac;

        private ServerData _serverData;


        /// <summary>
        /// AD域用户名
        /// </summary>
        public string AdUser
        {
            get { return this._aduser; }
        }

        /// <summary>
        /// 主机Mac地址
        /// </summary>
        public string Mac
        {
            get { return this._mac; }
            set { this._mac = value; }
        }

        ///主机域名
        public string Domain
        {
            get { return _domain; }
            set { _domain = value; }
        }

        ///AD域用户密码
        public string AdPassword
        {
            get { return this._adpassword; }
            set { this._adpassword = value; }
        }

        public string DNS
        {
            get { return this._dns; }
            set { this._dns = value; }
        }

        public ServerData ServerData
        {
            get { return _serverData; }
        }

        public ServerLogonData(string strdomain, string strmac, string strdns, string straduser, string stradpassword, ServerData serverData)
        {
            _aduser = straduser;
            _domain = strdomain;
            _mac = strmac;
            _dns = strdns;
            _adpassword = stradpassword;
            // A fresh ServerData is built from the argument, so later changes to the caller's
            // reference are not seen here. A null argument gives an object with empty fields.
            this._serverData = new ServerData(serverData);
        }
    }
}
