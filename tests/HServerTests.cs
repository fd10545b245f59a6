using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataBaseManage;
using GetHostInfo;
using HServer;
using HServerService;
using RPCModule;
using Xunit;

namespace Tests
{
    [Collection("FixedPorts")]
    public class HServerServiceTests
    {
        /// <summary>
        /// Exposes the protected OnStart and OnStop so the service runs inside the test process.
        /// </summary>
        class StartedService : Service1
        {
            public void Start() { OnStart(new string[0]); }
            public void Halt() { OnStop(); }
        }

        [Fact]
        public void RemotingClientGetsHostInfoAndRestoresBackedUpPersonalFolders()
        {
            // A random name keeps this run's row from clashing with one left by an earlier run;
            // finally removes it.
            string user = "stu" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string drive = Path.Combine(Path.GetTempPath(), "HServer_" + user);
            string zip = drive + ".zip";
            // A domain user's session, from the wtsapi32 stand-in's sessions list.
            string stubs = drive + "_stubs", oldStubs = Environment.GetEnvironmentVariable("WINSTUBS_DIR");
            Directory.CreateDirectory(stubs);
            // The domain user is the name plus "d" in domain SCHOOL; the local user is the plain
            // name from SessionData.
            File.WriteAllText(Path.Combine(stubs, "sessions"), "1:" + user + "d:SCHOOL:Active:RDP-Tcp#0:127.0.0.1:1700000000\n");
            Environment.SetEnvironmentVariable("WINSTUBS_DIR", stubs);
            var db = new DataBaseInterface("HServer");
            var row = new Dictionary<string, string>();
            // Every SessionData column is given, as an empty literal, before the two name columns
            // are set.
            foreach (var column in new[] { "ServerUser", "UserName", "Password", "Description", "Subjection", "LastName", "FirstName", "TerminalMac", "IsAdmin" })
            {
                row.Add(column, "''");
            }
            row["ServerUser"] = row["UserName"] = "'" + user + "'";
            Assert.True(db.AddData("SessionData", row));
            var service = new StartedService();
            // The remoting URLs below use fixed port 8080; the FixedPorts collection keeps tests
            // that use it from running side by side.
            service.Start();
            try
            {
                var hostInfo = (RemoteHostInfo)Activator.GetObject(typeof(RemoteHostInfo), "tcp://127.0.0.1:8080/RemoteHostInfo");
                // An uptime above zero shows a live value came back over remoting.
                Assert.True(hostInfo.GetSystemUptime() > 0);
                // The MACs must match in order, not just as a set.
                Assert.Equal(NetworkInfo.GetAllIEthernetNetworkInfo().Select(n => n.Mac), hostInfo.GetNetworkInfo().Select(n => n.Mac));

                // The users' personal folders on the "drive": <drive>\HClient personal\<user> for the
                // local user, <user>.<domain> for the domain user.
                string[] folders = { drive + @"\HClient personal\" + user, drive + @"\HClient personal\" + user + "d.SCHOOL" };
                foreach (string folder in folders)
                {
                    Directory.CreateDirectory(folder + @"\docs");
                    File.WriteAllText(folder + @"\docs\notes.txt", "kept");
                }
                var backup = (RemoteBackupMigration)Activator.GetObject(typeof(RemoteBackupMigration), "tcp://127.0.0.1:8080/RemoteBackupMigration");
                Assert.True(backup.StartBackup(drive, zip));
                // The folders are deleted, so only the restore can bring the files back.
                Directory.Delete(drive, true);
                Assert.True(backup.StartRestore(drive, zip));
                Assert.All(folders, folder => Assert.Equal("kept", File.ReadAllText(folder + @"\docs\notes.txt")));
            }
            finally
            {
                // Halt and the cleanup run even when an assert fails, leaving port 8080 and
                // HServer.db as they were.
                service.Halt();
                Environment.SetEnvironmentVariable("WINSTUBS_DIR", oldStubs);
                Directory.Delete(stubs, true);
                // This row was added to HServer.db itself, not a copy, so it must be removed.
                db.RemoveData("SessionData", "ServerUser = '" + user + "'");
                db.DataBaseInterfaceClose();
                if (Directory.Exists(drive)) Directory.Delete(drive, true);
                File.Delete(zip);
            }
        }
    }

    public class SoftDataBaseTests
    {
        [Fact]
        public void PasswordAndMaintenanceModeReadBack()
        {
            var db = TestDb.CopyOfHServerDb("SoftData");
            var soft = new SoftDataBase(db);
            try
            {
                // The apostrophe must survive the round trip through the database.
                Assert.True(soft.SetPassword("it's"));
                Assert.Equal("it's", soft.GetPassword());
                // A fresh copy starts with maintenance mode off.
                Assert.False(soft.GetMaintenanceModeStatus());
                Assert.True(soft.SetMaintenanceModeStatus(true));
                Assert.True(soft.GetMaintenanceModeStatus());
            }
            finally
            {
                db.DataBaseInterfaceClose();
            }
        }
    }
}
