using System;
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
