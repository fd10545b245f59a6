using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UserManageModule;
using Xunit;

namespace Tests
{
    /// <summary>
    /// WINSTUBS_DIR is process-wide, so tests that set it must not run at the same time.
    /// </summary>
    [Collection("WinStubs")]
    public class UserManageTests
    {
        // Points the stand-ins at a new WINSTUBS_DIR (tests setting it share a collection).
        static string UseNewStubs(out string oldStubs)
        {
            // The directory is not created here, which is why RestoreStubs checks that it exists.
            var stubs = Path.Combine(Path.GetTempPath(), "UserManageStubs" + Guid.NewGuid().ToString("N"));
            oldStubs = Environment.GetEnvironmentVariable("WINSTUBS_DIR");
            Environment.SetEnvironmentVariable("WINSTUBS_DIR", stubs);
            return stubs;
        }

        static void RestoreStubs(string stubs, string oldStubs)
        {
            // Restoring null removes the variable.
            Environment.SetEnvironmentVariable("WINSTUBS_DIR", oldStubs);
            if (Directory.Exists(stubs)) Directory.Delete(stubs, true);
        }

        // UserManage adds an account, changes its password and removes it; the account list of
        // the netapi32 stand-in and the UserData table follow each step.
        [Fact]
        public void UserManageAddsChangesAndRemovesAnAccount()
        {
            var stubs = UseNewStubs(out var oldStubs);
            var db = TestDb.CopyOfHServerDb("UserManageUsers");
            var manage = new UserManage(db);
            // AutoResetEvent makes each run wait for its own batch end, not an earlier one.
            var batchEnd = new AutoResetEvent(false);
            manage.BatchEndEvent += () => batchEnd.Set();
            manage.SetGolbalLogs(new Logs.GlobalLogs());
            Assert.True(manage.UserManageInit());

            Func<string> table = () => string.Join(";", db.FindData("UserData", new List<string> { "UserName", "Password" }, null)
                .ConvertAll(r => r["UserName"] + "=" + r["Password"]));
            Action<BatchOperationEnum, string> run = (op, password) =>
            {
                manage.RemoteUserFunc(op, new List<UserData> { new UserData("stu10", password) });
                Assert.True(batchEnd.WaitOne(10000));
            };

            run(BatchOperationEnum.AddRemoteUser, "pw1");
            Assert.Equal("stu10=pw1", table());
            // The account line is name:password:groups. The new account must be in both groups.
            Assert.StartsWith("stu10:pw1:Users,Remote Desktop Users", File.ReadAllText(Path.Combine(stubs, "accounts")));

            run(BatchOperationEnum.ChangeRemoteUserPassword, "pw2");
            Assert.Equal("stu10=pw2", table());
            Assert.StartsWith("stu10:pw2:", File.ReadAllText(Path.Combine(stubs, "accounts")));

            run(BatchOperationEnum.RemoveRemoteUser, "pw2");
            Assert.Equal("", table());
            // Removing the only account leaves the file empty rather than deleting it.
            Assert.Equal("", File.ReadAllText(Path.Combine(stubs, "accounts")));
            Assert.Empty(manage.GetAllUserData());
            manage.UserManageClose();
            db.DataBaseInterfaceClose();
            RestoreStubs(stubs, oldStubs);
        }

        // A stored row with an empty password and no such account is purged at startup and makes
        // no passwordless account.
        [Fact]
        public void UserManageInitPurgesARowWithoutPassword()
        {
            var stubs = UseNewStubs(out var oldStubs);
            var db = TestDb.CopyOfHServerDb("UserManageEmpty");
            // Values are passed with their quotes. "''" stores an empty password.
            db.AddData("UserData", new Dictionary<string, string> { { "UserName", "'stu11'" }, { "Password", "''" } });
            var manage = new UserManage(db);
            manage.SetGolbalLogs(new Logs.GlobalLogs());
            Assert.True(manage.UserManageInit());

            Assert.Empty(db.FindData("UserData", new List<string> { "UserName" }, null));
            // Passes when the file was never created or does not name stu11.
            Assert.False(File.Exists(Path.Combine(stubs, "accounts")) && File.ReadAllText(Path.Combine(stubs, "accounts")).Contains("stu11"));
            Assert.Empty(manage.GetAllUserData());
            manage.UserManageClose();
            db.DataBaseInterfaceClose();
            RestoreStubs(stubs, oldStubs);
        }

        // Names are looked up while a batch adds accounts; every lookup answers and every account
        // is added.
        [Fact]
        public void UserManageLooksUpNamesWhileABatchAdds()
        {
            var stubs = UseNewStubs(out var oldStubs);
            var db = TestDb.CopyOfHServerDb("UserManageBatch");
            var manage = new UserManage(db);
            var done = 0;
            // BatchEndEvent is counted with Interlocked because it is raised off the test thread.
            manage.BatchEndEvent += () => Interlocked.Increment(ref done);
            manage.SetGolbalLogs(new Logs.GlobalLogs());
            Assert.True(manage.UserManageInit());

            var users = new List<UserData>();
            // Accounts stu20 to stu39, with passwords pw0 to pw19.
            for (var i = 0; i < 20; i++) users.Add(new UserData("stu" + (20 + i), "pw" + i));
            manage.RemoteUserFunc(BatchOperationEnum.AddRemoteUser, users);
            var until = DateTime.Now.AddSeconds(20);
            while (Volatile.Read(ref done) < 20 && DateTime.Now < until) Assert.Null(manage.GetUserDataWithName("stu99"));
            Assert.Equal(20, manage.GetAllUserData().Count);
            manage.UserManageClose();
            db.DataBaseInterfaceClose();
            RestoreStubs(stubs, oldStubs);
        }
    }
}
