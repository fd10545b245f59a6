using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace SessionManageModule
{
    //会话控制类
    partial class SessionControl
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
            // The name is marshaled as an ANSI string. Each handle returned should go back through
            // CloseServer; the methods here close it only when it is not IntPtr.Zero.
            return WTSOpenServer(Name);
        }

        //关闭目标服务器
        public static void CloseServer(IntPtr ServerHandle)
        {
            WTSCloseServer(ServerHandle);
        }

        /// 对于虚机登陆时，在服务器生成了用户的临时文件，通过此方法能获取虚机最后登陆时间。
        /// <param name="listUser">用户名列表</param>
        public Dictionary<string, DateTime> GetSessionDataTimeDic(List<string> listUser)
        {
            // The result has one entry per requested name, keyed exactly as given. Keys use the
            // default comparer, so a session user Bob does not update an entry bob. Any exception
            // inside the try is swallowed, and the entries updated so far are returned.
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
                // count is unsigned 64-bit, so the loop counter is too. A zero count skips the
                // loop, but the list is still freed.
                UInt64 count;
                IntPtr luids = IntPtr.Zero;
                // count tells how many LUIDs the returned list holds. The list itself is released
                // with LsaFreeReturnBuffer only after the loop.
                LsaEnumerateLogonSessions(out count, out luids);
                IntPtr current = luids;
                for (UInt64 i = 0; i < count; i++)
                {
                    IntPtr sessionData;
                    // current points at one LUID in the list. The call returns a separate buffer
                    // that must be freed with LsaFreeReturnBuffer.
                    LsaGetLogonSessionData(current, out sessionData);
                    // The session data buffer is copied into a managed struct before any field is
                    // read, and the string fields still point into that buffer, so they must be
                    // read before LsaFreeReturnBuffer is called below.
                    SECURITY_LOGON_SESSION_DATA data = (SECURITY_LOGON_SESSION_DATA)Marshal.PtrToStructure(sessionData, typeof(SECURITY_LOGON_SESSION_DATA));
                    // Sessions without a SID are skipped, and none of their strings are read.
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
                            // LoginTime counts 100-nanosecond ticks from 1601, the same unit as
                            // DateTime ticks, so it is added directly to startTime. Example:
                            // 864000000000 ticks is one day and gives 1601-01-02 08:00.
                            dicSessionLoginTime[username] = startTime.AddTicks((long)data.LoginTime);
                        }
                    }
                    // LUIDs in the returned list are packed back to back, so the pointer steps by
                    // the LUID size (8 bytes) to reach the next one; the per-session buffer is
                    // freed after its fields have been copied into managed strings.
                    current = (IntPtr)(current.ToInt64() + Marshal.SizeOf(typeof(LUID)));        // move to next
                    LsaFreeReturnBuffer(sessionData);
                }
                // The LUID list is freed once, after every per-session buffer has been freed
                // inside the loop.
                LsaFreeReturnBuffer(luids);
           }
           catch
           { }

            return dicSessionLoginTime;
        }

        #region LSA related structure

        /// <summary>
        /// Fields are declared in the native layout order. PtrToStructure copies by position, so
        /// reordering or dropping a field shifts every field after it.
        /// </summary>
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

        /// <summary>
        /// Length and MaximumLength count bytes, not characters.
        /// </summary>
        private struct LSA_UNICODE_STRING
        {
            public UInt16 Length;
            public UInt16 MaximumLength;
            public IntPtr buffer;
        }

        /// <summary>
        /// Two 32-bit halves give a marshaled size of 8 bytes, which the LUID list walk depends on.
        /// </summary>
        private struct LUID
        {
            public UInt32 LowPart;
            public UInt32 HighPart;
        }

        /// <summary>
        /// Each member is one more than the one before it, starting at 2. Example:
        /// RemoteInteractive is 10 and CachedUnlock is 13. The cast from LogonType accepts values
        /// with no named member.
        /// </summary>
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
}
