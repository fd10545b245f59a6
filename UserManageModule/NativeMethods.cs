namespace UserManageModule
{
    /// <summary>
    /// Win32 types of the Netapi32 calls in UserControl.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// NET_API_STATUS (a DWORD) as the Netapi32 functions return it: the Win32 error codes
        /// (winerror.h) and the NERR_ codes (lmerr.h, NERR_BASE = 2100).
        /// </summary>
        public enum NET_API_STATUS : uint
        {
            /// <summary>
            /// Zero is the only success value. Every call site compares against it and treats
            /// anything else as failure.
            /// </summary>
            NERR_Success = 0,
            ERROR_ACCESS_DENIED = 5,
            ERROR_NOT_ENOUGH_MEMORY = 8,
            ERROR_INVALID_PASSWORD = 86,
            ERROR_INVALID_PARAMETER = 87,
            ERROR_INVALID_LEVEL = 124,
            ERROR_MORE_DATA = 234,
            ERROR_MEMBER_NOT_IN_ALIAS = 1377,
            ERROR_NO_SUCH_MEMBER = 1387,
            RPC_S_SERVER_UNAVAILABLE = 1722,
            /// <summary>
            /// NERR_ codes are NERR_BASE plus an offset, so 2123 = 2100 + 23.
            /// </summary>
            NERR_BufTooSmall = 2123,
            NERR_GroupNotFound = 2220,
            NERR_UserNotFound = 2221,
            NERR_GroupExists = 2223,
            NERR_UserExists = 2224,
            NERR_NotPrimary = 2226,
            NERR_PasswordTooShort = 2245,
            NERR_InvalidComputer = 2351,
            NERR_DCNotFound = 2453
        }
    }
}
