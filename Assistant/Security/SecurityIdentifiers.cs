/*
 * Provides two lookups about local accounts. GetWellKnownName asks a native export to write the
 * name of a well-known SID type into a zero-filled unmanaged buffer. GetLocalMachineSID binds to
 * the machine's WinNT directory entry and derives the account domain SID from its first child's
 * object SID. Neither method keeps state between calls.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.DirectoryServices;
using System.Runtime.InteropServices;

namespace Assistant.Security
{
    /// <summary>
    ///安全标识符：wellknown本地用户信息、获得本机SID
    /// </summary>
    public class SecurityIdentifiers
    {
        [DllImport("WindowVersionDll.dll")]
        private static extern bool GetWinWellKnownName(int type, IntPtr sb, int length);
        public static string GetWellKnownName(WellKnownSidType type)
        {
            string name = "";
            IntPtr bufferPtr = IntPtr.Zero;
            try
            {
                // The 1024-byte buffer is zero-filled first, so PtrToStringAuto finds a terminator
                // inside the allocation whenever the native side writes a shorter string.
                int bufferLength = 1024;
                bufferPtr = Marshal.AllocHGlobal(bufferLength);
                for (int i = 0; i < bufferLength; i++)
                {
                    Marshal.WriteByte(bufferPtr, i, 0x00);
                }
                // On a false return or any exception the result stays the empty string, and the
                // finally block frees the buffer on every path.
                if (GetWinWellKnownName((int)type, bufferPtr, bufferLength))
                {
                    name = Marshal.PtrToStringAuto(bufferPtr);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Marshal.FreeHGlobal(bufferPtr);
            }

            return name;
        }

        /// <summary>
        /// 通过直接服务绑定WinNT的目录项枚举的方式获取本地计算机的Sid
        /// 实现方式的效率不是很高
        /// </summary>
        /// <returns>本地计算机Sid</returns>
        public static SecurityIdentifier GetLocalMachineSID()
        {
            const string format = "WinNT://{0},Computer";

            string path = string.Format(format, Environment.MachineName);

            DirectoryEntry machine = new DirectoryEntry(path);

            // First throws if the machine has no child entries. AccountDomainSid keeps only the
            // domain prefix of the child's SID, so S-1-5-21-a-b-c-500 becomes S-1-5-21-a-b-c.
            DirectoryEntry first = machine.Children.Cast<DirectoryEntry>().First();

            object objectSid = first.InvokeGet("objectSID");
            first.Dispose();
            machine.Dispose();

            return new SecurityIdentifier((byte[])objectSid, 0).AccountDomainSid;
        }
    }
}
