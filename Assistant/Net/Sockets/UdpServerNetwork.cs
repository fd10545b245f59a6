// UDP socket on one port, used by GroupService (2349), PririVio (2349 send, 2350 receive) and
// DeviceManageModule (2345 send, 2346 send/receive). Datagrams go to the same port on the peer.
//
// Setting ASSISTANT_BROADCAST_ADDRESS (environment variable): when set, every send to
// 255.255.255.255 goes to the address it names instead. Off Windows, unset, it is 127.255.255.255
// (the loopback broadcast), so nothing leaves this machine; on Windows, unset, the callers' address
// stays.
//
// The socket allows address reuse, so several processes/sockets on this machine can bind the
// same port side by side. A datagram sent to 127.0.0.1 reaches only one of the sockets sharing
// its port (Linux picks it by hash); 127.255.255.255 reaches every one bound to the wildcard
// address.
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace Assistant.Net.Sockets
{
    public class UdpServerNetwork
    {
        public const string BroadcastAddressSetting = "ASSISTANT_BROADCAST_ADDRESS";

        public delegate void UploadDataReceive(string ip, byte[] bytes);
        public event UploadDataReceive UploadDataReceiveEvent;

        public delegate void NetworkOff();
        public event NetworkOff NetworkOffEvent;

        private readonly int _port;
        private Socket _socket;
        private Thread _receiveThread;
        private volatile bool _closing;

        public UdpServerNetwork(int port)
        {
            _port = port;
        }

        /// <summary>
        /// Binds the port. bReceive: also receive datagrams on a thread (raising
        /// UploadDataReceiveEvent); bBackground: that thread is a background thread.
        /// </summary>
        public bool UdpServeNetworkInit(bool bReceive, bool bBackground)
        {
            try
            {
                _closing = false;
                _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // Reuse has to be set before Bind, or a second socket on the same port fails to
                // bind.
                _socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                // Without this option, sending to a broadcast address fails.
                _socket.EnableBroadcast = true;
                _socket.Bind(new IPEndPoint(IPAddress.Any, _port));
                // This is reached only after Bind succeeds, so a failed init returns false without
                // subscribing.
                NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
                if (bReceive)
                {
                    _receiveThread = new Thread(ReceiveThreadFunction);
                    _receiveThread.IsBackground = bBackground;
                    _receiveThread.Start();
                }
                return true;
            }
            catch (Exception)
            {
                // Any failure gives false, and the caller can't tell which step failed.
                return false;
            }
        }

        public void UdpServeNetworkColse()
        {
            // This is set before the socket closes so the receive thread, woken by the close,
            // exits without raising NetworkOffEvent.
            _closing = true;
            try
            {
                NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
            }
            catch (Exception)
            {
            }
            if (_socket != null)
            {
                _socket.Close();
                _socket = null;
            }
            // A receive thread that closes the socket itself can't join itself, so it skips the
            // wait. Any other caller waits at most one second.
            if (_receiveThread != null && _receiveThread != Thread.CurrentThread)
            {
                _receiveThread.Join(1000);
            }
            _receiveThread = null;
        }

        public bool SendDataPack(string ip, byte[] data, int length)
        {
            try
            {
                string target = ip;
                // The variable is read on every send, so changing it takes effect without
                // reopening the socket.
                string setting = Environment.GetEnvironmentVariable(BroadcastAddressSetting);
                if (string.IsNullOrEmpty(setting) && Environment.OSVersion.Platform != PlatformID.Win32NT)
                {
                    setting = "127.255.255.255";
                }
                if (ip == "255.255.255.255" && !string.IsNullOrEmpty(setting))
                {
                    target = setting;
                }
                // The socket is copied to a local so a concurrent close can't null it between the
                // check and SendTo. A send on a closed socket throws and returns false.
                Socket socket = _socket;
                if (socket == null)
                {
                    return false;
                }
                // IPAddress.Parse takes only literal addresses, so a host name or a malformed
                // setting gives false. True means every byte was sent.
                return socket.SendTo(data, 0, length, SocketFlags.None, new IPEndPoint(IPAddress.Parse(target), _port)) == length;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void ReceiveThreadFunction()
        {
            // The socket is captured once, so the thread keeps reading the socket it was started
            // with.
            Socket socket = _socket;
            // 65536 bytes holds any UDP datagram, so nothing is cut short.
            byte[] buffer = new byte[65536];
            while (!_closing)
            {
                try
                {
                    EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    int length = socket.ReceiveFrom(buffer, ref remote);
                    // Each handler gets its own array, because the buffer is reused by the next
                    // receive.
                    byte[] bytes = new byte[length];
                    Array.Copy(buffer, bytes, length);
                    UploadDataReceiveEvent?.Invoke(((IPEndPoint)remote).Address.ToString(), bytes);
                }
                catch (SocketException e)
                {
                    // Windows reports an ICMP "port unreachable" for an earlier send this way.
                    if (e.SocketErrorCode == SocketError.ConnectionReset)
                    {
                        continue;
                    }
                    // An error caused by closing is expected and isn't reported as the network
                    // going off.
                    if (!_closing)
                    {
                        NetworkOffEvent?.Invoke();
                    }
                    return;
                }
                catch (ObjectDisposedException)
                {
                    // Receiving on a socket that is already closed ends the thread quietly.
                    return;
                }
            }
        }

        private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            // Only a loss is reported. Coming back on raises nothing.
            if (!e.IsAvailable && !_closing)
            {
                NetworkOffEvent?.Invoke();
            }
        }
    }
}
