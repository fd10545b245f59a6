using System;
using System.Collections.Generic;
using ClusterManageModule;
using DataBaseManage;

namespace Examples
{
    // J18: 001 cluster server records kept in HServer.db's ClusterData table (through ClusterDataBase,
    // internal to 001, so reached by reflection) and a server's storage configuration.
    //   mono Examples.exe Cluster add <mac> <host> <ip:port> <eHead|eNode> [account] [password]
    //   mono Examples.exe Cluster list | remove <mac> | hostname <mac> <host> | clear
    //   mono Examples.exe Cluster storage <all drives> <personal drives> <shared drives>   (e.g. c:,d:,e:)
    public static class ClusterExample
    {
        public static void Run(string[] args)
        {
            if (args[0] == "storage")
            {
                StorageConfiguration storage = new StorageConfiguration(StorageConfiguration.ConvertStringToDrives(args[1]),
                    StorageConfiguration.ConvertStringToDrives(args[2]), StorageConfiguration.ConvertStringToDrives(args[3]));
                Console.WriteLine("all '" + storage.GetAllDrivesCombinedString() + "', personal '" + storage.GetPersonalDrivesCombinedString()
                    + "', shared '" + storage.GetSharedDrivesCombinedString() + "'");
                return;
            }
            DataBaseInterface db = new DataBaseInterface("HServer");
            Type type = typeof(ClusterData).Assembly.GetType("ClusterManageModule.ClusterDataBase");
            object records = Activator.CreateInstance(type, db);
            Func<string, object[], object> call = (name, arguments) => type.GetMethod(name).Invoke(records, arguments);
            switch (args[0])
            {
                case "add":
                    ClusterData server = new ClusterData(args[1], args[2], args[3], args[4], args.Length > 5 ? args[5] : "", args.Length > 6 ? args[6] : "");
                    Console.WriteLine("add: " + call("AddClusterData", new object[] { server }));
                    break;
                case "remove": Console.WriteLine("remove: " + call("RemoveClusterData", new object[] { args[1] })); break;
                case "hostname": Console.WriteLine("hostname: " + call("UpdateClusterDataHostName", new object[] { args[1], args[2] })); break;
                case "clear": Console.WriteLine("clear: " + call("RemoveAllClusterDatas", new object[0])); break;
            }
            foreach (ClusterData data in (List<ClusterData>)call("GetAllClusterData", new object[0]))
            {
                Console.WriteLine(data.GetShowString() + "  mac " + data.Mac + "  " + data.Iep + "  " + data.Cm + "  account " + data.AccountUserName);
            }
            db.DataBaseInterfaceClose();
        }
    }
}
