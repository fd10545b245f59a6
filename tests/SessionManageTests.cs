using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        // J11: SessionDataBsae (internal to 027) adds, updates and removes a user; SessionManage,
        // which HServer's MainManager holds, reads the SessionData table back.
        [Fact]
        public void SessionDataAddsUpdatesRemovesAndReadsBack()
        {
            var db = TestDb.CopyOfHServerDb("J11Session");
            var bsae = Activator.CreateInstance(typeof(SessionManage).Assembly.GetType("SessionManageModule.SessionDataBsae"), db);
            Func<string, object[], object> call = (m, a) => bsae.GetType().GetMethod(m).Invoke(bsae, a);
            var manage = new SessionManage(db);

            Assert.True((bool)call("AddSessionData", new object[] { new UserData("stu01", "pw1", "desk", "MAC1", "Li", "Lei", true) }));
            Assert.True((bool)call("UpdateSessionPassword", new object[] { "MAC1", "stu01", "pw2" }));
            var user = Assert.Single(manage.GetSessionDatas());
            Assert.Equal(new object[] { "stu01", "MAC1", "pw2", "Li", true },
                new object[] { user.Key.UserName, user.Key.Subjection, user.Value.User.Password, user.Value.User.LastName, user.Value.User.IsAdmin });

            Assert.True((bool)call("RemoveSessionData", new object[] { "MAC1", "stu01" }));
            Assert.Empty(manage.GetSessionDatas());
            db.DataBaseInterfaceClose();
        }

        // J11: 027's SessionControl (internal) lists this server's sessions, disconnects one and logs
        // another off, through wtsapi32 (off Windows the stand-in's sessions list in WINSTUBS_DIR).
        [Fact]
        public void SessionsAreListedDisconnectedAndLoggedOff()
        {
            var stubs = Path.Combine(Path.GetTempPath(), "J11Stubs" + Guid.NewGuid().ToString("N"));
            var oldStubs = Environment.GetEnvironmentVariable("WINSTUBS_DIR");
            Directory.CreateDirectory(stubs);
            File.WriteAllText(Path.Combine(stubs, "sessions"), "1:stu01:HOST:Active:RDP-Tcp#0:127.0.0.1:1700000000\n2:stu02:HOST:Active:RDP-Tcp#1:127.0.0.1:1700000000\n");
            Environment.SetEnvironmentVariable("WINSTUBS_DIR", stubs);
            try
            {
                var control = Activator.CreateInstance(typeof(SessionManage).Assembly.GetType("SessionManageModule.SessionControl"));
                Func<string, object[], object> call = (m, a) => control.GetType().GetMethod(m).Invoke(control, a);
                Func<string> list = () =>
                {
                    var sessions = new Dictionary<string, Dictionary<string, WTSessionInfo>>();
                    call("ListSessions", new object[] { Environment.MachineName, sessions });
                    return string.Join(";", sessions.SelectMany(d => d.Value.Values).OrderBy(i => i.SessionId).Select(i => i.UserName + "=" + i.ConnectState));
                };

                Assert.Equal("stu01=WTSActive;stu02=WTSActive", list());
                Assert.True((bool)call("DisconnectSession", new object[] { null, 1 }));
                Assert.True((bool)call("LogoffSession", new object[] { null, 2 }));
                Assert.Equal("stu01=WTSDisconnected", list());
            }
            finally
            {
                Environment.SetEnvironmentVariable("WINSTUBS_DIR", oldStubs);
                Directory.Delete(stubs, true);
            }
        }

        // J11: the custom user-name rule previews the first and last names (zero-padded to the
        // width), and a prefix outside [a-z0-9] is reported with the language table's text.
        [Fact]
        public void UserNameRulePreviewsNamesAndReportsInvalidPrefix()
        {
            var db = TestDb.CopyOfHServerDb("J11Language");
            new Language(db);

            var rule = new CreateDesktops_UserNameRule(10, "pc", "", "3", "7");
            Assert.Equal("pc007 to pc016", rule.Preview);
            Assert.Equal("", rule.InvalidTip);

            var invalid = new CreateDesktops_UserNameRule(10, "PC", "", "3", "7");
            Assert.Equal("Username should consist of following characters : Letter,Number\r\n", invalid.InvalidTip);
            Assert.Equal("", invalid.Preview);
            db.DataBaseInterfaceClose();
        }
    }
}
