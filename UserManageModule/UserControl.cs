/*
 * Manages local Windows accounts through Netapi32 calls. It creates an account and then adds it to
 * the "Remote Desktop Users" local group, deletes accounts, changes passwords and account
 * settings, and lists which local accounts belong to that group. The account and group operations
 * write log entries through the shared GlobalLogs instance, so SetGolbalLogs must be called before
 * them or the first log write throws a NullReferenceException. Failure statuses are turned into
 * English text by GetDescription. GetRemoteUserInfo relies on GetUsers to enumerate accounts and
 * then queries each account's groups, while GetUserProfilePath logs a user on with LogonUser to
 * read the profile folder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Logs;

namespace UserManageModule
{
    /// <summary>
    /// 用户管理
    /// </summary>
    class UserControl
    {
        /// <summary>
        /// Provider and logon type passed to LogonUser in GetUserProfilePath; 0 selects the
        /// system's default logon provider.
        /// </summary>
        private const int LOGON32_PROVIDER_DEFAULT = 0;
        //This parameter causes LogonUser to create a primary token.
        private const int LOGON32_LOGON_INTERACTIVE = 2;

        /// <summary>
        /// Log sink used by every logging method; it stays null until SetGolbalLogs assigns it.
        /// </summary>
        private GlobalLogs globalLogs;

        /// <summary>
        /// Passing prefmaxlen as -1 asks the API to allocate one buffer large enough for all
        /// entries; the buffer returned in bufptr must be released with NetApiBufferFree.
        /// </summary>
        [DllImport("Netapi32.dll ", EntryPoint = "NetUserEnum")]
        private static extern NativeMethods.NET_API_STATUS NetUserEnum([MarshalAs(UnmanagedType.LPWStr)] string servername,
            int level, int filter, out IntPtr bufptr, int prefmaxlen, out int entriesread, out int totalentries, out int resume_handle);

        /// <summary>
        /// Releases the buffers allocated by NetUserEnum, NetUserGetInfo and NetUserGetLocalGroups,
        /// so managed copies made with Marshal.PtrToStructure must be taken before this call.
        /// </summary>
        [DllImport("Netapi32.dll ", EntryPoint = "NetApiBufferFree")]
        private static extern NativeMethods.NET_API_STATUS NetApiBufferFree(IntPtr Buffer);

        /// <summary>
        /// Creates an account from a USER_INFO_1 passed by reference at level 1; nError receives
        /// the index of the offending field when the API reports a parameter error.
        /// </summary>
        [DllImport("Netapi32.dll ", EntryPoint = "NetUserAdd")]
        private static extern NativeMethods.NET_API_STATUS NetUserAdd([MarshalAs(UnmanagedType.LPWStr)] string servername,
            int nLevel, ref USER_INFO_1 userInfo1, out int nError);

        [DllImport("Netapi32.dll ", EntryPoint = "NetUserDel")]
        private static extern NativeMethods.NET_API_STATUS NetUserDel([MarshalAs(UnmanagedType.LPWStr)] string servername,
            [MarshalAs(UnmanagedType.LPWStr)] string strUserName);

        [DllImport("Netapi32.dll ", EntryPoint = "NetUserChangePassword")]
        private static extern NativeMethods.NET_API_STATUS NetUserChangePassword([MarshalAs(UnmanagedType.LPWStr)] string servername,
            [MarshalAs(UnmanagedType.LPWStr)] string strUserName, [MarshalAs(UnmanagedType.LPWStr)] string strOldPassword,
            [MarshalAs(UnmanagedType.LPWStr)] string strNewPassword);

        /// <summary>
        /// Applies the fields of a USER_INFO_1 at level 1 to the existing account named by
        /// strUserName.
        /// </summary>
        [DllImport("Netapi32.dll ", EntryPoint = "NetUserSetInfo")]
        private static extern NativeMethods.NET_API_STATUS NetUserSetInfo([MarshalAs(UnmanagedType.LPWStr)] string servername,
            [MarshalAs(UnmanagedType.LPWStr)] string strUserName, int Level, ref USER_INFO_1 bufptr, int parm_err);

        /// <summary>
        /// Level 3 means each member is a LOCALGROUP_MEMBERS_INFO_3 that names the account as a
        /// domain-and-name string; nTotalentries is how many such entries the reference points to.
        /// </summary>
        [DllImport("Netapi32.dll ", EntryPoint = "NetLocalGroupAddMembers")]
        private static extern NativeMethods.NET_API_STATUS NetLocalGroupAddMembers([MarshalAs(UnmanagedType.LPWStr)] string servername,
            [MarshalAs(UnmanagedType.LPWStr)] string strGroupName, int nLevel, ref LOCALGROUP_MEMBERS_INFO_3 userInfo4, int nTotalentries);

        /// <summary>
        /// Returns in intptr an API-allocated structure whose layout depends on nLevel; the caller
        /// frees it with NetApiBufferFree.
        /// </summary>
        [DllImport("Netapi32.dll ", EntryPoint = "NetUserGetInfo")]
        private static extern NativeMethods.NET_API_STATUS NetUserGetInfo([MarshalAs(UnmanagedType.LPWStr)] string servername,
            [MarshalAs(UnmanagedType.LPWStr)] string strGroupName, int nLevel, out IntPtr intptr);

        /// <summary>
        /// With level 0 each returned entry holds one group name; a filter of 1
        /// (LG_INCLUDE_INDIRECT) also reports groups the user belongs to through a global group.
        /// </summary>
        [DllImport("Netapi32.dll ", EntryPoint = "NetUserGetLocalGroups")]
        private static extern NativeMethods.NET_API_STATUS NetUserGetLocalGroups([MarshalAs(UnmanagedType.LPWStr)] string servername,
            [MarshalAs(UnmanagedType.LPWStr)] string strUsername, int level, int filter, out IntPtr bufptr, int prefmaxlen,
            out int entriesread, out int totalentries);

        /// <summary>
        /// On success, token receives a handle that the caller must close with CloseHandle.
        /// </summary>
        [DllImport("Advapi32", EntryPoint = "LogonUser", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool LogonUser(string userName, string domain, string password, int type, int provider, ref IntPtr token);

        /// <summary>
        /// size is counted in characters on input and may be updated by the call, so ProfileDir's
        /// capacity must be at least that large.
        /// </summary>
        [DllImport("Userenv", EntryPoint = "GetUserProfileDirectory", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GetUserProfileDirectory(IntPtr token, System.Text.StringBuilder ProfileDir, ref int size);

        [DllImport("Kernel32", EntryPoint = "CloseHandle", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);

        #region Interface

        /// <summary>
        /// 设置日志类
        /// </summary>
        /// <param name="g"></param>
        public void SetGolbalLogs(GlobalLogs g)
        {
            // The value is stored without a null check; every later FileWrite call goes through
            // it.
            this.globalLogs = g;
        }

        #endregion
#region       Netwokr
        /// <summary>
        /// 构造函数
        /// </summary>
        public UserControl()
        {
            
        }

        /// <summary>
        /// 获取错误描述
        /// </summary>
        /// <param name="netstatus">错误提示</param>
        /// <returns></returns>
        private string GetDescription(NativeMethods.NET_API_STATUS netstatus)
        {
             // Any status not listed, including NERR_Success, yields an empty string; callers
             // compare against string.Empty to decide whether to append a description to the log
             // entry.
             string strInfo = "";
            switch (netstatus)
            {
                case NativeMethods.NET_API_STATUS.ERROR_ACCESS_DENIED:
                    strInfo = "The user does not have access to the requested information";
                    break;
                case NativeMethods.NET_API_STATUS.ERROR_MEMBER_NOT_IN_ALIAS:
                     strInfo = "One or more of the members specified were not members of the local group. No members were deleted.";
                     break;
                case NativeMethods.NET_API_STATUS.ERROR_INVALID_PASSWORD:
                     strInfo = "The user has entered an invalid password.";
                     break;
                case NativeMethods.NET_API_STATUS.ERROR_INVALID_LEVEL:
                     strInfo = "The system call level is not correct. This error is returned if the level parameter was not specified as 0.";
                     break;
                case NativeMethods.NET_API_STATUS.ERROR_INVALID_PARAMETER:
                     strInfo = "A parameter is incorrect. This error is returned if the flags parameter contains a value other than LG_INCLUDE_INDIRECT.";
                     break;
                case NativeMethods.NET_API_STATUS.ERROR_MORE_DATA:
                     strInfo = "More entries are available. Specify a large enough buffer to receive all entries.";
                     break;
                case NativeMethods.NET_API_STATUS.ERROR_NOT_ENOUGH_MEMORY:
                     strInfo = "Insufficient memory was available to complete the operation.";
                     break;
                case NativeMethods.NET_API_STATUS.NERR_InvalidComputer:
                      strInfo = "The computer name is invalid.";
                      break;
                case NativeMethods.NET_API_STATUS.NERR_NotPrimary:
                     strInfo = "The operation is allowed only on the primary domain controller of the domain.";
                     break;
                // NERR_BufTooSmall shares the text used for ERROR_NOT_ENOUGH_MEMORY.
                case NativeMethods.NET_API_STATUS.NERR_BufTooSmall:
                     strInfo = "Insufficient memory was available to complete the operation.";
                     break;
                case NativeMethods.NET_API_STATUS.NERR_UserNotFound:
                     strInfo = "The user name could not be found.";
                     break;
                case NativeMethods.NET_API_STATUS.NERR_GroupExists:
                     strInfo = "The group already exists.";
                     break;
                case NativeMethods.NET_API_STATUS.NERR_UserExists:
                     strInfo = "The user account already exists.";
                     break;
                case NativeMethods.NET_API_STATUS.NERR_PasswordTooShort:
                    strInfo = "The password is shorter than required.";
                    break;
                case NativeMethods.NET_API_STATUS.NERR_GroupNotFound:
                     strInfo = "The local group specified by the groupname parameter does not exist.";
                     break;
                case NativeMethods.NET_API_STATUS.ERROR_NO_SUCH_MEMBER:
                     strInfo = "One or more of the specified members do not exist. No members were deleted.";
                     break;
                case NativeMethods.NET_API_STATUS.NERR_DCNotFound:
                     strInfo = "The domain controller could not be found.";
                     break;
                case NativeMethods.NET_API_STATUS.RPC_S_SERVER_UNAVAILABLE:
                     strInfo = "The RPC server is unavailable. This error is returned if the servername parameter could not be found.";
                     break;
                default:
                    break;
            }
            return strInfo;
        }

        /// <summary>
        /// 增加远程用户
        /// </summary>
        /// <param name="strUserName">用户名</param>
        /// <param name="strUserPassword">密码</param>
        /// <returns>true成功，false失败</returns>
        public bool AddRemoteUser(string strUserName, string strUserPassword)
        {
            Int32 error = 0;
            USER_INFO_1 userInfo1 = default(USER_INFO_1);
            userInfo1.usri1_name         = strUserName;
            userInfo1.usri1_password     = strUserPassword;
            // A priv value of 1 is USER_PRIV_USER (an ordinary user) and a flags value of 1 is
            // UF_SCRIPT, which NetUserAdd expects to be set; the null home directory, comment and
            // script path leave those fields unset.
            userInfo1.usri1_priv         = 1;
            userInfo1.usri1_home_dir     = null;
            userInfo1.usri1_comment      = null;
            userInfo1.usri1_flags        = 1;
            userInfo1.usri1_script_path  = null;

            LogMsg logMsg = null;
            string str = "";
            NativeMethods.NET_API_STATUS status = NativeMethods.NET_API_STATUS.NERR_Success;
            string strName = "";
            // The host name is used as the server name so the account is created on this machine;
            // if the lookup throws, the message is discarded and the call goes ahead with strName
            // as initialised above.
            try
            {
                strName = System.Net.Dns.GetHostName();
            }
            catch (Exception ex)
            {
                string sz = ex.Message;
            }
            // Level 1 tells the API that the buffer is a USER_INFO_1.
            status = NetUserAdd(strName, 1, ref userInfo1, out error);
            if (NativeMethods.NET_API_STATUS.NERR_Success == status)
            {
                logMsg = new LogMsg(LogMsgType.Information);        //记录日志
                logMsg.AppendContentString("增加远程用户");
                logMsg.AppendContentString(strUserName);
                logMsg.AppendContentString(System.Environment.UserName);
                globalLogs.FileWrite("Management_logs", "UserControl", logMsg);
                
                // The overall result depends on group membership: if creation succeeds but adding
                // the account to Remote Desktop Users fails, the account remains and false is
                // returned.
                return SetRemoteUser(strUserName);
            }
            else
            {
                // Failure entries carry the same three fields as success entries, plus the status
                // description when GetDescription has one.
                logMsg = new LogMsg(LogMsgType.Error);        //记录日志
                logMsg.AppendContentString("增加远程用户");
                logMsg.AppendContentString(strUserName);
                logMsg.AppendContentString(System.Environment.UserName);
                str = GetDescription(status);
                if (string.Empty != str)
                {
                    logMsg.AppendContentString(str);
                }
                globalLogs.FileWrite("Management_logs", "UserControl", logMsg);

                return false;
            }
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="strUserName">用户名</param>
        /// <returns>true成功，false失败</returns>
        public bool RemoveRemoteUser(string strUserName)
        {
            LogMsg logMsg = null;
            string str = "";
            NativeMethods.NET_API_STATUS status = NativeMethods.NET_API_STATUS.NERR_Success;
            // A null server name targets the local computer.
            status = NetUserDel(null, strUserName);
            if (NativeMethods.NET_API_STATUS.NERR_Success == status)
            {
                logMsg = new LogMsg(LogMsgType.Information);        //记录日志
                logMsg.AppendContentString("删除远程用户");
                logMsg.AppendContentString(strUserName);
                logMsg.AppendContentString(System.Environment.UserName);
                globalLogs.FileWrite("Management_logs", "UserControl", logMsg);
                
                return true;
            }
            else
            {
                logMsg = new LogMsg(LogMsgType.Error);        //记录日志
                logMsg.AppendContentString("删除远程用户");
                logMsg.AppendContentString(strUserName);
                logMsg.AppendContentString(System.Environment.UserName);
                str = GetDescription(status);
                if (string.Empty != str)
                {
                    logMsg.AppendContentString(str);
                }
                globalLogs.FileWrite("Management_logs", "UserControl", logMsg);

                return false;
            }
        }

        /// <summary>
        /// 本地用户修改密码
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <param name="NewUserName">新用户名</param>
        /// <param name="UserPass">密码</param>
        /// <param name="sDescription">描述</param>
        /// <returns>true成功，false失败</returns>
        public bool UserSetInfo(string UserName, string NewUserName, string UserPass, string sDescription)
        {
            // Every argument is dereferenced through ToString, so a null UserName, NewUserName,
            // UserPass or sDescription throws a NullReferenceException before the API is called.
            USER_INFO_1 userInfo1 = default(USER_INFO_1);
            userInfo1.usri1_name = NewUserName.ToString();
            userInfo1.usri1_password = UserPass.ToString();
            // Privilege and flags repeat the values used in AddRemoteUser.
            userInfo1.usri1_priv = 1;
            userInfo1.usri1_home_dir = null ;
            userInfo1.usri1_comment = sDescription.ToString();
            userInfo1.usri1_flags = 1;
            userInfo1.usri1_script_path = null ;

            LogMsg logMsg = null;

            // The status is not kept, so the failure entry has no GetDescription text.
            if (NativeMethods.NET_API_STATUS.NERR_Success != NetUserSetInfo(null, UserName.ToString(),
                1, ref userInfo1, 0))
            {
                logMsg = new LogMsg(LogMsgType.Error);        //记录日志
                logMsg.AppendContentString("本地用户修改密码");
                logMsg.AppendContentString(UserName);
                logMsg.AppendContentString(System.Environment.UserName);
                globalLogs.FileWrite("Management_logs", "UserControl", logMsg);

                return false;

            }
            logMsg = new LogMsg(LogMsgType.Information);        //记录日志
            logMsg.AppendContentString("本地用户修改密码");
            logMsg.AppendContentString(UserName);
            logMsg.AppendContentString(System.Environment.UserName);
            globalLogs.FileWrite("Management_logs", "UserControl", logMsg);
            
            return true;
        }

        /// <summary>
        /// 读取本地用户信息
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <returns>空字符串</returns>
        public string UserGetInfo(string UserName)
        {
            // A failed lookup throws a plain Exception and writes no log entry.
            IntPtr ptrSrv = IntPtr.Zero;
            if (NativeMethods.NET_API_STATUS.NERR_Success != NetUserGetInfo(null, UserName.ToString(),
                4, out ptrSrv))
            {
               throw(new Exception("读取用户信息失败"));
            }
            // The level-4 structure must be copied into managed memory before NetApiBufferFree
            // releases the memory it is read from.
            LPUSER_INFO_4 lpuserInfo4 = (LPUSER_INFO_4)Marshal.PtrToStructure(ptrSrv, typeof(LPUSER_INFO_4));
            NetApiBufferFree(ptrSrv);
            return "";
        }

        /// <summary>
        ///设置远程用户密码
        /// </summary>
        /// <param name="strUserName">用户名</param>
        /// <param name="strOldPassword">旧密码</param>
        /// <param name="strNewPassword">新密码</param>
        /// <returns>true成功，false失败</returns>
        public bool ChangeRemoteUserPassword(string strUserName, string strOldPassword, 
                                       string strNewPassword)
        {
            LogMsg logMsg = null;
            string str = "";
            NativeMethods.NET_API_STATUS status = NativeMethods.NET_API_STATUS.NERR_Success;
			// A null server name makes the change on the local computer; the API checks
			// strOldPassword against the current password before it sets the new one.
			status = NetUserChangePassword(null, strUserName, strOldPassword, strNewPassword);
            if (NativeMethods.NET_API_STATUS.NERR_Success == status)
            {
                logMsg = new LogMsg(LogMsgType.Information);        //记录日志
                logMsg.AppendContentString("设置远程用户密码");
                logMsg.AppendContentString(strUserName);
                logMsg.AppendContentString(System.Environment.UserName);
                globalLogs.FileWrite("Management_logs", "UserControl", logMsg);
                return true;
            }
            else
            {
                logMsg = new LogMsg(LogMsgType.Error);        //记录日志
                logMsg.AppendContentString("设置远程用户密码");
                logMsg.AppendContentString(strUserName);
                logMsg.AppendContentString(System.Environment.UserName);
                str = GetDescription(status);
                if (string.Empty != str)
                {
                    logMsg.AppendContentString(str);
                }
                globalLogs.FileWrite("Management_logs", "UserControl", logMsg);

                return false;
            }
			
        }

        /// <summary>
        /// 获取所有远程用户
        /// </summary>
        /// <returns>本地远程连接用户列表</returns>
        public List<UserData> GetRemoteUserInfo()
        {
            // An empty list is returned both when enumeration yields nothing and when no account
            // is in the group.
            List<UserData> remoteUserData = new List<UserData>();
            //所有的本地用户
            USER_INFO_1 [] userInfo = GetUsers();
            // GetUsers returns null whenever it read no entries, including after a failed
            // enumeration.
            if (null == userInfo)
            {
                return remoteUserData;
            }
            Int32 iEntriesRead, iTotalEntries;
            IntPtr bufptr;
            LOCALGROUP_USERS_INFO_0[] localGroup;
            int i;
            LogMsg logMsg = null;
            string str = "";
            NativeMethods.NET_API_STATUS status = NativeMethods.NET_API_STATUS.NERR_Success;
            
            //循环本地用户,获取本地用户组信息
            foreach (USER_INFO_1 item in userInfo)
            {
                // These are reset for each account so that a previous account's status and message
                // do not carry over.
                logMsg = null;
                str = "";
                status = NativeMethods.NET_API_STATUS.NERR_Success;
                // Level 0, flag 1 and prefmaxlen -1 ask for every group name of this account,
                // direct or indirect, in one API-sized buffer.
                status = NetUserGetLocalGroups(null, item.usri1_name,0,1,out bufptr, -1, out iEntriesRead, out iTotalEntries);
                if (NativeMethods.NET_API_STATUS.NERR_Success == status)
                {
                    logMsg = new LogMsg(LogMsgType.Information);
                    logMsg.AppendContentString("获取本地用户组用户");
                    logMsg.AppendContentString(item.usri1_name);
                    logMsg.AppendContentString(System.Environment.UserName);
                    globalLogs.FileWrite("Management_logs", "UserControl", logMsg);
                }
                else
                {
                    logMsg = new LogMsg(LogMsgType.Error);        //记录日志
                    logMsg.AppendContentString("获取本地用户组用户");
                    logMsg.AppendContentString(item.usri1_name);
                    logMsg.AppendContentString(System.Environment.UserName);
                    str = GetDescription(status);
                    if (string.Empty != str)
                    {
                        logMsg.AppendContentString(str);
                    }
                    globalLogs.FileWrite("Management_logs", "UserControl", logMsg);
                }
                // The buffer is walked and freed only when the API reported at least one entry.
                if (iEntriesRead > 0)
                {
                    localGroup = new LOCALGROUP_USERS_INFO_0[iEntriesRead];
                    // Entries lie back to back, so entry i starts at bufptr + i ×
                    // SizeOf(LOCALGROUP_USERS_INFO_0); with three groups the loop reads at offsets
                    // of 0, 1 and 2 times that size.
                    System.IntPtr iter = bufptr;
                    for (i = 0; i < iEntriesRead; i++)
                    {
                        localGroup[i] = (LOCALGROUP_USERS_INFO_0)Marshal.PtrToStructure(iter,
                                                 typeof(LOCALGROUP_USERS_INFO_0));
                        iter = (System.IntPtr)(iter.ToInt64() +
                                 Marshal.SizeOf(typeof(LOCALGROUP_USERS_INFO_0)));
                        // string.Equals here is ordinal and case-sensitive, so only the exact text
                        // "Remote Desktop Users" counts.
                        if (localGroup[i].lgrui0_name.Equals("Remote Desktop Users"))
                        {
                            // The new UserData takes the name and password fields from the
                            // enumerated structure, and both of its state flags start false.
                            remoteUserData.Add(new UserData(item.usri1_name, item.usri1_password));
                        }
                    }
                    NetApiBufferFree(bufptr);
                }
            }
            return remoteUserData;
        }

        /// <summary>
        /// 向用户组添加用户
        /// </summary>
        /// <param name="strName">名字</param>
        /// <returns>true成功，false失败</returns>
        private bool SetRemoteUser(string strName)
        {
            // Level 3 identifies the member by name; here the bare account name is used without a
            // domain prefix.
            LOCALGROUP_MEMBERS_INFO_3 lData = default(LOCALGROUP_MEMBERS_INFO_3);
            lData.lgrmi3_domainandname = strName;
            LogMsg logMsg = null;
            string str = "";
            NativeMethods.NET_API_STATUS status = NativeMethods.NET_API_STATUS.NERR_Success;
            // The final argument of 1 adds exactly one member to the group on the local computer.
            status = NetLocalGroupAddMembers(null, "Remote Desktop Users", 3, ref lData,1);
            if (NativeMethods.NET_API_STATUS.NERR_Success == status)
            {
                logMsg = new LogMsg(LogMsgType.Information);        //记录日志
                logMsg.AppendContentString("本地用户组增加用户");
                logMsg.AppendContentString(strName);
                logMsg.AppendContentString(System.Environment.UserName);
                globalLogs.FileWrite("Management_logs", "UserControl", logMsg);
                
                return true;
            }
            else
            {
                logMsg = new LogMsg(LogMsgType.Error);        //记录日志
                logMsg.AppendContentString("本地用户组增加用户");
                logMsg.AppendContentString(strName);
                logMsg.AppendContentString(System.Environment.UserName);
                str = GetDescription(status);
                if (string.Empty != str)
                {
                    logMsg.AppendContentString(str);
                }
                globalLogs.FileWrite("Management_logs", "UserControl", logMsg);
            }
			
            // This line is reached only after the failure branch, because the success branch
            // returns true.
            return false;
        }

        /// <summary>
        /// 获取本地所有用户
        /// </summary>
        /// <returns>用户列表</returns>
        private USER_INFO_1[] GetUsers()
        {
            // Level 1 fills each entry as a USER_INFO_1, which matches the struct used for the
            // pointer walk below.
            int iLevel = 1;
            int iEntriesRead, iTotalEntries, iResumeHandle;
            IntPtr bufptr;
            LogMsg logMsg = null;
            string str = "";
            NativeMethods.NET_API_STATUS status = NativeMethods.NET_API_STATUS.NERR_Success;
            // Filter 2 is FILTER_NORMAL_ACCOUNT, which limits the list to ordinary user accounts;
            // -1 asks for one buffer holding every entry, so the resume handle is not passed to
            // further calls.
            status = NetUserEnum(null, iLevel, 2,
                out bufptr, -1, out iEntriesRead, out iTotalEntries, out iResumeHandle);
            if (NativeMethods.NET_API_STATUS.NERR_Success != status)
            {
                logMsg = new LogMsg(LogMsgType.Error);        //记录日志
                logMsg.AppendContentString("枚举用户");
                // The empty content string fills the user-name slot so that failure entries keep
                // the same field order as the other log entries.
                logMsg.AppendContentString("");
                logMsg.AppendContentString(System.Environment.UserName);
                str = GetDescription(status);
                if (string.Empty != str)
                {
                    logMsg.AppendContentString(str);
                }
                globalLogs.FileWrite("Management_logs", "UserControl", logMsg);
            }
            // The result is decided by the entry count rather than by the status: when there are
            // entries a copied array is returned and the buffer is freed, otherwise null is
            // returned.
            if (iEntriesRead > 0)
            {
                USER_INFO_1[] userInfo = new USER_INFO_1[iEntriesRead];
                // This is the same layout walk as in GetRemoteUserInfo, with entry i at bufptr + i
                // × SizeOf(USER_INFO_1).
                System.IntPtr iter = bufptr;
                for (int i = 0; i < iEntriesRead; i++)
                {
                    userInfo[i] = (USER_INFO_1)Marshal.PtrToStructure(iter,
                                             typeof(USER_INFO_1));
                    iter = (System.IntPtr)(iter.ToInt64() +
                             Marshal.SizeOf(typeof(USER_INFO_1)));
                }
                // PtrToStructure marshals the string fields into managed strings, so freeing the
                // buffer here leaves the returned array intact.
                NetApiBufferFree(bufptr);
                return userInfo;
            }
            return null;
        }

        #region LogonUser
        /// <summary>
        /// 读取本地登录账户的配置文件路径
        /// </summary>
        /// <param name="user">用户名</param>
        /// <param name="password">密码</param>
        /// <returns>本地登录账户配置文件路径</returns>
        public string GetUserProfilePath(string user, string password)
        {
            try
            {
                // Any exception from the interop calls is swallowed and reported as null.
                IntPtr tokenHandle = new IntPtr(0);
                // 255 serves both as the StringBuilder capacity and as the size in characters
                // passed to GetUserProfileDirectory, which may update it.
                int profileDirLen = 255;
                System.Text.StringBuilder profileDir = null;
                // An interactive logon with the given password produces a token for that user; a
                // null domain is passed.
                if (LogonUser(user, null, password,
                   LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, ref tokenHandle))
                {
                    profileDir = new System.Text.StringBuilder(profileDirLen);

                    // The token is closed right after the profile lookup; the Boolean result of
                    // GetUserProfileDirectory is not checked, so the builder's content is returned
                    // whatever it holds.
                    GetUserProfileDirectory(tokenHandle, profileDir, ref profileDirLen);
                    CloseHandle(tokenHandle);
                }
                // profileDir stays null only when LogonUser fails, and in that case the method
                // returns null.
                if (profileDir != null)
                {
                    return profileDir.ToString();
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
        #endregion

#endregion
    }
}
