/*
 * Bit flags naming which parts of a security descriptor, owner, group, DACL or SACL, a Windows
 * call reads or sets.
 */
using System.Security.AccessControl;
using System.Security.Principal;
using System.DirectoryServices;
namespace ValraNia
{
    /// <summary>
    /// windows 文件安全API
    /// </summary>
    public enum SECURITY_INFORMATION
    {
        OWNER_SECURITY_INFORMATION = 0x00000001,
        GROUP_SECURITY_INFORMATION = 0x00000002,
        DACL_SECURITY_INFORMATION = 0x00000004,
        SACL_SECURITY_INFORMATION = 0x00000008,
    }
}
