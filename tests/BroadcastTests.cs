using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BroadcastModule;
using Xunit;

namespace Tests
{
    // PririVio and GroupService, run in-process. DesktopLive is the stand-in
    // stubs/DesktopLive (built beside the tests), TASKKILL the stand-in stubs/taskkill; datagrams to
    // 255.255.255.255 go to the loopback broadcast 127.255.255.255 (ASSISTANT_BROADCAST_ADDRESS).
    [Collection("FixedPorts")]
    public class BroadcastTests
    {
        /// <summary>
        /// Each call makes a fresh temp folder, so runs never read an old DesktopLive.log. The
        /// environment variables it sets are process-wide, so the tests in this class share them.
        /// </summary>
        static string Prepare(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "BroadcastTests_" + name + "_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries to the folder holding Suite.slnx. If none holds it,
            // GetDirectoryName gives null at the root and Path.Combine throws.
            while (!File.Exists(Path.Combine(repo, "Suite.slnx")))
            {
                repo = Path.GetDirectoryName(repo);
            }
            Environment.SetEnvironmentVariable("ASSISTANT_BROADCAST_ADDRESS", "127.255.255.255");
            // The stub taskkill folder goes first on PATH so it is found before any other
            // taskkill.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(repo, "stubs", "taskkill") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("DESKTOPLIVE_LOG", Path.Combine(dir, "DesktopLive.log"));
            return dir;
        }

        /// <summary>
        /// Polls 100 times, 100 ms apart, so it gives up after about 10 s. It returns false instead
        /// of throwing, and callers assert the result.
        /// </summary>
        static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100; i++)
            {
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(100);
            }
            return false;
        }

        static string DesktopLiveLog()
        {
            string log = Environment.GetEnvironmentVariable("DESKTOPLIVE_LOG");
            // Gives "" until DesktopLive has written the log, so Contains checks keep polling
            // instead of throwing.
            return File.Exists(log) ? File.ReadAllText(log) : "";
        }

        // Collects the datagrams broadcast to the port (on the wildcard address, as a terminal listens).
        internal class Datagrams : IDisposable
        {
            readonly UdpClient _udp = new UdpClient();
            readonly List<string> _seen = new List<string>();

            public Datagrams(int port)
            {
                // ReuseAddress has to be set before Bind, so that other sockets bound to the same
                // port can share it.
                _udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                _udp.Client.Bind(new IPEndPoint(IPAddress.Any, port));
                new Thread(() =>
                {
                    try
                    {
                        IPEndPoint from = null;
                        while (true)
                        {
                            // The loop ends only when Dispose closes the socket and Receive
                            // throws, which is swallowed. Text is read as UTF-8 because the group
                            // name in the second test is not ASCII.
                            string text = Encoding.UTF8.GetString(_udp.Receive(ref from));
                            lock (_seen) _seen.Add(text);
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            public bool Saw(string text)
            {
                // Locks _seen because the receive thread adds to it while this reads.
                return WaitFor(() => { lock (_seen) return _seen.Contains(text); });
            }

            public void Dispose()
            {
                _udp.Close();
            }
        }

        // A console request over 009's BroadcastClient starts a broadcast, a user agent's second
        // request is refused with the service's text, and the console's stop ends it.
        [Fact]
        public void ConsoleRequestStartsBroadcastUntilStopped()
        {
            Prepare("PririVio");
            var manager = new PririVio.BroadcastManager();
            var client = new BroadcastClient(new string[0]);
            try
            {
                Assert.True(manager.Init());
                // Opened before any request, so the broadcast notice sent on 2349 is not missed.
                using (var datagrams = new Datagrams(2349))
                {
                    var results = new BlockingCollection<string>();
                    var ready = new ManualResetEvent(false);
                    client.FinishInit += () => ready.Set();
                    client.BroadcastControlResult += r => results.Add(r.Type + " " + r.Success + " " + r.FailureInfo);
                    client.Init();
                    Assert.True(ready.WaitOne(5000));
                    string result;

                    client.DispatchBroadcastControlTask(new BroadcastControlData { SourceUserName = "admin", SourceSessionID = 7, Parameter = new BroadcastModule.BroadcastParameter(1280, 720, 20, 32752) });
                    Assert.True(results.TryTake(out result, 10000));
                    // The failure info is empty on success, which leaves the trailing space.
                    Assert.Equal("Broadcast True ", result);
                    Assert.True(results.TryTake(out result, 10000));
                    Assert.Equal("SetBroadcastParameter True ", result);
                    Assert.True(WaitFor(() => DesktopLiveLog().Contains("parameters width=1280 height=720 fps=20 package=32752")));
                    Assert.True(datagrams.Saw("C*Broadcast*1|admin"));

                    using (var agent = new NamedPipeClientStream("PririVioPipe"))
                    {
                        agent.Connect(2000);
                        var writer = new StreamWriter(agent) { AutoFlush = true };
                        writer.WriteLine("C*RequestBroadcast*user2|8");
                        Assert.Equal("R*ERROR*This user is broadcasting:admin", new StreamReader(agent).ReadLine());
                    }

                    // Dispatch returns false while an earlier task has not been taken yet, as the
                    // last test shows, so it is retried until accepted.
                    Assert.True(WaitFor(() => client.DispatchBroadcastControlTask(new StopBroadcastControlData { SourceSessionID = 7 })));
                    Assert.True(results.TryTake(out result, 10000));
                    Assert.Equal("StopBroadcast True ", result);
                    Assert.True(datagrams.Saw("C*StopBroadcast*1"));
                    Assert.True(WaitFor(() => DesktopLiveLog().Contains("DesktopLive stop")));
                }
            }
            finally
            {
                client.Close();
                manager.Close();
            }
        }

        // GroupService on a parameter file sends the file's header as C*SpecificBroadcast* and
        // starts DesktopLive with the header's ip and port; closing sends the stop notice.
        [Fact]
        public void GroupServiceBroadcastsParameterFile()
        {
            string dir = Prepare("GroupService");
            Directory.CreateDirectory(Path.Combine(dir, "Windows"));
            File.WriteAllText(Path.Combine(dir, "Windows", "BroadcastParameter.txt"), "G1|组一|127.0.0.1|5000|AA-BB-CC-DD-EE-FF/1280|720|20|32752");
            Environment.SetEnvironmentVariable("systemdrive", dir);
            var control = new GroupService.BroadcastControl();
            bool closed = false;
            try
            {
                // Created before Init, so the first SpecificBroadcast notice is caught.
                using (var datagrams = new Datagrams(2349))
                {
                    Assert.True(control.Init());
                    Assert.True(datagrams.Saw("C*SpecificBroadcast*G1|组一|127.0.0.1|5000|AA-BB-CC-DD-EE-FF"));
                    Assert.True(WaitFor(() => DesktopLiveLog().Contains("started ip=127.0.0.1 port=5000")));
                    Assert.True(WaitFor(() => DesktopLiveLog().Contains("parameters width=1280 height=720 fps=20 package=32752")));
                    // Records that Close ran, so the finally block does not close a second time.
                    closed = control.Close();
                    Assert.True(datagrams.Saw("C*SpecificBroadcast*G12"));
                    Assert.True(WaitFor(() => DesktopLiveLog().Contains("DesktopLive stop")));
                }
            }
            finally
            {
                if (!closed)
                {
                    control.Close();
                }
            }
        }

        // Two tasks dispatched before the worker takes one (here before Init starts it): the first
        // is accepted and runs, the second is refused.
        [Fact]
        public void SecondDispatchBeforeFirstRunsIsRefusedAndFirstRuns()
        {
            Prepare("Dispatch");
            var manager = new PririVio.BroadcastManager();
            var client = new BroadcastClient(new string[0]);
            try
            {
                Assert.True(manager.Init());
                var results = new BlockingCollection<string>();
                client.BroadcastControlResult += r => results.Add(r.Type + " " + r.Success);
                string result;

                Assert.True(client.DispatchBroadcastControlTask(new ControlBroadcastSoundControlData { SourceSessionID = 7, EnableSound = true }));
                Assert.False(client.DispatchBroadcastControlTask(new StopBroadcastControlData { SourceSessionID = 7 }));
                // Init runs only after both dispatches, so the worker has taken nothing when the
                // second one is refused.
                client.Init();
                Assert.True(results.TryTake(out result, 10000));
                Assert.Equal("ControlBroadcastSound False", result);
                // The refused stop never produces a result, and 500 ms without one is enough to
                // show it.
                Assert.False(results.TryTake(out result, 500));
            }
            finally
            {
                client.Close();
                manager.Close();
            }
        }
    }
}
