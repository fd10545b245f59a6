using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CommunicationModule;
using Xunit;

namespace Tests
{
    public class CommunicationTests
    {
        // Bytes sent to a CommunicationManager's port reach, whole, the handler registered
        // with Delegates (the handler list is global, so it keeps to this test's port).
        [Fact]
        public void BytesSentReachTheRegisteredHandler()
        {
            // Port 0 lets the system pick a free port, and stopping the listener frees it for the
            // manager to bind.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            byte[] received = null;
            var done = new ManualResetEvent(false);
            Delegates.AppendGlobalCompletelyReceiveDataHandler(state =>
            {
                // The handler list outlives this test, so it reacts only to data accepted on this
                // test's port.
                if (((IPEndPoint)state.client.Client.LocalEndPoint).Port == port) { received = state.data.ToArray(); done.Set(); }
            });
            Assert.True(new CommunicationManager(port).Init());

            // The message is longer than one 10-byte receive buffer, so the handler must get the
            // joined data, not the first chunk.
            byte[] sent = Encoding.UTF8.GetBytes("more than one 10-byte buffer of data");
            using (var client = new TcpClient("127.0.0.1", port))
            {
                client.GetStream().Write(sent, 0, sent.Length);
                // The 5000 ms limit makes lost data fail the test instead of hanging it.
                Assert.True(done.WaitOne(5000));
            }
            Assert.Equal(sent, received);
        }
    }
}
