using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DataBaseManage;
using DeviceManageModule;
using LanguageManage;
using Logs;
using Terminal;
using Xunit;

namespace Tests
{
    // DeviceManage, the firmware upgrade and the boot logo against the terminal stand-in
    // (stubs/Terminal) on this machine's 127.x addresses.
    [Collection("FixedPorts")]
    public class TerminalTests
    {
        private static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Each test opens its own copy under its own name, so tables start from the built
        /// database.
        /// </summary>
        private static DataBaseInterface OpenDb(string name)
        {
            // Broadcasts go to 127.255.255.255 (030 UdpServerNetwork), never off this machine.
            Environment.SetEnvironmentVariable("ASSISTANT_BROADCAST_ADDRESS", "127.255.255.255");
            var db = TestDb.CopyOfHServerDb(name);
            // Only built while MapLanguages is still null, so later tests reuse the maps loaded
            // from the first test's database.
            if (Language.MapLanguages == null) new Language(db);
            return db;
        }

        private static bool WaitFor(Func<bool> condition, int ms)
        {
            // Polls every 50 ms, for example 15000 ms gives up to 300 polls. The final check still
            // counts a condition met during the last sleep.
            for (int i = 0; i < ms / 50 && !condition(); i++) Thread.Sleep(50);
            return condition();
        }

        // A terminal logs in, DeviceManage raises AddDeviceEvent with its name and MAC and keeps
        // it in the DeviceData table; a restart batch reaches it.
        [Fact]
        public void TerminalLogsInIsKeptAndRestarts()
        {
            var db = OpenDb("DeviceManageDevice");
            var dm = new DeviceManage(db);
            dm.SetGolbalLogs(new GlobalLogs());
            var added = new List<DeviceData>();
            // The event may come from another thread, so the list is locked here and wherever it
            // is read.
            dm.AddDeviceEvent += list => { lock (added) added.AddRange(list); };
            Assert.True(dm.DeviceManageInit());
            dm.MainWndInitFinish();
            // Each test uses its own 127.0.0.x address and folder, so terminals in this collection
            // do not collide.
            var terminal = new TerminalDevice("T7", "00:1A:2B:3C:4D:07", "X3N", "127.0.0.7", "1.0", Path.Combine(Dir, "Terminal7"));
            terminal.Start();
            try
            {
                Assert.True(WaitFor(() => { lock (added) return added.Count > 0; }, 15000));
                Assert.Equal("T7|00:1A:2B:3C:4D:07|127.0.0.7", added[0].DeviceName + "|" + added[0].Mac + "|" + added[0].DeviceIp);
                // The copied database holds exactly one device row after this login.
                var row = Assert.Single(db.FindData("DeviceData", new List<string> { "DeviceName", "Mac" }, null));
                Assert.Equal("T7|00:1A:2B:3C:4D:07", row["DeviceName"] + "|" + row["Mac"]);

                // The list exactly as DeviceManage raised it is passed back as the restart target.
                dm.RemoteTerminalFunc(BatchOperationEnum.RestartRemoteTerminal, added);
                Assert.True(WaitFor(() => terminal.Restarts == 1, 5000));
            }
            finally
            {
                terminal.Stop();
                dm.DeviceManageClose();
                // Closed last because DeviceManage was built on it.
                db.DataBaseInterfaceClose();
            }
        }

        // An upgrade file of the model's format passes CheckUpgredeFile and goes across; the
        // terminal reports it complete. One whose trailer does not match is refused.
        [Fact]
        public void UpgradeFileGoesAcrossAndBadTrailerIsRefused()
        {
            var db = OpenDb("UpgradeDevice");
            var dm = new DeviceManage(db);
            dm.SetGolbalLogs(new GlobalLogs());
            var batchEnd = new ManualResetEvent(false);
            dm.BatchEndEvent += () => batchEnd.Set();
            Assert.True(dm.DeviceManageInit());
            dm.MainWndInitFinish();
            var terminal = new TerminalDevice("T8", "00:1A:2B:3C:4D:08", "X3N", "127.0.0.8", "1.0", Path.Combine(Dir, "Terminal8"));
            terminal.Start();
            try
            {
                // Only the model's first upgrade file name is used, so CheckUpgredeFile sees a
                // name of the expected format.
                string file = Path.Combine(Dir, dm.terminalTypeManager.GetUpgradeFileName()[0]);
                // The file is 100000 bytes counting 0 to 255 over and over, followed by the check
                // data as its trailer. The bad file is 100000 zero bytes with no trailer.
                File.WriteAllBytes(file, Enumerable.Range(0, 100000).Select(i => (byte)i)
                    .Concat(Encoding.UTF8.GetBytes(dm.terminalTypeManager.GetUpgradeFileCheckData())).ToArray());
                string bad = Path.Combine(Dir, "bad-" + Path.GetFileName(file));
                File.WriteAllBytes(bad, new byte[100000]);
                Assert.True(dm.CheckUpgredeFile(file));
                Assert.False(dm.CheckUpgredeFile(bad));

                dm.SetUpgradeFilePath(file);
                dm.RemoteTerminalFunc(BatchOperationEnum.UpgradeTerminalProgram,
                    new List<DeviceData> { new DeviceData("T8", "X3N", "1.0", "127.0.0.8", "00:1A:2B:3C:4D:08") });
                // The upgrade batch ends with BatchEndEvent. The generous timeout covers the whole
                // transfer.
                Assert.True(batchEnd.WaitOne(40000));
                // The bytes the terminal received must match the file byte for byte.
                Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(terminal.UpgradedFile));
                // A package that cannot be read is not announced and sent as one byte.
                var single = new UpgradeManage.SingleDeviceManage();
                single.SetGolbalLogs(new GlobalLogs());
                // A path that does not exist must give false.
                Assert.False(single.ClientUpgrade("127.0.0.8", Path.Combine(Dir, "missing-" + Path.GetFileName(file))));
            }
            finally
            {
                terminal.Stop();
                dm.DeviceManageClose();
                db.DataBaseInterfaceClose();
            }
        }

        // The upgrade's command connection: a terminal that closes it raises no empty replies, and
        // one whose connection drops is connected to again.
        [Fact]
        public void UpgradeConnectionEndsOnCloseAndReconnectsAfterDrop()
        {
            // Port 0 lets the system pick a free port, which is read back on the next line.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            try
            {
                int replies = 0;
                var closed = new UpgradeManage.TcpClientModule();
                closed.UploadDataReceiveEvent += (bytes, size) => Interlocked.Increment(ref replies);
                Assert.True(closed.TcpClientModuleInit("127.0.0.1", port, true));
                // Accepting and closing at once closes the connection normally. The 300 ms gives
                // the client time to read that end.
                listener.AcceptTcpClient().Close();
                Thread.Sleep(300);
                Assert.Equal(0, replies);
                closed.TcpClientModuleClose();

                var dropped = new UpgradeManage.TcpClientModule();
                Assert.True(dropped.TcpClientModuleInit("127.0.0.1", port, true));
                var first = listener.AcceptTcpClient();
                // Linger on with timeout 0 makes Close reset the connection, so the client sees a
                // drop rather than a close.
                first.Client.LingerState = new System.Net.Sockets.LingerOption(true, 0);
                first.Client.Close();
                // A second connection within 3 s shows that the client connected again.
                Assert.True(listener.AcceptTcpClientAsync().Wait(3000));
                dropped.TcpClientModuleClose();
            }
            finally
            {
                listener.Stop();
            }
        }

        // A PNG logo goes across and is set; CheckLogoFiles names the files missing from a set.
        [Fact]
        public void LogoGoesAcrossAndMissingLogoFilesAreNamed()
        {
            var terminal = new TerminalDevice("T9", "00:1A:2B:3C:4D:09", "X3N", "127.0.0.9", "1.0", Path.Combine(Dir, "Terminal9"));
            terminal.Start();
            try
            {
                var png = new MemoryStream();
                using (var bitmap = new Bitmap(64, 48)) bitmap.Save(png, ImageFormat.Png);
                // Rewound because Save leaves the position at the end.
                png.Position = 0;
                var logoManager = new CustomLogoManager();
                logoManager.SetGolbalLogs(new GlobalLogs());
                Assert.True(logoManager.SetLogo("127.0.0.9", png));
                // ToArray returns the whole buffer whatever the position, so this compares the
                // full PNG.
                Assert.Equal(png.ToArray(), File.ReadAllBytes(terminal.LogoFile));
            }
            finally
            {
                terminal.Stop();
            }

            List<string> lack, valid;
            // The extension's case is ignored: ".PNG" counts as valid. "other.png" is neither
            // valid nor listed as lacking.
            Assert.False(CustomLogoManager.CheckLogoFiles(new[] { "/l/1024768.png", "/l/1280720.PNG", "/l/other.png" }, out lack, out valid));
            Assert.Equal(new[] { "/l/1024768.png", "/l/1280720.PNG" }, valid);
            // Lacking files are named without their folder.
            Assert.Equal(new[] { "1440900.png", "16801050.png", "12801024.png", "1366768.png", "1600900.png", "19201080.png" }, lack);
        }
    }
}
