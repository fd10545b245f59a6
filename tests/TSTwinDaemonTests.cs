using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TSTwinDaemon;
using Xunit;

namespace Tests
{
    // TSTwinDaemon's form runs as the program runs it (its Load starts the pipe's thread);
    // TSDaemon.exe is the stand-in stubs/TSDaemon, built beside the tests, which is the test host's
    // current folder, where Mono looks for the bare name.
    public class TSTwinDaemonTests
    {
        /// <summary>
        /// The pipe name carries the domain and user, so it must be built the same way TwinDaemon
        /// builds its own. Connect waits up to 5 s for the server thread that Load starts.
        /// </summary>
        static void Send(string line)
        {
            using (var client = new NamedPipeClientStream("TSTwinDaemon." + Environment.UserDomainName + "." + Environment.UserName))
            {
                client.Connect(5000);
                // AutoFlush sends the line during WriteLine. The writer is never flushed or
                // disposed, so a buffered line would be lost when the client closes.
                new StreamWriter(client) { AutoFlush = true }.WriteLine(line);
            }
        }

        static int Started(string log)
        {
            // Returns 0 until the first start creates the log, so the polling below never throws
            // on a missing file.
            return File.Exists(log) ? File.ReadAllLines(log).Count(l => l.StartsWith("TSDaemon started")) : 0;
        }

        [Fact]
        public void StartDaemonStartsTSDaemonAndOtherLinesStartNothing()
        {
            // A new log per run keeps the counts clear of lines from earlier runs.
            string log = Path.Combine(Path.GetTempPath(), "TSDaemon_" + Guid.NewGuid().ToString("N") + ".log");
            // This is set before the form starts, so TSDaemon.exe inherits it when it is launched.
            Environment.SetEnvironmentVariable("TSDAEMON_LOG", log);
            TwinDaemon form = null;
            // The form is created inside the thread, so it belongs to the STA thread that runs its
            // message loop. Being a background thread, it cannot keep the test host alive.
            var daemon = new Thread(() => Application.Run(form = new TwinDaemon())) { IsBackground = true };
            daemon.SetApartmentState(ApartmentState.STA);
            daemon.Start();
            try
            {
                Send("StartDaemon");
                Assert.True(SpinWait.SpinUntil(() => Started(log) == 1, 10000));
                // BaseDirectory ends with '/', but the logged folder does not.
                Assert.Contains("folder=" + AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'), File.ReadAllText(log));

                // The other line is read and starts nothing; the next "StartDaemon" is served after it.
                Send("Hello");
                Send("StartDaemon");
                Assert.True(SpinWait.SpinUntil(() => Started(log) == 2, 10000));
                // The extra second lets a late third start show up, for example one caused by
                // "Hello".
                Thread.Sleep(1000);
                Assert.Equal(2, Started(log));

                // The form answers its messages while the pipe is served: closing it ends its loop.
                form.BeginInvoke(new Action(form.Close));
                Assert.True(daemon.Join(5000));
            }
            finally
            {
                // This ends the thread when an assertion failed before the form was closed.
                daemon.Abort();
                daemon.Join(5000);
                // Cleared so later tests do not log to the deleted file.
                Environment.SetEnvironmentVariable("TSDAEMON_LOG", null);
                File.Delete(log);
            }
        }
    }
}
