using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DataBaseManage;
using DeviceManageModule;
using LanguageManage;

namespace Examples
{
    // 023 DeviceManage finds thin-client terminals over UDP 2345/2346 (off Windows: stubs/Terminal
    // stand-ins on 127.x addresses; ASSISTANT_BROADCAST_ADDRESS=127.255.255.255), keeps them in HServer.db's
    // DeviceData table and runs its batch operations, named as in BatchOperationEnum, on the terminals
    // given by MAC (all known ones when none is given). Every event is shown as it comes.
    //   mono Examples.exe DeviceManage <seconds to wait for terminals> [<Operation>[=<mac>,...]]...
    //   ConnectRemoteTerminal=<mac>/<user>/<password> gives the session's account.
    public static class DeviceManageExample
    {
        public static void Run(string[] args)
        {
            DataBaseInterface db = new DataBaseInterface("HServer");
            // Set by BatchEndEvent in Open. Each WaitOne consumes one signal, and a signal given
            // before the wait stays until then.
            AutoResetEvent batchEnd = new AutoResetEvent(false);
            DeviceManage manage = Open(db, batchEnd);
            Start(manage, int.Parse(args[0]));
            foreach (string command in args.Skip(1))
            {
                string[] part = command.Split(new[] { '=' }, 2);
                // Enum.Parse is case-sensitive and throws for a name that is not in
                // BatchOperationEnum.
                BatchOperationEnum operation = (BatchOperationEnum)Enum.Parse(typeof(BatchOperationEnum), part[0]);
                List<DeviceData> devices = part.Length == 1 ? manage.GetDeviceDatas() : part[1].Split(',').Select(m =>
                {
                    string[] account = m.Split('/');
                    DeviceData device = new DeviceData(manage.GetDeviceDataWithMac(account[0]));
                    // Only the mac/user/password form sets an account. "mac/user" leaves the
                    // device's account as it was.
                    if (account.Length == 3) { device.UserName = account[1]; device.Password = account[2]; device.ServerIp = device.LoginServerIp; }
                    return device;
                }).ToList();
                Console.WriteLine("> " + part[0] + " on " + devices.Count + " terminal(s): " + manage.RemoteTerminalFunc(operation, devices));
                // The wait is 2 s for DelTerminalData and 30 s otherwise. When it times out the
                // next command still runs.
                batchEnd.WaitOne(operation == BatchOperationEnum.DelTerminalData ? 2000 : 30000);
            }
            Thread.Sleep(1000);
            foreach (DeviceData device in manage.GetDeviceDatas())
                Console.WriteLine("terminal " + device.DeviceName + " " + device.Mac + " " + device.DeviceIp + (device.IsConnectNetwork ? " online" : " offline") + (device.IsStandby ? " standby" : ""));
            // Counts rows reading only the Mac column.
            Console.WriteLine("DeviceData rows: " + db.FindData("DeviceData", new List<string> { "Mac" }, null).Count);
            // The manager is closed before the database it was given.
            manage.DeviceManageClose();
            db.DataBaseInterfaceClose();
        }

        // The caller's setup, shared with the Upgrade example: the manager with every event shown.
        internal static DeviceManage Open(DataBaseInterface db, AutoResetEvent batchEnd)
        {
            // The instance is not kept. It is built before the manager, and its texts are read
            // through Language's static members, as in LanguageExample.
            new Language(db);
            DeviceManage manage = new DeviceManage(db);
            manage.SetGolbalLogs(new Logs.GlobalLogs());
            manage.AddDeviceEvent += list => list.ForEach(d => Console.WriteLine("added: " + d.DeviceName + " " + d.Mac + " " + d.DeviceIp + " " + d.DeviceType));
            manage.RemoveDeviceEvent += list => list.ForEach(d => Console.WriteLine("removed: " + d.Mac));
            manage.UpdateDeviceEvent += d => Console.WriteLine("updated: " + d.DeviceName + " " + d.Mac + " state " + d.DeviceState + (d.IsConnectNetwork ? " online" : " offline") + " user '" + d.LastLoginUserName + "'");
            // Only public fields of the parameter object are listed, not its properties.
            manage.UpdateDeviceParameterEvent += (d, p) => Console.WriteLine("parameters of " + d.Mac + ": " + string.Join(", ", p.GetType().GetFields().Select(f => f.Name + "=" + f.GetValue(p))));
            manage.RestartDeviceEvent += mac => Console.WriteLine("restart: " + mac);
            manage.ShutDownDeviceEvent += mac => Console.WriteLine("shutdown: " + mac);
            manage.UpdateBatchOperationEvent += text => Console.WriteLine("progress: " + text.Replace("\n", " "));
            manage.NetworkAbnormalEvent += () => Console.WriteLine("network abnormal");
            // Lets Run and UpgradeExample wait for the end of each batch.
            manage.BatchEndEvent += () => { Console.WriteLine("batch end"); batchEnd.Set(); };
            return manage;
        }

        // Starts it and waits for terminals to log in.
        internal static void Start(DeviceManage manage, int seconds)
        {
            Console.WriteLine("init: " + manage.DeviceManageInit());
            manage.MainWndInitFinish();
            // For example, 30 gives 30000 ms. A negative value other than -1 makes Thread.Sleep
            // throw.
            Thread.Sleep(seconds * 1000);
        }
    }
}
