using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CustomControl;
using CustomControlLibrary.Combinatio;
using GetHostInfo;
using Xunit;

namespace Tests
{
    // Language's map is static and LanguageTests switches cfg.ini's language: not side by side.
    [Collection("Language")]
    public class ControlsTests
    {
        // The language map the panels read, from the suite's HServer.db.
        private static void LoadLanguage()
        {
            // Building Language fills its static map; the instance itself is dropped.
            new LanguageManage.Language(new DataBaseManage.DataBaseInterface("HServer"));
        }

        /// <summary>
        /// Pumps the message loop until done is true or 30 seconds pass. It returns either way, so
        /// callers check the result with their own asserts.
        /// </summary>
        private static void WaitFor(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Adapter panels sit two levels down, inside the panel's direct children, and are returned
        /// in that order.
        /// </summary>
        private static List<NetworkInfoPanel> Adapters(Control panel)
        {
            return panel.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<NetworkInfoPanel>().ToList();
        }

        /// <summary>
        /// Takes the first control of that name at any depth. It throws if there is none or if it
        /// is not a CustomTag.
        /// </summary>
        private static string Row(NetworkInfoPanel adapter, string name)
        {
            return ((CustomTag)adapter.Controls.Find(name, true)[0]).SubText;
        }

        // A tile given an online terminal with a logged-on session shows its name and the
        // online and logged-on images; a click raises MonitorClicked with its key and selects it.
        [Fact]
        public void MonitorTileShowsTerminalAndSelectsOnClick()
        {
            LoadLanguage();
            var device = new DeviceManageModule.DeviceData("T01", "", "", "127.0.0.1", "00:11:22:33:44:55");
            device.IsConnectNetwork = true;
            var session = new SessionManageModule.SessionData("stu01", "", "", "", "00:11:22:33:44:55",
                new SessionManageModule.WTSessionInfo { ConnectState = SessionManageModule.WTS_CONNECTSTATE_CLASS.WTSActive }, null);
            using (var form = new Form())
            {
                var tile = new MonitorList.MonitorListControl();
                form.Controls.Add(tile);
                form.Show();
                // Key 7 and id 3 come back joined as "7/3" in the click events.
                tile.AddData(7, 3, new MonitorView.MonitorData(session, device, null));
                tile.SetCurKey(7);
                tile.UpdateData();

                Assert.Equal("T01", tile.GetName());
                var online = (Button)tile.Controls.Find("buttonOnlineState", true)[0];
                var logon = (Button)tile.Controls.Find("buttonLogonState", true)[0];
                // Image index 1 is the online image here and the logged-on image on the logon
                // button.
                Assert.Equal(1, online.ImageIndex);
                Assert.NotNull(online.Image);
                Assert.True(logon.Visible);
                Assert.Equal(1, logon.ImageIndex);
                Assert.NotNull(logon.Image);

                var clicks = new List<string>();
                var doubles = new List<string>();
                tile.MonitorClicked += (key, id) => clicks.Add(key + "/" + id);
                tile.MonitorDoubleClicked += (key, id) => doubles.Add(key + "/" + id);
                var name = tile.Controls.Find("buttonName", true)[0];
                // OnMouseClick is protected, so reflection raises it without a real mouse. The
                // argument is the click's x, and y is fixed at 5.
                Action<int> click = x => typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(name, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0) });
                // A single click raises MonitorClicked at once and is also kept as the pending
                // click for a double click.
                click(5);
                Assert.Equal(new[] { "7/3" }, clicks);
                bool selected;
                Assert.True(tile.GetSelectState(7, out selected) && selected);

                // A click elsewhere replaces the pending one, so a double click there follows.
                click(9);
                click(9);
                // Only one double click: the click at 5 and the one at 9 do not pair, because
                // their positions differ.
                Assert.Equal(new[] { "7/3" }, doubles);
            }
        }

        // A circle bar with an empty range paints; a linear bar fills its share of Minimum to
        // Maximum and stays inside its border when Maximum drops below Value.
        [Fact]
        public void ProgressBarsPaintWithinTheirRange()
        {
            // Maximum 0 with the default Minimum is an empty range; the test passes if painting
            // does not throw.
            var circle = new CircleProgressBar { Maximum = 0 };
            circle.DrawToBitmap(new System.Drawing.Bitmap(100, 100), new System.Drawing.Rectangle(0, 0, 100, 100));

            // Value equal to Minimum is a zero share, so inside the left border stays white.
            var linear = new LinearProgressBar { Size = new System.Drawing.Size(140, 25), Minimum = 50, Value = 50 };
            var bitmap = new System.Drawing.Bitmap(140, 25);
            linear.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, 140, 25));
            Assert.Equal(System.Drawing.Color.White.ToArgb(), bitmap.GetPixel(4, 12).ToArgb());
            linear.Value = 100;
            // Maximum drops below Value, so the fill must stop at the border: the last column,
            // 139, keeps the border grey 204,204,204.
            linear.Maximum = 60;
            linear.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, 140, 25));
            Assert.Equal(System.Drawing.Color.FromArgb(204, 204, 204).ToArgb(), bitmap.GetPixel(139, 12).ToArgb());
        }

        // When a tag's height changes, its underline is painted again across the tag at its new place.
        [Fact]
        public void TagRedrawsItsLineWhenResized()
        {
            using (var form = new Form())
            {
                var tag = new CustomTag { DrawLine = true, Text = "abc", Size = new System.Drawing.Size(200, 60) };
                form.Controls.Add(tag);
                var clips = new List<System.Drawing.Rectangle>();
                tag.Paint += (s, e) => clips.Add(e.ClipRectangle);
                form.Show();
                // The first paint is awaited and then cleared, so only paints caused by the resize
                // are counted.
                WaitFor(() => clips.Count > 0);
                clips.Clear();
                tag.Height = 30;
                Application.DoEvents();
                var text = tag.Controls.Find("label_Text", true)[0];
                // The point lies near the right end, one pixel above the label's new bottom. A
                // clip that contains it shows the line was painted again there.
                Assert.Contains(clips, c => c.Contains(tag.Width - 2, text.Bottom - 1));
            }
        }

        // Each further graphics card gets its own row below the one before.
        [Fact]
        public void HardInfoPanelListsGraphicsCardsOneBelowAnother()
        {
            var panel = new HardInfoPanel();
            var second = new CustomTag();
            var third = new CustomTag();
            // These are cards after the panel's first one, which is why they are named second and
            // third.
            panel.AddGraphicsCard(second);
            panel.AddGraphicsCard(third);
            // Rows may touch but must not overlap.
            Assert.True(third.Top >= second.Bottom);
        }

        // A ManagerPanel bound to this host's HostInfoManager shows one panel per Ethernet
        // adapter once the manager's first pass arrives (without WMI, Mono's NetworkInterface).
        [Fact]
        public void ManagerPanelShowsThisHostsAdapters()
        {
            LoadLanguage();
            // The expected adapters are read from the host directly, and their order must match
            // the panels' order.
            NetworkInfo[] expected = NetworkInfo.GetAllIEthernetNetworkInfo();
            Assert.NotEmpty(expected);
            using (var form = new Form())
            {
                var panel = new ManagerPanel();
                form.Controls.Add(panel);
                form.Show();
                panel.Bind(new HostInfoManager());
                panel.Init();
                // WaitFor does not fail on timeout; the asserts below do.
                WaitFor(() => Adapters(panel).Count == expected.Length);
                var shown = Adapters(panel);
                Assert.Equal(expected.Select(n => n.Description + "/" + n.Mac), shown.Select(p => p.tag_NetworkInfoText.Text + "/" + Row(p, "MAC")));
                Assert.Equal(expected.Select(n => n.Address), shown.Select(p => Row(p, "Ipv4")));
                // Updates are stopped before the form is disposed.
                panel.StopUpdate();
            }
        }

        // An adapter without DNS servers (DnsAddresses null) still gets all its rows, and the
        // adapters after it still get their panels.
        [Fact]
        public void AdapterWithoutDnsDoesNotStopTheOthers()
        {
            LoadLanguage();
            using (var form = new Form())
            {
                var panel = new ManagerPanel();
                form.Controls.Add(panel);
                form.Show();
                var host = new HostInfoManager();
                panel.Bind(host);
                // Adapters are fed to the bound panel directly, not through the manager's own
                // pass.
                host.OnAddingNetworkInfo(new[]
                {
                    new NetworkInfo { Description = "a", Mac = "00:00:00:00:00:0A" },
                    new NetworkInfo { Description = "b", Mac = "00:00:00:00:00:0B", DnsAddresses = new List<string> { "127.0.0.53" } }
                });
                var shown = Adapters(panel);
                Assert.Equal(new[] { "a", "b" }, shown.Select(p => p.tag_NetworkInfoText.Text));
                // Status is unset (false), which shows as "Abnormal".
                Assert.Equal("Abnormal", Row(shown[0], "Status"));
                // A null DnsAddresses leaves DNS1 empty instead of skipping the rest of the rows.
                Assert.Equal(new[] { "", "127.0.0.53" }, shown.Select(p => Row(p, "DNS1")));
                // The update finds its adapter by MAC alone; the other fields are left unset.
                host.OnUpdateNetworkInfo(new[] { new NetworkInfo { Mac = "00:00:00:00:00:0A", Status = true } });
                Assert.Equal("Normal", Row(shown[0], "Status"));
                panel.Unbind();
            }
        }
    }
}
