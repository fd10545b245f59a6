using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Assistant.Security
{
    /// <summary>
    /// 个人区文件夹及其访问权限
    /// </summary>
    public static class AccessControl
    {
        /// <summary>
        /// 创建个人区根目录及其中的桩文件（隐藏）：管理员和SYSTEM完全控制，
        /// 普通用户只能浏览根目录本身，不能在其中写入。
        /// </summary>
        public static bool CreatePersonalRootFolder(string path, string stubFile)
        {
            // CreateDirectory returns an existing folder without error, so a second call reapplies
            // the rules.
            var dir = Directory.CreateDirectory(path);
            string stubPath = Path.Combine(path, stubFile);
            if (!File.Exists(stubPath))
            {
                // An existing stub keeps its contents. A new one is closed at once so it isn't
                // held open.
                File.Create(stubPath).Close();
            }
            // This replaces all attributes with Hidden, so read-only or other flags already on the
            // stub are cleared.
            File.SetAttributes(stubPath, FileAttributes.Hidden);
            if (IsWindows())
            {
                var security = NewAdminOnlySecurity();
                // With no inheritance flags, the read right covers the root folder alone, not the
                // stub or the folders below it.
                security.AddAccessRule(new FileSystemAccessRule(
                    new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                    FileSystemRights.ReadAndExecute, InheritanceFlags.None, PropagationFlags.None,
                    AccessControlType.Allow));
                dir.SetAccessControl(security);
            }
            return true;
        }

        /// <summary>
        /// 创建用户的个人文件夹：只有该账户（"用户"或"域\用户"）、管理员和SYSTEM可以访问，
        /// 该账户对文件夹及其下所有内容有修改权限。
        /// </summary>
        public static bool CreatePersonalFolder(string path, string account)
        {
            var dir = Directory.CreateDirectory(path);
            if (IsWindows())
            {
                var security = NewAdminOnlySecurity();
                // An account that can't be resolved throws, and by then the folder already exists.
                security.AddAccessRule(new FileSystemAccessRule(new NTAccount(account),
                    FileSystemRights.Modify, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None, AccessControlType.Allow));
                dir.SetAccessControl(security);
            }
            return true;
        }

        /// <summary>
        /// 不继承上级权限，只有管理员和SYSTEM完全控制。
        /// </summary>
        static DirectorySecurity NewAdminOnlySecurity()
        {
            var security = new DirectorySecurity();
            // Protection is turned on and inherited rules are dropped rather than copied, so only
            // the rules added here apply.
            security.SetAccessRuleProtection(true, false);
            foreach (var sid in new[] { WellKnownSidType.BuiltinAdministratorsSid, WellKnownSidType.LocalSystemSid })
            {
                security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(sid, null),
                    FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None, AccessControlType.Allow));
            }
            return security;
        }

        /// <summary>
        /// Stand-in off Windows: Mono has no NTFS access rules (PlatformNotSupportedException),
        /// so there the folders and the stub file are made and keep the rights the process gives.
        /// </summary>
        static bool IsWindows()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT;
        }
    }
}
