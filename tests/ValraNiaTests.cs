// 028 carries its own copy of 027's session types, so it is referenced under an alias.
extern alias ValraNiaExe;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ValraNiaExe::ValraNia;
using Xunit;

namespace Tests
{
    // ValraNia's FileMappingClient against PririVio's BroadcastManager, run in-process as the
    // service's OnStart runs it. DesktopLive and TASKKILL are the stand-ins of stubs/.
    [Collection("FixedPorts")]
    public class ValraNiaTests
    {
        // The refusal policy "AllowUserRefuse|AllowTerminalRefuse|AllowUserBroadcast", sent as the
        // console sends it.
        static void Configure(string policy)
        {
            using (var console = new NamedPipeClientStream("BroadcastServiceCommunicateWithLansavelPipe"))
            {
                console.Connect(2000);
                new StreamWriter(console) { AutoFlush = true }.WriteLine("C*ConfigurateBroadcast*" + policy);
                // The service answers every command line with "R*OK*".
                Assert.Equal("R*OK*", new StreamReader(console).ReadLine());
            }
        }

        /// <summary>
        /// Results arrive through the agent's event. Checking the type ties the taken result to
        /// this request.
        /// </summary>
        static BroadcastControlResult Request(FileMappingClient agent, BlockingCollection<BroadcastControlResult> results, BroadcastControlType type)
        {
            BroadcastControlResult result;
            Assert.True(agent.DispatchBroadcastControlTask(new BroadcastControlData { Type = type }));
            Assert.True(results.TryTake(out result, 10000));
            Assert.Equal(type, result.Type);
            return result;
        }

        [Fact]
        public void UserBroadcastRequestIsAnsweredAndStopReachesTheAgent()
        {
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the build folder to the folder that holds Suite.slnx.
            while (!File.Exists(Path.Combine(repo, "Suite.slnx")))
            {
                repo = Path.GetDirectoryName(repo);
            }
            Environment.SetEnvironmentVariable("ASSISTANT_BROADCAST_ADDRESS", "127.255.255.255");
            // The taskkill stub goes first in PATH, so the bare name resolves to it.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(repo, "stubs", "taskkill") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            var manager = new PririVio.BroadcastManager();
            var agent = new FileMappingClient();
            var results = new BlockingCollection<BroadcastControlResult>();
            var stopped = new ManualResetEvent(false);
            agent.BroadcastControlResult += results.Add;
            agent.StopBroadcast += () => stopped.Set();
            try
            {
                Assert.True(manager.Init());

                // Another user broadcasts to this user and one more: the service asks each chosen
                // user with one message, back to back, every second; both must reach the agent
                // (it starts reading once both are chosen, so this user's is never the last one).
                // A user's receipt on UDP 2350 puts that user in the datagrams to the terminals.
                Configure("1|0|1");
                var offered = new ManualResetEvent(false);
                string offer = null;
                // Subscribed before Init, so an offer read at start is not missed.
                agent.WhetherAcceptBroadcast += text => { offer = text; offered.Set(); };
                using (var other = new NamedPipeClientStream("PririVioPipe"))
                {
                    other.Connect(2000);
                    var writer = new StreamWriter(other) { AutoFlush = true };
                    var reader = new StreamReader(other);
                    foreach (string target in new[] { Environment.UserName, "nobody" })
                    {
                        // Sent from this process's own session, first to this user and then to
                        // "nobody".
                        writer.WriteLine(Protocol.CreateControl_RequestUserSpecifyUserBroadcast_DataPackString("张三", (uint)System.Diagnostics.Process.GetCurrentProcess().SessionId, target));
                        Assert.Equal("R*OK*", reader.ReadLine());
                    }
                    agent.Init();
                    Assert.True(offered.WaitOne(5000));
                    Assert.Contains("张三", offer);
                    using (var terminals = new BroadcastTests.Datagrams(2349))
                    using (var sender = new UdpClient())
                    {
                        byte[] receipt = Protocol.CreateControl_UserReceiveBroadcast_DataPack(1, "李四");
                        sender.Send(receipt, receipt.Length, new IPEndPoint(IPAddress.Loopback, 2350));
                        Assert.True(terminals.Saw("C*UserSpecifyUserBroadcast*1|李四"));
                    }
                }
                Assert.True(stopped.WaitOne(5000));
                // Reset so the wait after StopBroadcast below sees only the new stop.
                stopped.Reset();

                Configure("0|0|0");
                var refused = Request(agent, results, BroadcastControlType.UserBroadcast);
                Assert.False(refused.Success);
                // Either language is accepted, whichever language the service loaded.
                Assert.Contains(refused.FailureInfo, new[] { "Prohibit users from broadcasting.", "禁止用户广播。" });

                Configure("0|0|1");
                Assert.True(Request(agent, results, BroadcastControlType.UserBroadcast).Success);

                Assert.True(Request(agent, results, BroadcastControlType.StopBroadcast).Success);
                Assert.True(stopped.WaitOne(5000));
                // Left with the all-zero policy so later tests start from refusal.
                Configure("0|0|0");
            }
            finally
            {
                manager.Close();
            }
        }

        // SessionControl.SendMessage shows message[1] as the box's caption and message[0] as its
        // text (the wtsapi32 stand-in logs "session, title, text").
        [Fact]
        public void SessionMessageHasTitleAsCaption()
        {
            string stubs = Path.Combine(Path.GetTempPath(), "ValraNiaStubs_" + Guid.NewGuid().ToString("N"));
            string oldStubs = Environment.GetEnvironmentVariable("WINSTUBS_DIR");
            Directory.CreateDirectory(stubs);
            // The stub reads its sessions from this file, and session 1 is the one messaged below.
            File.WriteAllText(Path.Combine(stubs, "sessions"), "1:stu01:HOST:Active:RDP-Tcp#0:127.0.0.2:1700000000\n");
            Environment.SetEnvironmentVariable("WINSTUBS_DIR", stubs);
            try
            {
                // Created by reflection with non-public constructors allowed, through the type's
                // name in the ValraNia assembly.
                object control = Activator.CreateInstance(typeof(FileMappingClient).Assembly.GetType("SessionManageModule.SessionControl"), true);
                // The list is { text, title }.
                Assert.True((bool)control.GetType().GetMethod("SendMessage").Invoke(control, new object[] { 1, new List<string> { "Class ends at 10:00", "Notice" } }));
                // The stub logs one tab-separated line: session, title, text.
                Assert.Equal("1\tNotice\tClass ends at 10:00\n", File.ReadAllText(Path.Combine(stubs, "messages.log")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("WINSTUBS_DIR", oldStubs);
                Directory.Delete(stubs, true);
            }
        }
    }
}
