using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DataBaseManage;
using UserManageModule;

namespace Examples
{
    // 013 UserManage adds, removes and re-passwords local remote-desktop accounts in batches,
    // kept in step with HServer.db's UserData table (off Windows the accounts are the netapi32
    // stand-in's list, $WINSTUBS_DIR/accounts).
    //   mono Examples.exe UserManage [add|remove|password <name>:<password>...]
    public static class UserManageExample
    {
        public static void Run(string[] args)
        {
            DataBaseInterface db = new DataBaseInterface("HServer");
            UserManage manage = new UserManage(db);
            AutoResetEvent batchEnd = new AutoResetEvent(false);
            // Attached before RemoteUserFunc so that no BatchEnd of this batch is missed.
            manage.BatchEndEvent += () => batchEnd.Set();
            manage.SetGolbalLogs(new Logs.GlobalLogs());
            Console.WriteLine("init: " + manage.UserManageInit());
            // An operation needs at least one account. A lone word only lists.
            if (args.Length > 1)
            {
                // Any word other than add or remove changes passwords.
                BatchOperationEnum operation = args[0] == "add" ? BatchOperationEnum.AddRemoteUser
                    : args[0] == "remove" ? BatchOperationEnum.RemoveRemoteUser : BatchOperationEnum.ChangeRemoteUserPassword;
                // Split at the first ':', so "stu01:a:b" gives user stu01 with password "a:b". A
                // missing password becomes "".
                List<UserData> users = args.Skip(1).Select(a => a.Split(new[] { ':' }, 2)).Select(p => new UserData(p[0], p.Length > 1 ? p[1] : "")).ToList();
                manage.RemoteUserFunc(operation, users);
                // One BatchEnd event per account done.
                for (int i = 0; i < users.Count && batchEnd.WaitOne(10000); i++) { }
            }
            foreach (UserData user in manage.GetAllUserData())
            {
                Console.WriteLine("account " + user.UserName + " (password '" + user.Password + "')");
            }
            // The table's rows, next to the accounts above, show whether the two agree.
            foreach (var row in db.FindData("UserData", new List<string> { "UserName", "Password" }, null))
            {
                Console.WriteLine("UserData row " + row["UserName"] + " = '" + row["Password"] + "'");
            }
            // The manager is closed before the database it was given.
            manage.UserManageClose();
            db.DataBaseInterfaceClose();
        }
    }
}
