using System;
using System.Runtime.InteropServices;

namespace ValraNia
{
    internal static class NativeMethods
    {
        /// <summary>
        /// These match the Windows values for a kernel object type and the basic ACL revision.
        /// </summary>
        private const int SE_KERNEL_OBJECT = 6;
        private const int ACL_REVISION = 2;

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentProcess();

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool InitializeAcl(ref ACL pAcl, int nAclLength, int dwAclRevision);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern uint SetSecurityInfo(IntPtr handle, int ObjectType, SECURITY_INFORMATION SecurityInfo,
            IntPtr psidOwner, IntPtr psidGroup, ref ACL pDacl, IntPtr pSacl);

        /// <summary>
        /// Gives this process a DACL without entries, so no other account's process may open it
        /// (to end it, for example).
        /// </summary>
        public static bool ProtectProcess()
        {
            // An ACL initialized with exactly its own size holds a header and no entries.
            // Installed as the DACL, it grants no access to anyone.
            ACL acl = new ACL();
            if (!InitializeAcl(ref acl, Marshal.SizeOf(typeof(ACL)), ACL_REVISION))
            {
                return false;
            }
            // SetSecurityInfo returns a Win32 error code where 0 is success. GetCurrentProcess
            // gives a pseudo-handle, so nothing needs closing.
            return SetSecurityInfo(GetCurrentProcess(), SE_KERNEL_OBJECT, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION,
                IntPtr.Zero, IntPtr.Zero, ref acl, IntPtr.Zero) == 0;
        }
    }
}
