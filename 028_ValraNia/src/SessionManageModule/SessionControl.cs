using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace SessionManageModule
{
    /// <summary>
    /// Wraps the Terminal Services and LSA calls used to list, query, log off, disconnect and
    /// message sessions, and to look up logon times.
    /// </summary>
    internal class SessionControl
    {
        #region 引入Windows Terminal API 函数定义
        [DllImport("wtsapi32.dll")]
        static extern IntPtr WTSOpenServer([MarshalAs(UnmanagedType.LPStr)] String pServerName);
        [DllImport("wtsapi32.dll")]
        static extern void WTSCloseServer(IntPtr hServer);
        [DllImport("wtsapi32", SetLastError = true, CharSet = CharSet.Auto)]
        static extern Int32 WTSEnumerateSessions(
            IntPtr hServer,
            [MarshalAs(UnmanagedType.U4)] Int32 Reserved,
            [MarshalAs(UnmanagedType.U4)] Int32 Version,
            ref IntPtr ppSessionInfo,
            [MarshalAs(UnmanagedType.U4)] ref Int32 pCount);

        [DllImport("wtsapi32.dll")]
        public static extern void WTSFreeMemory(IntPtr pMemory);
        [DllImport("wtsapi32.dll")]
        public static extern bool WTSLogoffSession(Int32 hServer, Int32 SessionId,bool bWait);
        [DllImport("wtsapi32.dll")]
        public static extern bool WTSDisconnectSession(Int32 hServer, Int32 SessionId, bool bWait);
        [DllImport("wtsapi32", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool WTSSendMessageW(
            Int32 hServer, 
            Int32 nSessionId,
            string strTitle,
            Int32 nTitleSize,
            string strMessage,
            Int32 nMessageSize,
            Int32 nStyle,
            Int32 nTimeout,
            ref Int32 nResponse,
            bool bWait);
        [DllImport("Wtsapi32.dll")]
        public static extern bool WTSQuerySessionInformation(IntPtr hServer, int sessionId, WTS_INFO_CLASS wtsInfoClass, out IntPtr ppBuffer, out uint pBytesReturned);
                
        #endregion
        [DllImport("secur32.dll", SetLastError = false)]
        private static extern UInt32 LsaFreeReturnBuffer(IntPtr buffer);
        [DllImport("Secur32.dll", SetLastError = false)]
        private static extern UInt32 LsaEnumerateLogonSessions
        (out UInt64 LogonSessionCount, out IntPtr LogonSessionList);
        [DllImport("Secur32.dll", SetLastError = false)]
        private static extern UInt32 LsaGetLogonSessionData(IntPtr luid, out IntPtr ppLogonSessionData);
        #region WinAPI Declaration of Logon Authentication Package identifiers
        /// <summary>Logon Authentication Package identifiers defined by Microsoft</summary>
        enum SECURITY_LOGON_TYPE : uint
        {
            Interactive = 2,    //Interactively logged on (locally or remotely)
            Network,            //Accessing system via network
            Batch,              //Started as a batch job
            Service,            //Started as a service
            Proxy,              //Use as a proxy
            Unlock,             //Unlock workstation
            NetworkCleartext,   //Network, passes cleartext credentials
            NewCredentials,     //Clone caller. new default credentials
            RemoteInteractive,  //Remote, yet interactive. Terminal server
            CachedInteractive,  //Try cached credentials without hitting network
            CachedRemoteInteractive,    // same as RemoteInteractive, passes logon credentials
            CachedUnlock        //Cached credentials
        }
        #endregion

        #region WinAPI Declaration of SECURITY_LOGON_SESSION_DATA


        /// <summary>LSA_UNICODE_STRING</summary>
        struct LSA_UNICODE_STRING
        {
            public ushort Length;
            public ushort MaximumLength;
            public IntPtr buffer;
        }

        /// <summary>LUID</summary>
        struct LUID
        {
            public uint LowPart;
            public uint HighPart;
        }

        /// <summary>SECURITY_LOGON_SESSION_DATA</summary>
        struct SECURITY_LOGON_SESSION_DATA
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
        #endregion


        public SessionControl()
        {
        }
        /// <summary>
        /// Returns whatever handle WTSOpenServer gives, including IntPtr.Zero, with no check.
        /// </summary>
        private IntPtr OpenServer(String Name)
        {
            IntPtr server = WTSOpenServer(Name);
            return server;
        }

        private void CloseServer(IntPtr ServerHandle)
        {
            WTSCloseServer(ServerHandle);
        }

        /// <summary>
        /// An empty ServerName leaves the handle at IntPtr.Zero, which the native calls take to
        /// mean the local server.
        /// </summary>
        public List<WTSessionData> ListSessions(String ServerName)
        {
            IntPtr server = IntPtr.Zero;
            List<WTSessionData> ret = new List<WTSessionData>();
            if(ServerName!=string.Empty)
            server = OpenServer(ServerName);

            try
            {
                IntPtr pSessionInfo = IntPtr.Zero;

                Int32 sessionCount = 0;
                // Version must be 1, and a zero return means failure, which gives an empty list.
                Int32 retval = WTSEnumerateSessions(server, 0, 1, ref pSessionInfo, ref sessionCount);
                // Each record sits dataSize bytes after the previous one, so the pointer steps by
                // the marshalled size of WTS_SESSION_INFO and not by a field count.
                Int32 dataSize = Marshal.SizeOf(typeof(WTS_SESSION_INFO));

                // The address is kept as Int64 so the pointer arithmetic also works in a 64-bit
                // process.
                Int64 current = pSessionInfo.ToInt64();
               

                    if (retval != 0)
                    {
                        for (int i = 0; i < sessionCount; i++)
                        {
                            WTS_SESSION_INFO si = (WTS_SESSION_INFO)Marshal.PtrToStructure((System.IntPtr)current, typeof(WTS_SESSION_INFO));
                           
                            current += dataSize;

                            ret.Add(new WTSessionData(si.SessionID, si.State,si.pWinStationName));
                        }
                }

                // The array belongs to wtsapi32 and must be released with WTSFreeMemory, never
                // with Marshal.FreeHGlobal.
                WTSFreeMemory(pSessionInfo);
            }
            finally
            {
                // Only a handle that was really opened is closed, so the local case never closes
                // IntPtr.Zero.
                if (server != IntPtr.Zero)
                    CloseServer(server);
            }
         
               return ret;
            
        }

        /// <summary>
        /// Queries the fields one by one; an early failed query returns info with only the fields
        /// read so far.
        /// </summary>
        public WTSessionInfo GetSessionInfo(String ServerName, Int32 SessionId)
        {
            IntPtr server = IntPtr.Zero;
            if (ServerName != string.Empty)
                server = OpenServer(ServerName);

            WTSessionInfo info = new WTSessionInfo();
            try
            {
                IntPtr buffer = IntPtr.Zero;
                uint bufflen;
                bool blRet;
                string strTemp;

                // Each query allocates a fresh buffer, which is freed before the next call reuses
                // the variable.
                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ApplicationName, out buffer, out bufflen);
                if (!blRet) return info;
                strTemp = Marshal.PtrToStringAnsi(buffer);
                info.ApplicationName = strTemp;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ClientAddress, out buffer, out bufflen);
                if (!blRet) return info;
                WTS_CLIENT_ADDRESS ClientAddress = (WTS_CLIENT_ADDRESS)Marshal.PtrToStructure(buffer, typeof(WTS_CLIENT_ADDRESS));
                info.ClientAddress = ClientAddress;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ClientBuildNumber, out buffer, out bufflen);
                if (!blRet) return info;
                Int32 intTemp = Marshal.ReadInt32(buffer);
                info.ClientBuildNumber = intTemp;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ClientDirectory, out buffer, out bufflen);
                if (!blRet) return info;
                strTemp = Marshal.PtrToStringAnsi(buffer);
                info.ClientDirectory = strTemp;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ClientDisplay, out buffer, out bufflen);
                if (!blRet) return info;
                WTS_CLIENT_DISPLAY ClientDisplay = (WTS_CLIENT_DISPLAY)Marshal.PtrToStructure(buffer, typeof(WTS_CLIENT_DISPLAY));
                info.ClientDisplay = ClientDisplay;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ClientHardwareId, out buffer, out bufflen);
                if (!blRet) return info;
                intTemp = Marshal.ReadInt32(buffer);
                info.ClientHardwareId = intTemp;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                // From here on, blRet is not checked before the buffer is read, until IdleTime.
                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ClientName, out buffer, out bufflen);
                strTemp = Marshal.PtrToStringAnsi(buffer);
                info.ClientName = strTemp;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ClientProductId, out buffer, out bufflen);
                // ClientProductId and ClientProtocolType are 16-bit values, so only two bytes are
                // read.
                short shortTemp = Marshal.ReadInt16(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                info.ClientProductId = shortTemp;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ClientProtocolType, out buffer, out bufflen);
                shortTemp = Marshal.ReadInt16(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                info.ClientProtocolType = shortTemp;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ConnectState, out buffer, out bufflen);
                intTemp = Marshal.ReadInt32(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                // The raw 32-bit state is mapped onto the enum; an unknown number still converts
                // and gives an unnamed enum value.
                info.ConnectState = (WTS_CONNECTSTATE_CLASS)Enum.ToObject(typeof(WTS_CONNECTSTATE_CLASS), intTemp);

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.DomainName, out buffer, out bufflen);
                strTemp = Marshal.PtrToStringAnsi(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                info.DomainName = strTemp;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.InitialProgram, out buffer, out bufflen);
                strTemp = Marshal.PtrToStringAnsi(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                info.InitialProgram = strTemp;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.OEMId, out buffer, out bufflen);
                strTemp = Marshal.PtrToStringAnsi(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                info.OEMId = strTemp;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.SessionId, out buffer, out bufflen);
                intTemp = Marshal.ReadInt32(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                info.SessionId = intTemp;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.UserName, out buffer, out bufflen);
                strTemp = Marshal.PtrToStringAnsi(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                info.UserName = strTemp;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.WinStationName, out buffer, out bufflen);
                strTemp = Marshal.PtrToStringAnsi(buffer);
                info.WinStationName = strTemp;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.WorkingDirectory, out buffer, out bufflen);
                strTemp = Marshal.PtrToStringAnsi(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                info.WorkingDirectory = strTemp;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.IdleTime, out buffer, out bufflen);
                if (!blRet)
                    return info;
                intTemp = Marshal.ReadInt32(buffer);
                info.IdleTime = intTemp;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                // The 32-bit read takes only the first four bytes of the returned buffer.
                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.LogonTime, out buffer, out bufflen);
                if (!blRet)
                    return info;
                intTemp = Marshal.ReadInt32(buffer);
                info.LogonTime = intTemp;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
            finally
            {

                // Unlike ListSessions, this closes the handle even when it is IntPtr.Zero.
                CloseServer(server);
            }
            return info;
        }
        /// <summary>
        /// 注销会话
        /// </summary>
        /// <param name="nSessionId"></param>
        /// <returns></returns>
        public bool LogoffSession(Int32 nSessionId)
        {
            bool blRet = false;
            // Server handle 0 is the current server, and bWait false returns without waiting for
            // the logoff to finish.
            blRet= WTSLogoffSession(0, nSessionId, false);
            return blRet;
        }
        /// <summary>
        /// 断开会话
        /// </summary>
        /// <param name="nSessionId"></param>
        /// <returns></returns>
        public bool DisconnectSession(Int32 nSessionId)
        {
            bool blRet = false;
            blRet = WTSDisconnectSession(0, nSessionId, false);
            return blRet;

        }
        /// <summary>
        /// 向会话用户发送消息
        /// </summary>
        /// <param name="nSessionId"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool SendMessage(Int32 nSessionId,List<string> message)
        {
            bool blRet = false;
            try
            {
                // message[0] is the body and message[1] is the title; a list shorter than two
                // items throws, which is caught and gives false.
                string strMessage = message[0];
                string strTitle = message[1];

                Int32 nResp = 0;  //返回值，暂时无效
                // Style bits combine an information icon with a system-modal box.
                Int32 nStyle = 0x00000040 | 0x00001000; //图标选用

                // Sizes are in bytes, two per UTF-16 character, so a 5-character text gives 10.
                // Timeout 0 with bWait false returns at once, and nResp is not used.
                blRet = WTSSendMessageW(0, nSessionId, strMessage, strMessage.Length * 2, strTitle, strTitle.Length * 2, nStyle, 0, ref nResp, false);
            }
            catch
            {
            }
            return blRet;

        }

        /// <summary>
        /// 通过安全登陆会话枚举方式获取用户登录时间
        /// </summary>
        /// <param name="listUser">List<string> listUser</param>
        /// <returns>Dictionary<string, DateTime> dicSessionTime</returns>
        public Dictionary<string, DateTime> GetSessionDataTimeDic(List<string> listUser)
        {
            // Every requested user starts at 1601-01-01 00:00, so a user with no matching logon
            // keeps that value and can be told apart.
            Dictionary<string, DateTime> dicSessionTime = new Dictionary<string, DateTime>();
            //存储的是从1601-1-1开始的滴答值
            foreach (string userName in listUser)
            {
                // A duplicate user name in listUser throws ArgumentException here, outside the
                // try.
                dicSessionTime.Add(userName, new DateTime(1601, 1, 1, 0, 0, 0, 0));
            }
            try
            {
                // The base adds 8 hours to the FILETIME epoch to turn UTC ticks into a fixed UTC+8
                // local time. For example, LoginTime 0 gives 1601-01-01 08:00.
                DateTime beginDateTime = new DateTime(1601, 1, 1, 8, 0, 0, 0);//存储的是从1601-1-1开始的滴答值
                IntPtr ptrSession = IntPtr.Zero;
                UInt64 sessionCount = 0;
                // Give me all the sessions on this system
                // This call allocates the list and we must free it with LsaFreeReturnBuffer
                LsaEnumerateLogonSessions(out sessionCount, out ptrSession);

                IntPtr iter = ptrSession;
                // The list is an array of LUIDs, so each step moves by sizeof(LUID), which is 8
                // bytes.
                for (UInt64 i = 0; i < sessionCount; i++)
                {
                    IntPtr sessionData;
                    LsaGetLogonSessionData(iter, out sessionData);

                    SECURITY_LOGON_SESSION_DATA sessionstruct = (SECURITY_LOGON_SESSION_DATA)Marshal.PtrToStructure(sessionData, typeof(SECURITY_LOGON_SESSION_DATA));

                    #region Get BaseaddressSID
                    #region ConvertToSidString();
                    // Sessions without a SID are skipped, and only their buffer is freed.
                    if (sessionstruct.PSiD != IntPtr.Zero)
                    {
                        //通过内存指针过记用户SID
                        SecurityIdentifier sid1 = new SecurityIdentifier(sessionstruct.PSiD);
                        string userName = Marshal.PtrToStringUni(sessionstruct.Username.buffer).Trim();
                        string DomainName = Marshal.PtrToStringUni(sessionstruct.LoginDomain.buffer).Trim();
                        string DomainAdmin = Marshal.PtrToStringUni(sessionstruct.AuthenticationPackage.buffer).Trim();
                        if (dicSessionTime.ContainsKey(userName))
                        {
                            // When a user has several logon sessions, the last one enumerated
                            // wins.
                            dicSessionTime[userName] = beginDateTime.AddTicks((long)sessionstruct.LoginTime);
                        }

                    }
                    #endregion
                    #endregion

                    iter = (IntPtr)(iter.ToInt64() + Marshal.SizeOf(typeof(LUID)));
                    // 释放内存
                    LsaFreeReturnBuffer(sessionData);
                }
                // The LUID array is freed only after every per-session buffer has been released.
                LsaFreeReturnBuffer(ptrSession);
            }
            catch
            {
            }
            return dicSessionTime;
        }
    }
}
