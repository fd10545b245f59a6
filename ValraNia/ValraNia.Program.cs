/*
 * Asks a native export whether the current user name belongs to an administrator and then frees
 * the unmanaged copy of the name. For a non-administrator it calls ProtectProcess and runs the
 * main form; for an administrator, Main returns at once.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ValraNia
{
    class Program
    {
        [DllImport("WindowVersionDll.dll", CallingConvention = CallingConvention.StdCall)]
        static extern bool IsAdministrator(IntPtr AccountName);

        static void Main(string[] args)
        {
            IntPtr ptrStr = Marshal.StringToHGlobalAuto(Environment.UserName);
            bool blRet = IsAdministrator(ptrStr);
            Marshal.FreeHGlobal(ptrStr);

            if (!blRet)
            {
                NativeMethods.ProtectProcess();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new ValraNiaForm());
            }
        }
    }
}
