// Processes for the services: a command line, the console session, a program started in a session.
//
// Off Windows (no cmd.exe, sessions or tokens):
// - RunCmd runs the command line through /bin/sh -c; commands such as TASKKILL come from PATH
//   (the stand-in is stubs/taskkill/TASKKILL).
// - GetActiveConsoleSessionId gives the Unix session id of this process (/proc/self/stat).
// - ProcessExecAsSystem starts the program as this user, whatever the session: "name" is looked
//   for as name(.exe) beside Assistant.dll (so beside the service, also under mono-service), in the
//   application folder, then in PATH; a .exe runs under mono.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Assistant.Diagnostics
{
    public class Process
    {
        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <summary>
        /// Runs a command line and waits at most ms for it. True when it ended in time.
        /// </summary>
        public static bool RunCmd(string cmd, int ms)
        {
            try
            {
                ProcessStartInfo info;
                if (IsWindows)
                {
                    info = new ProcessStartInfo("cmd.exe", "/c " + cmd);
                }
                else
                {
                    info = new ProcessStartInfo("/bin/sh", "-c \"" + cmd.Replace("\"", "\\\"") + "\"");
                }
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(info))
                {
                    return process.WaitForExit(ms);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The session attached to the physical console (0xFFFFFFFF when there is none).
        /// </summary>
        public static uint GetActiveConsoleSessionId()
        {
            if (IsWindows)
            {
                return WTSGetActiveConsoleSessionId();
            }
            try
            {
                string stat = File.ReadAllText("/proc/self/stat");
                string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
                return uint.Parse(fields[3]);
            }
            catch (Exception)
            {
                return 0xFFFFFFFF;
            }
        }

        /// <summary>
        /// Starts "exe args" with this (SYSTEM) process's token in the given session, on its
        /// interactive desktop. wait: wait until the program ends.
        /// </summary>
        public static bool ProcessExecAsSystem(string exe, uint sessionId, string args, bool wait)
        {
            if (!IsWindows)
            {
                return ProcessExec(exe, args, wait);
            }
            IntPtr token = IntPtr.Zero;
            IntPtr primaryToken = IntPtr.Zero;
            try
            {
                if (!OpenProcessToken(GetCurrentProcess(), TOKEN_ALL_ACCESS, out token))
                {
                    return false;
                }
                if (!DuplicateTokenEx(token, MAXIMUM_ALLOWED, IntPtr.Zero, SecurityImpersonation, TokenPrimary, out primaryToken))
                {
                    return false;
                }
                if (!SetTokenInformation(primaryToken, TokenSessionId, ref sessionId, sizeof(uint)))
                {
                    return false;
                }
                STARTUPINFO startupInfo = new STARTUPINFO();
                startupInfo.cb = Marshal.SizeOf(typeof(STARTUPINFO));
                startupInfo.lpDesktop = "winsta0\\default";
                PROCESS_INFORMATION processInfo;
                StringBuilder commandLine = new StringBuilder(string.IsNullOrEmpty(args) ? exe : exe + " " + args);
                if (!CreateProcessAsUser(primaryToken, null, commandLine, IntPtr.Zero, IntPtr.Zero, false, NORMAL_PRIORITY_CLASS, IntPtr.Zero, null, ref startupInfo, out processInfo))
                {
                    return false;
                }
                if (wait)
                {
                    WaitForSingleObject(processInfo.hProcess, INFINITE);
                }
                CloseHandle(processInfo.hThread);
                CloseHandle(processInfo.hProcess);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (primaryToken != IntPtr.Zero)
                {
                    CloseHandle(primaryToken);
                }
                if (token != IntPtr.Zero)
                {
                    CloseHandle(token);
                }
            }
        }

        private static bool ProcessExec(string exe, string args, bool wait)
        {
            try
            {
                string name = Path.HasExtension(exe) ? exe : exe + ".exe";
                string path = null;
                string[] folders = (Path.GetDirectoryName(new Uri(typeof(Process).Assembly.CodeBase).LocalPath) + Path.PathSeparator + AppDomain.CurrentDomain.BaseDirectory + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH")).Split(Path.PathSeparator);
                foreach (string folder in folders)
                {
                    if (folder.Length != 0 && File.Exists(Path.Combine(folder, name)))
                    {
                        path = Path.Combine(folder, name);
                        break;
                    }
                }
                if (path == null)
                {
                    return false;
                }
                ProcessStartInfo info;
                if (path.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                {
                    info = new ProcessStartInfo("mono", "\"" + path + "\" " + args);
                }
                else
                {
                    info = new ProcessStartInfo(path, args);
                }
                info.UseShellExecute = false;
                using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(info))
                {
                    if (wait)
                    {
                        process.WaitForExit();
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private const uint TOKEN_ALL_ACCESS = 0xF01FF;
        private const uint MAXIMUM_ALLOWED = 0x02000000;
        private const int SecurityImpersonation = 2;
        private const int TokenPrimary = 1;
        private const int TokenSessionId = 12;
        private const uint NORMAL_PRIORITY_CLASS = 0x20;
        private const uint INFINITE = 0xFFFFFFFF;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct STARTUPINFO
        {
            public int cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public int dwX;
            public int dwY;
            public int dwXSize;
            public int dwYSize;
            public int dwXCountChars;
            public int dwYCountChars;
            public int dwFillAttribute;
            public int dwFlags;
            public short wShowWindow;
            public short cbReserved2;
            public IntPtr lpReserved2;
            public IntPtr hStdInput;
            public IntPtr hStdOutput;
            public IntPtr hStdError;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public int dwProcessId;
            public int dwThreadId;
        }

        [DllImport("kernel32.dll")]
        private static extern uint WTSGetActiveConsoleSessionId();

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern uint WaitForSingleObject(IntPtr handle, uint milliseconds);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool DuplicateTokenEx(IntPtr existingToken, uint desiredAccess, IntPtr tokenAttributes, int impersonationLevel, int tokenType, out IntPtr newToken);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool SetTokenInformation(IntPtr tokenHandle, int tokenInformationClass, ref uint tokenInformation, int tokenInformationLength);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool CreateProcessAsUser(IntPtr token, string applicationName, StringBuilder commandLine, IntPtr processAttributes, IntPtr threadAttributes, bool inheritHandles, uint creationFlags, IntPtr environment, string currentDirectory, ref STARTUPINFO startupInfo, out PROCESS_INFORMATION processInformation);
    }
}
