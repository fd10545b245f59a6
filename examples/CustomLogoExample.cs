using System;
using System.Collections.Generic;
using System.IO;
using DataBaseManage;
using DeviceManageModule;
using LanguageManage;

namespace Examples
{
    // 023 CustomLogoManager sends a boot logo (PNG) to a terminal on TCP 2347/2348, and checks a
    // set of logo files (one per screen size, named like 1024768.png). Its failure log takes its text
    // from Language, loaded from HServer.db as for DeviceManage.
    //   mono Examples.exe CustomLogo send <terminal ip> <png file>
    //   mono Examples.exe CustomLogo check <file>...
    public static class CustomLogoExample
    {
        public static void Run(string[] args)
        {
            if (args[0] == "send")
            {
                DataBaseInterface db = new DataBaseInterface("HServer");
                // The instance is not kept. It is built so the text used by SetLogo's failure log
                // is loaded from the database.
                new Language(db);
                CustomLogoManager manager = new CustomLogoManager();
                manager.SetGolbalLogs(new Logs.GlobalLogs());
                using (FileStream logo = File.OpenRead(args[2]))
                {
                    Console.WriteLine("SetLogo " + args[1] + ": " + manager.SetLogo(args[1], logo));
                }
                // The database stays open until SetLogo has returned.
                db.DataBaseInterfaceClose();
                return;
            }
            // Every argument after the mode word is a file, so "check a.png b.png" checks two
            // files.
            string[] files = new string[args.Length - 1];
            Array.Copy(args, 1, files, 0, files.Length);
            List<string> lack, valid, invalid;
            Console.WriteLine("complete set: " + CustomLogoManager.CheckLogoFiles(files, out lack, out valid));
            Console.WriteLine("valid: " + string.Join(", ", valid) + "\nmissing: " + string.Join(", ", lack));
            // A new list is passed, so the call works on its own copy of the file names.
            CustomLogoManager.CheckInvalidLogoFiles(new List<string>(files), out invalid);
            Console.WriteLine("not logo files: " + string.Join(", ", invalid));
        }
    }
}
