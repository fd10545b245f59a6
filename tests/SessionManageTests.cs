using System;
using System.Collections.Generic;
using System.IO;
using DataBaseManage;
using LanguageManage;
using SessionManageModule;
using Xunit;

namespace Tests
{
    // Language's map is static and LanguageTests switches cfg.ini's language: not side by side.
    [Collection("Language")]
    public class SessionManageTests
    {
        // SessionManage, which HServer's MainManager holds: local users from the SessionData table,
        // the domain of this machine's sessions (off Windows the wtsapi32 stand-in's list in
        // WINSTUBS_DIR) leaving out the machine's own name, and folder paths keyed by user name for
        // local users and by "user.domain" for domain users.
        [Fact]
        public void LocalUsersComeFromSessionDataAndDomainUsersFromSessions()
        {
            var db = TestDb.CopyOfHServerDb("SessionManageUsers");
            // All nine SessionData columns are given as SQL literals; IsAdmin 'True' reads back as
            // the bool true.
            var row = new Dictionary<string, string> { { "ServerUser", "'SRV1stu01'" }, { "UserName", "'stu01'" }, { "Password", "'pw1'" },
                { "Description", "''" }, { "Subjection", "'SRV1'" }, { "LastName", "'Li'" }, { "FirstName", "'Lei'" }, { "TerminalMac", "''" }, { "IsAdmin", "'True'" } };
            Assert.True(db.AddData("SessionData", row));
            // A fresh folder per run, so sessions from another run are not read.
            var stubs = Path.Combine(Path.GetTempPath(), "SessionManageStubs" + Guid.NewGuid().ToString("N"));
            var oldStubs = Environment.GetEnvironmentVariable("WINSTUBS_DIR");
            var oldDrive = Environment.GetEnvironmentVariable("SystemDrive");
            Directory.CreateDirectory(stubs);
            // The first session's domain is this machine's own name, so it is not taken as the
            // domain. The second session gives SCHOOL and the domain user tea01.
            File.WriteAllText(Path.Combine(stubs, "sessions"), "1:stu01:" + Environment.MachineName + ":Active:RDP-Tcp#0:127.0.0.2:1700000000\n"
                + "2:tea01:SCHOOL:Active:RDP-Tcp#1:127.0.0.3:1700000000\n");
            Environment.SetEnvironmentVariable("WINSTUBS_DIR", stubs);
            // SystemDrive is set so the folder paths are built from C: on any host.
            Environment.SetEnvironmentVariable("SystemDrive", "C:");
            try
            {
                var manage = new SessionManage(db);
                // Only the SessionData row counts as a local user; tea01 is a domain user and is
                // not listed here.
                var user = Assert.Single(manage.GetSessionDatas());
                Assert.Equal(new object[] { "stu01", "SRV1", "pw1", "Li", true },
                    new object[] { user.Key.UserName, user.Key.Subjection, user.Value.User.Password, user.Value.User.LastName, user.Value.User.IsAdmin });
                Assert.Equal("SCHOOL", manage.DomainName);
                // stu01's session is in the machine's own domain, so it is not a domain user.
                Assert.Equal(new[] { "tea01" }, manage.GetRemoteDomainUsers());
                // The local user is keyed by name alone, the domain user by "user.domain", both
                // under C:\Users.
                Assert.Equal(new Dictionary<string, string>
                {
                    { "stu01", Path.Combine(@"C:\", "Users", "stu01", "Desktop") },
                    { "tea01.SCHOOL", Path.Combine(@"C:\", "Users", "tea01.SCHOOL", "Desktop") }
                }, manage.GetLocalAndDomainUserFolderPath("Desktop"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("WINSTUBS_DIR", oldStubs);
                Environment.SetEnvironmentVariable("SystemDrive", oldDrive);
                Directory.Delete(stubs, true);
                db.DataBaseInterfaceClose();
            }
        }

        // The custom user-name rule previews the first and last names (zero-padded to the
        // width); a prefix outside [a-z0-9] or a negative width is reported with the language
        // table's text.
        [Fact]
        public void UserNameRulePreviewsNamesAndReportsInvalidPrefix()
        {
            var db = TestDb.CopyOfHServerDb("SessionManageLanguage");
            new Language(db);

            // Ten names, prefix "pc", width 3, starting at 7: pc007 up to pc016, since 7 + 10 - 1
            // = 16.
            var rule = new CreateDesktops_UserNameRule(10, "pc", "", "3", "7");
            Assert.Equal("pc007 to pc016", rule.Preview);
            Assert.Equal("", rule.InvalidTip);

            // Upper-case "PC" is outside [a-z0-9], so the rule gives a tip and no preview.
            var invalid = new CreateDesktops_UserNameRule(10, "PC", "", "3", "7");
            // Each reported problem ends with "\r\n".
            Assert.Equal("Username should consist of following characters : Letter,Number\r\n", invalid.InvalidTip);
            Assert.Equal("", invalid.Preview);

            // A width of -3 is rejected with a different tip; the preview is again empty.
            var negativeWidth = new CreateDesktops_UserNameRule(10, "pc", "", "-3", "7");
            Assert.Equal("The various part format should be positive integer\r\n", negativeWidth.InvalidTip);
            Assert.Equal("", negativeWidth.Preview);
            db.DataBaseInterfaceClose();
        }
    }
}
