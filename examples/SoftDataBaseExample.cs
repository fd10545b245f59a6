using System;
using DataBaseManage;
using HServer;

namespace Examples
{
    // 022 SoftDataBase keeps the password, the T-password and the maintenance mode in the
    // SoftwareData table of HServer.db.
    //   mono Examples.exe SoftDataBase [password <text> | tpassword <text> | maintenance <on|off>]
    public static class SoftDataBaseExample
    {
        public static void Run(string[] args)
        {
            DataBaseInterface db = new DataBaseInterface("HServer");
            SoftDataBase soft = new SoftDataBase(db);
            // With a single argument nothing is set, and the stored values are only read.
            if (args.Length > 1)
            {
                // Any first word other than password or tpassword sets the maintenance mode, and
                // any value other than "on" turns it off.
                bool done = args[0] == "password" ? soft.SetPassword(args[1])
                    : args[0] == "tpassword" ? soft.SetTPassword(args[1])
                    : soft.SetMaintenanceModeStatus(args[1] == "on");
                Console.WriteLine("set " + args[0] + ": " + done);
            }
            // Read after the set, so this shows what the table now holds.
            Console.WriteLine("Password = '" + soft.GetPassword() + "', TPassword = '" + soft.GetTPassword()
                + "', maintenance mode " + (soft.GetMaintenanceModeStatus() ? "on" : "off"));
            db.DataBaseInterfaceClose();
        }
    }
}
