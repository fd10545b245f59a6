using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DataBaseManage;
using DeviceManageModule;

namespace Examples
{
    // Terminal firmware upgrade through 023 DeviceManage (020 SingleDeviceManage underneath: TCP
    // 2347 commands, 2348 data, progress polling, upgrade). The file must be named as the terminal
    // model (cfg.ini [System] TerminalType, X3N by default) expects and end with its check string.
    //   mono Examples.exe Upgrade check <file>
    //   mono Examples.exe Upgrade <seconds to wait for terminals> <file> [<mac>,...]   (all known terminals when none)
    public static class UpgradeExample
    {
        public static void Run(string[] args)
        {
            DataBaseInterface db = new DataBaseInterface("HServer");
            AutoResetEvent batchEnd = new AutoResetEvent(false);
            DeviceManage manage = DeviceManageExample.Open(db, batchEnd);
            // args[1] is the file both for "check" and for the upgrade form.
            string file = args[1];
            // The manager is built but not started, so this check needs no terminals.
            Console.WriteLine("model " + manage.terminalTypeManager.GetTerminalType() + " takes " + string.Join(", ", manage.terminalTypeManager.GetUpgradeFileName())
                + "; " + file + (manage.CheckUpgredeFile(file) ? " passes" : " fails") + " CheckUpgredeFile");
            // The caller checks the file before it hands it over.
            if (args[0] != "check" && manage.CheckUpgredeFile(file))
            {
                // Outside "check", args[0] must be a number of seconds.
                DeviceManageExample.Start(manage, int.Parse(args[0]));
                // A given list replaces the known terminals. Macs are comma-separated with no
                // account part.
                List<DeviceData> devices = args.Length > 2 ? args[2].Split(',').Select(manage.GetDeviceDataWithMac).ToList() : manage.GetDeviceDatas();
                manage.SetUpgradeFilePath(file);
                Console.WriteLine("upgrade " + devices.Count + " terminal(s): " + manage.RemoteTerminalFunc(BatchOperationEnum.UpgradeTerminalProgram, devices));
                // 120000 ms is the 2 minutes printed. A timeout is only reported before the
                // manager closes.
                if (!batchEnd.WaitOne(120000)) Console.WriteLine("no batch end in 2 minutes");
                manage.DeviceManageClose();
            }
            db.DataBaseInterfaceClose();
        }
    }
}
