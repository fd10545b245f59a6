/*
 * Declares value types laid out field by field in declaration order, with strings marshaled as
 * Unicode, so they can be copied to and from native memory buffers. It also declares
 * BatchOperationEnum, which selects the queue a batch request goes to. Because the layout is
 * sequential, the order and types of the fields are part of the binary shape: reordering, removing
 * or retyping a field shifts every field after it.
 */
using System;
using System.Runtime.InteropServices;

namespace UserManageModule
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct LOCALGROUP_MEMBERS_INFO_3
    {
        public string lgrmi3_domainandname;
    };
    
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct LOCALGROUP_USERS_INFO_0
    {
        public string lgrui0_name;
    };
    
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct USER_INFO_0
    {
        public string Username;
    };
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct USER_INFO_1
    {
        public string usri1_name;
        public string usri1_password;
        public int usri1_password_age;
        public int usri1_priv;
        public string usri1_home_dir;
        public string usri1_comment;
        public int usri1_flags;
        public string usri1_script_path;
    };
    /// <summary>
    /// The two IntPtr members hold raw native pointers, not managed data, and are only valid while
    /// the native buffer they came from is alive.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct LPUSER_INFO_4
    {
        public string usri4_name;
        public string usri4_password;
        public int usri4_password_age;
        public int usri4_priv;
        public string usri4_home_dir;
        public string usri4_comment;
        public int usri4_flags;
        public string usri4_script_path;
        public int usri4_auth_flags;
        public string usri4_full_name;
        public string usri4_usr_comment;
        public string usri4_parms;
        public string usri4_workstations;
        public int usri4_last_logon;
        public int usri4_last_logoff;
        public int usri4_acct_expires;
        public int usri4_max_storage;
        public int usri4_units_per_week;
        public IntPtr usri4_logon_hours;
        public int usri4_bad_pw_count;
        public int usri4_num_logons;
        public string usri4_logon_server;
        public int usri4_country_code;
        public int usri4_code_page;
        public IntPtr usri4_user_sid;
        public int usri4_primary_group_id;
        public string usri4_profile;
        public string usri4_home_dir_drive;
        public int usri4_password_expired;
    };

    /// <summary>
    /// UserManage.RemoteUserFunc handles the first three values; any other value, Null included,
    /// enqueues nothing yet still makes that method return true.
    /// </summary>
    public enum BatchOperationEnum
    {
       AddRemoteUser,
       RemoveRemoteUser,
       ChangeRemoteUserPassword,
       Null
    };
    
    
}
