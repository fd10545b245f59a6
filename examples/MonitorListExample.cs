using System;
using System.Windows.Forms;
using DataBaseManage;
using DeviceManageModule;
using LanguageManage;
using MonitorList;
using MonitorView;
using SessionManageModule;

namespace Examples
{
    // One 014 MonitorListControl tile per terminal, fed with 026 MonitorData (the terminal's
    // DeviceData and, when someone is on it, its SessionData): name, online and logon icons; a click
    // selects a tile, clicks and double-clicks come back as events (shown on the console).
    //   xvfb-run -a mono Examples.exe MonitorList <name>:<online 0/1>[:<user>:<Active|Disconnected|none>]...
    public static class MonitorListExample
    {
        public static void Run(string[] args)
        {
            new Language(new DataBaseInterface("HServer"));
            Form form = new Form { Text = "Terminals", Width = 700, Height = 400 };
            FlowLayoutPanel tiles = new FlowLayoutPanel { Dock = DockStyle.Fill };
            form.Controls.Add(tiles);
            for (int key = 0; key < args.Length; key++)
            {
                string[] part = args[key].Split(':');
                DeviceData device = new DeviceData(part[0], "X3N", "1.0", "127.0.0." + (key + 2), string.Format("00:1A:2B:3C:4D:{0:X2}", key));
                // Only "1" means online.
                device.IsConnectNetwork = part[1] == "1";
                // With fewer than four parts there is no session. "none" gives a SessionData with
                // no WTSessionInfo, and any state other than Active counts as disconnected.
                SessionData session = part.Length < 4 ? null : new SessionData(part[2], "", "", "", device.Mac,
                    part[3] == "none" ? null : new WTSessionInfo { UserName = part[2], ConnectState = part[3] == "Active" ? WTS_CONNECTSTATE_CLASS.WTSActive : WTS_CONNECTSTATE_CLASS.WTSDisconnected }, null);
                MonitorListControl tile = new MonitorListControl();
                // Each tile holds one item, stored under the argument index as both key and id.
                tile.AddData(key, key, new MonitorData(session, device, null));
                // Makes that one item the tile's current one.
                tile.SetCurKey(key);
                tile.MonitorClicked += (k, id) =>
                {
                    bool selected;
                    tile.GetSelectState(k, out selected);
                    Console.WriteLine("clicked " + tile.GetName() + " (key " + k + "), selected " + selected);
                    tile.UpdateData();
                };
                tile.MonitorDoubleClicked += (k, id) => Console.WriteLine("double-clicked " + tile.GetName() + " (key " + k + ")");
                tiles.Controls.Add(tile);
                // Draws the tile once it holds its data.
                tile.UpdateData();
            }
            Application.Run(form);
        }
    }
}
