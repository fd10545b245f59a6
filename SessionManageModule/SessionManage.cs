/*
 * Validates the inputs for batch-creating desktop accounts and turns them into user names: a user
 * name is a prefix, a zero-padded counter and a postfix, and each password must pass a set of
 * checks. Both rule classes validate in their constructors and expose the outcome through
 * InvalidTip and Preview, and CreateDesktopsConfiguration joins their messages. SessionData,
 * ServerUser, ServerData, DomainComputer and ServerLogonData are data holders that pair users with
 * terminals, sessions and servers. SessionControl wraps Windows Terminal Services calls to list,
 * log off, disconnect and message sessions, opening a server handle per call and closing it in a
 * finally block. SessionManage combines local users read from the database with domain users found
 * in sessions on this machine, and builds per-user folder paths from both.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Principal;
using System.DirectoryServices;
using LanguageManage;
using System.Text.RegularExpressions;
using System.IO;
using DataBaseManage;

namespace SessionManageModule
{
    /// <summary>
    /// 创建指定数量虚机配置类
    /// </summary>
    public class CreateDesktops_UserNameRule
    {
        /// <summary>
        /// Nine digits caps the start number at 999,999,999, which is below int.MaxValue, so a
        /// digits-only start number of allowed length always parses.
        /// </summary>
        private const int MaxAvariableStartNumberLength = 9;   //可变部分最大起始值的长度
        public readonly int TotalUserCount;   //总数
        public CreateUserNameMode createUserNameMode;
        /// <summary>
        /// Both limits are static and shared by every instance, so changing MaxLength changes the
        /// check for all rules; MaxLength caps prefix plus counter plus postfix.
        /// </summary>
        public static int MaxAvariableLength = 9;
        public static int MaxLength = 20;
        public readonly string Prefix;   //不变的前缀
        public readonly string Posfix;    //不变的后缀
        public readonly string AvariableLenth;  //可变部分长度
        public readonly string AvariableStartNumber;  // 可变部分开始数字
        /// <summary>
        /// Only lowercase letters and digits pass, and the empty string matches, so an empty prefix
        /// or postfix is accepted; Prefix and Posfix must not be null in custom mode, because
        /// Regex.IsMatch throws on null.
        /// </summary>
        System.Text.RegularExpressions.Regex _regUserName = new System.Text.RegularExpressions.Regex("^[a-z0-9]*$");
        System.Text.RegularExpressions.Regex _regAvariableStartNumber = new System.Text.RegularExpressions.Regex("^[0-9]*$");
        /// <summary>
        /// Holds the message text, which always ends in "\r\n". It is assigned only when a check
        /// fails and is not reset by IsValid.
        /// </summary>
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
            // The boolean result is discarded; the constructor runs IsValid only for its side
            // effects. In auto mode no fields besides the count are set, so InvalidTip and Preview
            // stay empty.
            IsValid();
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
            // Validation happens here once, so callers read InvalidTip or Preview right after
            // construction to learn the outcome.
            IsValid();
        }

        /// <summary>
        /// This returns true when the rules pass. Auto mode always passes. In
        /// custom mode it fills InvalidTip with the last failing rule and, on success, fills
        /// Preview.
        /// </summary>
        private bool IsValid()
        {
            bool isValid = false;
            if (this.createUserNameMode == CreateUserNameMode.Auto)
            {
                isValid = true;
                return isValid;
            }
            bool isPrefixInvalid = false;
            bool isPosfixInvalid = false;
            bool isavariableLenthInvalid = false;
            bool isAvariableStartNumberInvalid = false;
            bool isTotalInvalid = false;
            // These -1 starting values are always replaced by the TryParse calls below. On
            // failure, TryParse writes 0.
            int avariableStartNumber = -1;
            int avariableLen = -1;
            int preAndPostfixLength = 0;
            // Each later failing check overwrites _tip, so the message shown is the one from the
            // last failed group. The only exception is the postfix check, which keeps an earlier
            // prefix message.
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
                // Prefix and postfix share one message, so it is written only if the prefix check
                // has not already set it.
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
            // A negative width is refused; 0 pads nothing. A failed parse leaves avariableLen
            // at 0.
            if (!int.TryParse(AvariableLenth, out avariableLen) || avariableLen < 0)
            {
               
                this._tip = Language.MapLanguages["The various part format should be positive integer"] + "\r\n";
                isavariableLenthInvalid = true;
               
            }
            // The checks run in order: empty, then longer than nine characters, then not an
            // integer, then negative. For example, "-5" is two characters and parses as -5, so it
            // reaches the negative branch. "12a" fails at the parse step.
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

            // The length rule is checked only when all four field groups pass, because it needs
            // the parsed width and start number.
            if (!isPrefixInvalid && !isPosfixInvalid && !isavariableLenthInvalid && !isAvariableStartNumberInvalid)
            {
                // This branch fires when the fixed parts alone exceed the limit, before any
                // counter width is added.
                if (preAndPostfixLength > MaxLength)
                {
                    this._tip = Language.MapLanguages["Username Length can not exceed "] + MaxLength.ToString() + "\r\n";
                    isTotalInvalid = true;
                }
                else
                {
                    /// 对可变部总位数进行校验
                    int eventualAvariableStartNumber = avariableStartNumber + this.TotalUserCount - 1;///最后一个可变部值
                    // The counter's width is the declared width unless the start text or the last
                    // value has more digits. For example, width 3 with a last value of 1004 counts
                    // 4 characters, while a last value of 50 counts 3.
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

                        // The "D" format pads with leading zeros to the given width and never
                        // truncates. For example, 1 with width 3 gives "001", 1004 with width 3
                        // stays "1004", and width 0 adds no padding.
                        firstUsernamee += avariableStartNumber.ToString("D" + avariableLen.ToString());
                        lastUsernamee += eventualAvariableStartNumber.ToString("D" + avariableLen.ToString());

                        if (!String.IsNullOrEmpty(Posfix))
                        {
                            firstUsernamee += Posfix;
                            lastUsernamee += Posfix;
                        }

                        // For prefix "user", width 3, start 1 and 50 users, the preview reads
                        // "user001", the localized "to", then "user050".
                        this._preview = string.Format(firstUsernamee + " " + Language.MapLanguages["to"] + " " + lastUsernamee);
                    }
                }

                // This is the only place in custom mode that can set the result to true; every
                // earlier failure leaves it false.
                isValid = !isTotalInvalid;
            }

            return isValid;
        }

        public string GetUserName(int currentNumber)
        {
            string userName = "";
            // Validation runs again on every call, and an invalid rule yields an empty string.
            // currentNumber is not checked against the start or the total.
            if (IsValid())
            {
                int avariableLen = -1;
                // In auto mode AvariableLenth is null, the parse fails and the width is 0, so the
                // name is the bare number with no prefix or postfix.
                int.TryParse(AvariableLenth, out avariableLen);
                string tempStr = "";
                if (!String.IsNullOrEmpty(Prefix))
                {
                    tempStr += Prefix;
                }
                // Example: prefix "pc", width 4, postfix "x" and number 7 produce "pc0007x".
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
        /// <summary>
        /// A valid length runs from 6 to 20 characters inclusive.
        /// </summary>
        private const int MaxLength = 20;  //用户密码最大长度
        private const int MinLength = 6;   //用户密码最小长度

        public CreatePasswordMode createPasswordMode;
        public string Password;

        /// <summary>
        /// Only ASCII letters, digits and the ten symbols listed are allowed; any other character,
        /// including a space, fails.
        /// </summary>
        System.Text.RegularExpressions.Regex _regPassword = new System.Text.RegularExpressions.Regex("^[A-Za-z0-9!@#$%^&*()]*$");
        private string _tip = "";

        public string InvalidTip
        {
            get { return this._tip; }
        }


        public CreateDesktops_PassswordRule(bool Unified, string password)
        {
            // A unified password maps to Auto and anything else maps to Custom. Since neither is
            // EqualUserName, the early pass in IsValid is never taken from this constructor.
            createPasswordMode = Unified==true?CreatePasswordMode.Auto:CreatePasswordMode.Custom;
            Password = password;
            // Checks run only here; assigning Password later does not run them again or update
            // InvalidTip.
            IsValid();
        }

        private bool IsValid()
        {
            bool isValid = false;
            if (this.createPasswordMode == CreatePasswordMode.EqualUserName)
            {
                isValid = true;
                return isValid;
            }

            // The checks form an else-if chain, so only the first failure is reported. For
            // example, "abc" is non-empty and at most 20 characters, then fails the minimum of 6.
            // Unlike user-name tips, these messages carry no trailing "\r\n".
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
                isValid = true;
            }
            return isValid;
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

        public string InvalidTip
        {
            get 
            {
                // Tips are concatenated with the user-name tip first. A null rule contributes
                // nothing, and an empty result means neither rule recorded a failure.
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

        /// <summary>
        /// With uncast nulls, overload resolution prefers the string/string constructor, so this
        /// constructor and the next reach the four-string constructor, which leaves server MAC and
        /// name null.
        /// </summary>
        public SessionData(UserData user) :this(user, string.Empty, null, null)
        {

        }

        public SessionData(UserData user, string strterminalMac) : this(user, strterminalMac, null, null)
        {
        }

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
            // This overload builds a fresh UserData from the four strings, unlike the others,
            // which keep the caller's instance.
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
            // Only an active connection counts as logged in; a disconnected or idle session, or no
            // session info, reports "Not Logined".
            if (this._userSessionInfo != null && this._userSessionInfo.ConnectState == WTS_CONNECTSTATE_CLASS.WTSActive)
            {
                return "Logined";
            }
            return "Not Logined";
        }

        public bool IsSameUser(SessionData sessionData)
        {
            // Users match on Subjection and UserName using ordinal, case-sensitive string
            // equality; a null argument gives false.
            if (sessionData!=null&&this.User.Subjection == sessionData.User.Subjection && this.User.UserName == sessionData.User.UserName)
            {
                return true;
            }
            return false;
        }
    }

    //会话控制类
    partial class SessionControl
    {
        //文件时间转成日期时间
        public DateTime FileTimeToDateTime(System.Runtime.InteropServices.ComTypes.FILETIME ft)

        {
            // The low half is cast to uint so its sign bit is not extended. For example, high 1
            // and low 0xFFFFFFFF combine to 0x1FFFFFFFF; without the cast the int -1 would fill
            // the top 32 bits. FromFileTime returns local time.
            return DateTime.FromFileTime(((long)ft.dwHighDateTime << 32) | (uint)ft.dwLowDateTime);
        }

        //获取虚机登陆信息
        public void ListSessions(string strServerDNS, ref Dictionary<string, Dictionary<string, WTSessionInfo>> wtsiDic)
        {

            IntPtr ServerHandle = IntPtr.Zero;

            // The handle opened here is released in the finally block whenever it is non-zero.
            ServerHandle = OpenServer(strServerDNS);

            IntPtr pBuffer = IntPtr.Zero;
            try
            {
                uint bytes;
                IntPtr pSessionInfo = IntPtr.Zero;
                int sessionCnt = 0;
                // Win32 requires Reserved to be 0 and Version to be 1; a non-zero return means the
                // session array and count were filled.
                int retval = WTSEnumerateSessions(ServerHandle, 0, 1, ref pSessionInfo, ref
                    sessionCnt);
                int dataSize = Marshal.SizeOf(typeof(WTS_SESSION_INFO));
                //64位系统时IntPtr是64位的
                long current = pSessionInfo.ToInt64();
                if (retval != 0)
                {
                    for (int i = 0; i < sessionCnt; i++)
                    {
                        // The array is walked by adding the marshalled structure size to a 64-bit
                        // address, one element per session.
                        WTS_SESSION_INFO si = (WTS_SESSION_INFO)Marshal.PtrToStructure((IntPtr)current, typeof(WTS_SESSION_INFO));
                        current += dataSize;

                        WTSessionInfo wtsi = new WTSessionInfo();
                        wtsi.SessionId = si.SessionId;

                        // pBuffer is reused as the out buffer for every query. Each successful
                        // query's buffer is freed and the pointer reset before the next query
                        // overwrites it.
                        if (WTSQuerySessionInformation(ServerHandle, si.SessionId, WTS_INFO_CLASS.UserName, out pBuffer, out bytes))
                        {
                            // Strings are read as ANSI text, so the imported query must return
                            // single-byte strings for names to decode correctly.
                            string userNameStr = Marshal.PtrToStringAnsi(pBuffer);
                            WTSFreeMemory(pBuffer);
                            pBuffer = IntPtr.Zero;
                            
                            wtsi.UserName = userNameStr;
                        }

                        if (WTSQuerySessionInformation(ServerHandle, si.SessionId, WTS_INFO_CLASS.ConnectState, out pBuffer, out bytes))
                        {
                            // The state is the first 32-bit value in the buffer; Enum.ToObject
                            // converts any number, including values the enum does not name.
                            int connectState = Marshal.ReadInt32(pBuffer);
                            WTSFreeMemory(pBuffer);
                            pBuffer = IntPtr.Zero;

                            wtsi.ConnectState = (WTS_CONNECTSTATE_CLASS)Enum.ToObject(typeof(WTS_CONNECTSTATE_CLASS),
                                connectState);
                        }

                        if (WTSQuerySessionInformation(ServerHandle, si.SessionId, WTS_INFO_CLASS.DomainName, out pBuffer, out bytes))
                        {
                            //将域部分赋给domain
                            String domainStr = Marshal.PtrToStringAnsi(pBuffer);
                            WTSFreeMemory(pBuffer);
                            pBuffer = IntPtr.Zero;
                            
                            wtsi.DomainName = domainStr;
                        }
                        if (WTSQuerySessionInformation(ServerHandle, si.SessionId, WTS_INFO_CLASS.ClientName, out pBuffer, out bytes))
                        {
                            //客户端的名称
                            string clientNameStr = Marshal.PtrToStringAnsi(pBuffer);
                            wtsi.ClientName = clientNameStr;
                            WTSFreeMemory(pBuffer);
                            pBuffer = IntPtr.Zero;
                        }

                        // Sessions without a user name, such as services or listeners, and
                        // sessions with an empty domain are skipped.
                        if (wtsi.UserName != null && wtsi.UserName != string.Empty && wtsi.DomainName != string.Empty)
                        {
                            Dictionary<string, WTSessionInfo> domainSessions = new Dictionary<string,WTSessionInfo>();
                            // Sessions are grouped by domain and then by user name, and the first
                            // session seen for a user wins. Inner dictionaries use the default
                            // case-sensitive comparer, while the outer key comparison depends on
                            // the dictionary the caller passes in.
                            if (wtsiDic.TryGetValue(wtsi.DomainName, out domainSessions))
                            {
                                if (!domainSessions.ContainsKey(wtsi.UserName))
                                {
                                    domainSessions.Add(wtsi.UserName, wtsi);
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
                    // On enumeration failure nothing is added to the dictionary, and only a trace
                    // line with the last Win32 error is written.
                    Trace.WriteLine("ListSessions strServerDNS is null or empty,error code :" + Marshal.GetLastWin32Error().ToString());
                }
                else
                {
                    Trace.WriteLine("ListSessions strServerDNS is ," + strServerDNS + "error code :" + Marshal.GetLastWin32Error().ToString());
                }

                // The session array from the enumeration is returned to the WTS allocator here.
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
            // With a null name the handle stays IntPtr.Zero, which Terminal Services treats as the
            // current server; that handle is not closed afterward.
            if (strServerDNS != null)
            {
                hServer = OpenServer(strServerDNS);
            }
            try
            {
                // Passing false for bWait returns without waiting for the logoff to complete.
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
                // As with logoff, false for bWait returns at once; the result only reports whether
                // the request was accepted.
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
                // The list must hold at least two entries, title then body. A shorter list throws
                // here, the catch swallows it, and the method returns false.
                string title = message[0];
                string content = message[1];
                int pResponse = 0;

                const int MB_ICONINFORMATION = 0x00000040;
                const int MB_TOPMOST = 0x00001000;
                // The lengths are in bytes, hence two per UTF-16 character. A timeout of 0 with
                // bWait false returns at once, so pResponse is not used.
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
    }

    /// <summary>
    /// This class does not override Equals or GetHashCode, so as a dictionary key every instance is
    /// distinct by reference; value comparison goes through IsSameValue.
    /// </summary>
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
            // Names and subjections are compared ordinally and case-sensitively; su must not be
            // null.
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
            // A null source leaves all three fields as empty strings rather than null.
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
            // Stores its own copy, so ServerData is never null here even when the argument is
            // null.
            this._serverData = new ServerData(serverData);
        }
    }

    /// <summary>
    /// 会话管理：本机用户来自SessionData表，域用户来自本机上登录的终端会话
    /// </summary>
    public class SessionManage
    {
        public event Action<SessionData> AddUserEvent;
        public event Action<string, string> AddRemoteDomainUserEvent;

        private readonly SessionDataBsae _sessionDataBsae;
        private readonly SessionControl _sessionControl = new SessionControl();

        public SessionManage(DataBaseInterface dataBaseInterface)
        {
            _sessionDataBsae = new SessionDataBsae(dataBaseInterface);
        }

        //本机用户，null表示读库失败
        public Dictionary<ServerUser, SessionData> GetSessionDatas()
        {
            List<SessionData> sessionDatas = _sessionDataBsae.GetAllSessionData();
            if (sessionDatas == null)
            {
                // A null list from the database layer passes through as null, so callers can tell
                // a failed read apart from an empty table.
                return null;
            }
            Dictionary<ServerUser, SessionData> dic = new Dictionary<ServerUser, SessionData>();
            foreach (SessionData sessionData in sessionDatas)
            {
                // Each key is a new instance, so two rows with the same name and subjection both
                // get added instead of colliding.
                dic.Add(new ServerUser(sessionData.User.UserName, sessionData.User.Subjection), sessionData);
            }
            return dic;
        }

        //会话所在的域（本机名以外的第一个域），没有域会话时为空
        public string DomainName
        {
            get
            {
                // Each access enumerates the machine's sessions again. When sessions span several
                // domains, only the first key enumerated is returned.
                foreach (string domain in ListDomainSessions().Keys)
                {
                    return domain;
                }
                return string.Empty;
            }
        }

        //以域帐户登录本机的用户名
        public IEnumerable<string> GetRemoteDomainUsers()
        {
            Dictionary<string, WTSessionInfo> users;
            // Sessions are listed twice here, once directly and once through DomainName. With no
            // domain sessions, DomainName is empty, no key matches, and an empty list is returned.
            if (ListDomainSessions().TryGetValue(DomainName, out users))
            {
                return new List<string>(users.Keys);
            }
            return new List<string>();
        }

        //本机用户以用户名、域用户以"用户名.域名"为键，值为 %SystemDrive%\Users\键\folder
        public Dictionary<string, string> GetLocalAndDomainUserFolderPath(string folder)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            string usersRoot = Path.Combine(Environment.GetEnvironmentVariable("SystemDrive") + @"\", "Users");
            Dictionary<ServerUser, SessionData> localUsers = GetSessionDatas();
            if (localUsers != null)
            {
                foreach (ServerUser user in localUsers.Keys)
                {
                    // The indexer overwrites instead of throwing, so a later domain entry with the
                    // same key replaces a local one. If the database read fails, only domain users
                    // appear.
                    dic[user.UserName] = Path.Combine(usersRoot, user.UserName, folder);
                }
            }
            string domainName = DomainName;
            foreach (string user in GetRemoteDomainUsers())
            {
                string key = user + "." + domainName;
                dic[key] = Path.Combine(usersRoot, key, folder);
            }
            return dic;
        }

        //本机会话按域分组，去掉本机帐户所在的"域"（即本机名）
        private Dictionary<string, Dictionary<string, WTSessionInfo>> ListDomainSessions()
        {
            Dictionary<string, Dictionary<string, WTSessionInfo>> wtsiDic =
                new Dictionary<string, Dictionary<string, WTSessionInfo>>(StringComparer.OrdinalIgnoreCase);
            _sessionControl.ListSessions(Environment.MachineName, ref wtsiDic);
            wtsiDic.Remove(Environment.MachineName);
            return wtsiDic;
        }
    }
}
