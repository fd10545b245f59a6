using System;
using ClusterManageModule;
using HTSVIPConfigMoudle;
using KeygenClientModule;
using RPCModule;

namespace Examples
{
    // 001 ClusterData as the code builds it: from text (MAC, host name, "ip:port", role by its enum
    // name, account), copied with its own endpoint and its own storage, activation and VIP objects,
    // and named by GetShowString (host name, then MAC, then IP address, else "unknown"); and a
    // server's storage configuration. ClusterData and ActivationData are not serializable and stay
    // in the process; the TSVIPConfig a ClusterData carries crosses .NET Remoting by value through
    // the RemoteTSVIPConfig that HServerService publishes on tcp://<ip>:8080/RemoteTSVIPConfig.
    //   mono Examples.exe Cluster data <mac> <host> <ip:port> <role> [account] [password]
    //   mono Examples.exe Cluster vip <server ip>   (HServerService running there)
    //   mono Examples.exe Cluster storage <all drives> <personal drives> <shared drives>   (e.g. c:,d:,e:)
    public static class ClusterExample
    {
        public static void Run(string[] args)
        {
            switch (args[0])
            {
                case "data":
                    // The arguments are in the order mac, host, ip:port, role, account, password.
                    // A missing account or password becomes an empty string.
                    ClusterData server = new ClusterData(args[1], args[2], args[3], args[4], args.Length > 5 ? args[5] : "", args.Length > 6 ? args[6] : "");
                    Console.WriteLine("built: " + Describe(server) + "  online " + server.Online + ", logon " + server.Logon + ", environment ok " + server.RunningEnvironmentOk);
                    ClusterData copy = new ClusterData(server);
                    // This prints true when the copy holds a different endpoint object from the
                    // source.
                    Console.WriteLine("copy: " + Describe(copy) + "  own endpoint " + !ReferenceEquals(copy.Iep, server.Iep));
                    // Reading the same property twice and comparing references shows whether each
                    // read returns a new object.
                    Console.WriteLine("each read a new copy: VIPConfig " + !ReferenceEquals(server.VIPConfig, server.VIPConfig)
                        + ", ActivationData " + !ReferenceEquals(server.ActivationData, server.ActivationData));
                    StorageConfiguration storage = copy.StorageConfigurationData;
                    // The change lands only in this read copy. The next line still shows the old
                    // drives until the assignment stores it back.
                    storage.AllDrives.Add("c:");
                    Console.WriteLine("drives after adding c: to a read copy '" + copy.StorageConfigurationData.GetAllDrivesCombinedString() + "'");
                    copy.StorageConfigurationData = storage;
                    Console.WriteLine("drives after setting it back '" + copy.StorageConfigurationData.GetAllDrivesCombinedString() + "'");
                    // The fields are cleared in GetShowString's fallback order: host name, then
                    // MAC, then endpoint. The last call shows "unknown".
                    copy.HostName = "";
                    Console.WriteLine("shown without host name: " + copy.GetShowString());
                    copy.Mac = "";
                    Console.WriteLine("shown without MAC: " + copy.GetShowString());
                    copy.Iep = null;
                    Console.WriteLine("shown without endpoint: " + copy.GetShowString());
                    break;
                case "vip":
                    // GetObject only builds a proxy. The server is first contacted by the call on
                    // the next line.
                    RemoteTSVIPConfig remote = (RemoteTSVIPConfig)Activator.GetObject(typeof(RemoteTSVIPConfig), "tcp://" + args[1] + ":8080/RemoteTSVIPConfig");
                    TSVIPConfig config = remote.GetCurrentVIPConfig();
                    // A transparent proxy means the result stayed remote; otherwise it arrived as
                    // a by-value copy.
                    Console.WriteLine("GetCurrentVIPConfig: " + (config == null ? "null" : config.GetType().Name + (System.Runtime.Remoting.RemotingServices.IsTransparentProxy(config) ? " (proxy)" : " (copy)")));
                    ClusterData holder = new ClusterData();
                    holder.VIPConfig = config;
                    // The config passes through the ClusterData getter, so the server receives a
                    // fresh copy of what it sent.
                    Console.WriteLine("SetTSVIPConfig with the ClusterData's VIPConfig: " + remote.SetTSVIPConfig(holder.VIPConfig));
                    Console.WriteLine("serializable: ClusterData " + typeof(ClusterData).IsSerializable + ", ActivationData " + typeof(ActivationData).IsSerializable
                        + ", TSVIPConfig " + typeof(TSVIPConfig).IsSerializable);
                    break;
                case "storage":
                    // Each argument is one comma-separated list, for example "c:,d:,e:".
                    StorageConfiguration drives = new StorageConfiguration(StorageConfiguration.ConvertStringToDrives(args[1]),
                        StorageConfiguration.ConvertStringToDrives(args[2]), StorageConfiguration.ConvertStringToDrives(args[3]));
                    Console.WriteLine("all '" + drives.GetAllDrivesCombinedString() + "', personal '" + drives.GetPersonalDrivesCombinedString()
                        + "', shared '" + drives.GetSharedDrivesCombinedString() + "'");
                    break;
            }
        }

        static string Describe(ClusterData data)
        {
            return data.GetShowString() + "  mac " + data.Mac + "  " + data.Iep + "  " + data.Cm + "  account " + data.AccountUserName;
        }
    }
}
