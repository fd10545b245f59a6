using System;
using System.IO;
using Microsoft.Win32;
using SystemConfigurationModule.配置项;
using Xunit;

namespace Tests
{
    public class SystemConfigurationTests
    {
        [Fact]
        public void AutoRunItemInstallsAndUninstalls_FileItemChecksMd5()
        {
            // A fresh folder, so no earlier file or name clashes.
            string dir = Path.Combine(Path.GetTempPath(), "SystemConfiguration_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // A Windows-style path (MONO_IOMAP=all): the Run value is named after its last part.
            string exe = dir + @"\classtool.exe";
            // The content "abc" is what gives the MD5 checked below.
            File.WriteAllText(exe, "abc");
            var item = new AutoRunItem(exe, false, "-silent");
            try
            {
                Assert.True(item.Install().Success);
                using (var run = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"))
                {
                    // The path is quoted, and the arguments follow it after a space.
                    Assert.Equal("\"" + exe + "\" -silent", run.GetValue("classtool.exe"));
                }
                // AutoRunItem has no diagnosis of its own: the base reports failure.
                Assert.False(item.Diagnose().Success);
                Assert.True(item.Uninstall().Success);
                using (var run = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"))
                {
                    Assert.Null(run.GetValue("classtool.exe"));
                }

                // MD5 of "abc".
                Assert.True(new FileItem(exe, "900150983cd24fb0d6963f7d28e17f72").Diagnose().Success);
                // Differs from the right MD5 only in its last digit.
                Assert.False(new FileItem(exe, "900150983cd24fb0d6963f7d28e17f73").Diagnose().Success);
                // A file that can't be read fails like a wrong MD5.
                Assert.False(new FileItem(dir + @"\missing.exe", "900150983cd24fb0d6963f7d28e17f72").Diagnose().Success);

                // The program file deleted before its uninstall: the Run value still goes.
                Assert.True(item.Install().Success);
                File.Delete(exe);
                Assert.True(item.Uninstall().Success);
                using (var run = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"))
                {
                    Assert.Null(run.GetValue("classtool.exe"));
                }
            }
            finally
            {
                // The Run value is already gone after the uninstalls; only the folder is left to
                // remove.
                Directory.Delete(dir, true);
            }
        }
    }
}
