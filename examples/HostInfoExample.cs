using System;
using System.Windows.Forms;
using CustomControlLibrary.Combinatio;
using DataBaseManage;
using GetHostInfo;
using LanguageManage;

namespace Examples
{
    // 002's MultiManagerPanel shows one ManagerPanel (system, hardware, disks, partitions,
    // adapters, realtime figures) per host, each bound to a 021 HostInfoManager: this host, and each
    // remote host given (WMI plus the RemoteHostInfo that HServerService publishes on TCP 8080).
    //   xvfb-run -a mono Examples.exe HostInfo [<ip>[:<name>[:<user>:<password>]]]...
    public static class HostInfoExample
    {
        public static void Run(string[] args)
        {
            new Language(new DataBaseInterface("HServer"));
            MultiManagerPanel panels = new MultiManagerPanel { Dock = DockStyle.Fill };
            Form form = new Form { Text = "Host information", Width = 1000, Height = 700 };
            form.Controls.Add(panels);
            // This host comes first, through the constructor without arguments.
            AddHost(panels, new HostInfoManager());
            foreach (string host in args)
            {
                string[] part = host.Split(':');
                AddHost(panels, new HostInfoManager(part[0], part.Length > 1 ? part[1] : part[0], part[0],
                    part.Length > 3 ? part[2] : "", part.Length > 3 ? part[3] : ""));
            }
            // Stops every panel's updates before Application.Run returns.
            form.FormClosing += (s, e) => panels.StopUpdate();
            Application.Run(form);
        }

        static void AddHost(MultiManagerPanel panels, HostInfoManager host)
        {
            ManagerPanel panel = new ManagerPanel();
            panel.Bind(host);
            // What the panel has been given, also on the console.
            host.HostInfoInitComplete += () => Console.WriteLine(panel.GetHostName() + ": " + host.NetworkInfos.Length + " adapter(s) ("
                + string.Join(", ", Array.ConvertAll(host.NetworkInfos, n => n.Description + " " + n.Address)) + "), " + host.DiskInfos.Length + " disk(s)");
            panels.Add(panel);
            panel.Init();
        }
    }
}
