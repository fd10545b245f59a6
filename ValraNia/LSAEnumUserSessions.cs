/*
 * Finds the current Windows user's logon session identifier. It enumerates all LSA logon sessions,
 * reads each session's data and matches the session user name against Environment.UserName. The
 * LUID array is walked by pointer stepping, and each session buffer and the array itself are
 * returned through LsaFreeReturnBuffer. The result is the LUID as two eight-digit hex halves
 * joined by a hyphen, or an empty string if no session matches.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;


namespace ValraNia
{
    /// <summary>
    ///安全登陆会话枚举方式实现类
    /// </summary>
    class LSAEnumUserSessions
    {
        #region WinAPI 内部函数引入
        [DllImport("secur32.dll", SetLastError = false)]
        private static extern UInt32 LsaFreeReturnBuffer(IntPtr buffer);
        [DllImport("Secur32.dll", SetLastError = false)]
        private static extern UInt32 LsaEnumerateLogonSessions
        (out UInt64 LogonSessionCount, out IntPtr LogonSessionList);
        [DllImport("Secur32.dll", SetLastError = false)]
        private static extern UInt32 LsaGetLogonSessionData(IntPtr luid, out IntPtr ppLogonSessionData);
        #endregion
        #region WinAPI 内部函数调用

        /// <summary>
        /// The loop stops at the first matching session, so when the same user has several logon
        /// sessions the one listed earliest wins.
        /// </summary>
        public static string GetLUID()
        {
            string strUserName =Environment.UserName;
            string strLUID = "";
            //通过Logon会话方式取得用户的LUID
            UInt64 count;
            IntPtr luidptr = IntPtr.Zero;
            bool found = false;
            LsaEnumerateLogonSessions(out count, out luidptr);
            IntPtr iter = luidptr;
            for (UInt64 i = 0; i < count; i++)
            {
                IntPtr sessionData;
                UInt32 ntsResult = LsaGetLogonSessionData(iter, out sessionData);
                if (ntsResult != 0)
                {
                    Console.WriteLine("error:" + ntsResult);
                    // A session whose data cannot be read is skipped, but the pointer still
                    // advances by one LUID (8 bytes) to stay aligned with the array.
                    iter = (IntPtr)(iter.ToInt64() + Marshal.SizeOf(typeof(LUID)));
                    continue;
                }
                SECURITY_LOGON_SESSION_DATA data = (SECURITY_LOGON_SESSION_DATA)Marshal.
                           PtrToStructure(sessionData, typeof(SECURITY_LOGON_SESSION_DATA));
                if (data.PSiD != IntPtr.Zero)
                {
                    SecurityIdentifier sid = new SecurityIdentifier(data.PSiD);
                    // Length counts bytes, so it is halved to get UTF-16 characters; for example,
                    // 10 bytes gives 5 characters. The comparison with the user name is exact and
                    // case-sensitive.
                    string name = (data.Username.buffer == IntPtr.Zero) ? "" : Marshal.PtrToStringUni(data.Username.buffer, data.Username.Length / 2).Trim();
                    if (name == strUserName)
                    {
                        // The high part comes first: HighPart 0 and LowPart 0x3e7 format as
                        // 00000000-000003e7.
                        strLUID = string.Format("{0}-{1}", data.LoginID.HighPart.ToString("x8"), data.LoginID.LowPart.ToString("x8"));
                        found = true;
                    }
                }
                iter = (IntPtr)(iter.ToInt64() + Marshal.SizeOf(typeof(LUID)));
                // The session buffer can be freed here because name and strLUID are already
                // managed strings that no longer point into it.
                LsaFreeReturnBuffer(sessionData);
                if (found) break;
            }
            LsaFreeReturnBuffer(luidptr);

            return strLUID;
        }
        #endregion
        #region 数据结构声明
        /// <summary>
        /// Numbering starts at 2 and each later member adds one, so RemoteInteractive is 10.
        /// </summary>
        private enum SECURITY_LOGON_TYPE : uint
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


        /// <summary>
        /// A counted UTF-16 string as the LSA returns it. The buffer need not be null-terminated,
        /// which is why PtrToStringUni is given an explicit length.
        /// </summary>
        private struct LSA_UNICODE_STRING
        {
            public ushort Length;
            public ushort MaximumLength;
            public IntPtr buffer;
        }
        private struct LUID
        {
            public uint LowPart;
            public uint HighPart;
        }
        /// <summary>
        /// Field order and types mirror the native layout so that PtrToStructure reads each value
        /// at the right offset; reordering the fields would misread every value after the change.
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
        #endregion
    }
}
