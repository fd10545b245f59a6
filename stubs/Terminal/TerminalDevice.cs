// Stand-in for a thin-client terminal, the hardware device that 023 DeviceManage (DeviceProtocol),
// 020 SingleDeviceManage (UpgradeProtocol) and 023 CustomLogoManager (SetTerminalLogoProtocol)
// talk to. Used off Windows only, on this machine only: its own address is a 127.x address other
// than 127.0.0.1 (the server's), so several stand-ins can run side by side.
//
// It speaks the code's text packets "order*key*value" (fields inside the value joined by '|'):
//   UDP 2345, any address: hears the server's broadcasts C*SetServerSockaddr*<ip>|<flag> and
//     C*RequestDeviceLogin*<ip> and logs in with C*DeviceLogin*name|type|hw|ip|mac|serverIp to
//     <ip>:2346 (only when <ip> is on this machine, else to the sender); R*OK* marks it logged in.
//     Also C*SessionConnectionByMac*server|mac|user|pwd (answered R*ACK*SessionConnectionByMac|mac)
//     and C*DeviceStandby*0 (wake).
//   UDP 2345/2346, its own address: the server's commands; the answer goes to the sender's port 2346.
//     C*GetDeviceState*      -> D*DeviceState*name|type|hw|ip|mac|user|Connect or Disconnect
//     C*GetDeviceParameter*  -> D*DeviceParameter*mac|resolution|language|hz|depth|volume|bg|usb|rdp|exe
//     settings (ResolutionRatio, RefreshHz, ColourDepth, Volume, Background, UsbIsAvailable,
//     RdpVersion, ClientName, SetLanguage), DeviceRestart, DeviceShutdown, DeviceStandby,
//     SessionConnection, XdsControlByMac: carried out on its own state, answered R*OK*
//     (R*Error*<why> when the value does not fit). While off (standby/shutdown) it hears only
//     DeviceStandby 0/2; a restart or upgrade drops its login and session, and it logs in again.
//   TCP 2347 (commands) and 2348 (data), its own address: FileDownload name|size|date and
//     LogoFileDownload size announce a file (R*OK*); the bytes come on 2348; GetDownloadSize and
//     GetLogoDownloadSize answer D*DownloadSize*<bytes received so far>; FileDownloadEnd and
//     LogoFileDownloadEnd answer R*OK* once every announced byte is there and write the file to
//     its folder; Upgrade <name> answers R*OK* for the file just received (then it restarts);
//     SetLogo answers R*OK* when the logo received is a PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Terminal
{
    public class TerminalDevice
    {
        private static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        private readonly object _lock = new object();
        private readonly List<Socket> _udpSockets = new List<Socket>();
        private readonly List<TcpListener> _listeners = new List<TcpListener>();
        private Socket _commandSocket;
        private volatile bool _stopping;

        // The file being received on 2348, announced on 2347.
        private string _downloadName;
        private bool _downloadIsLogo;
        private long _downloadSize;
        private MemoryStream _downloadData;
        private string _finishedFile;

        public TerminalDevice(string name, string mac, string type, string ip, string hardwareVersion, string folder)
        {
            Name = name;
            Mac = mac;
            Type = type;
            Ip = ip;
            HardwareVersion = hardwareVersion;
            Folder = folder;
            Resolution = "VGA_1024x768";
            RefreshHz = 60;
            ColourDepth = 24;
            Volume = 50;
            Language = "0";
            RdpVersion = "mstsc";
            ExePath = "";
            LoginUserName = "";
        }

        public event Action<string> Log;

        public string Name { get; private set; }
        public string Mac { get; private set; }
        public string Type { get; private set; }
        public string Ip { get; private set; }
        public string HardwareVersion { get; private set; }
        public string Folder { get; private set; }
        public string ServerIp { get; private set; }
        public bool LoggedIn { get; private set; }
        public bool Off { get; private set; }
        public int Restarts { get; private set; }
        public string LoginUserName { get; private set; }
        public bool SessionConnected { get; private set; }
        public bool XdsRunning { get; private set; }
        public string Resolution { get; private set; }
        public int RefreshHz { get; private set; }
        public int ColourDepth { get; private set; }
        public int Volume { get; private set; }
        public int Background { get; private set; }
        public int Usb { get; private set; }
        public string Language { get; private set; }
        public string RdpVersion { get; private set; }
        public string ExePath { get; private set; }
        /// <summary>Path of the last upgrade file carried out ("Upgrade"), or null.</summary>
        public string UpgradedFile { get; private set; }
        /// <summary>Path of the logo set ("SetLogo"), or null.</summary>
        public string LogoFile { get; private set; }

        public void Start()
        {
            IPAddress own = IPAddress.Parse(Ip);
            Directory.CreateDirectory(Folder);
            // The broadcast listener binds the wildcard address, which 127.255.255.255 reaches in
            // every terminal.
            StartUdp(new IPEndPoint(IPAddress.Any, 2345));
            StartUdp(new IPEndPoint(own, 2345));
            _commandSocket = StartUdp(new IPEndPoint(own, 2346));
            StartTcp(new IPEndPoint(own, 2347), HandleCommandConnection);
            StartTcp(new IPEndPoint(own, 2348), HandleDataConnection);
            Write("started " + Name + " " + Mac + " " + Type + " at " + Ip);
        }

        public void Stop()
        {
            _stopping = true;
            foreach (Socket socket in _udpSockets)
            {
                socket.Close();
            }
            foreach (TcpListener listener in _listeners)
            {
                listener.Stop();
            }
        }

        #region UDP

        private Socket StartUdp(IPEndPoint endPoint)
        {
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            socket.Bind(endPoint);
            _udpSockets.Add(socket);
            new Thread(() => ReceiveUdp(socket)) { IsBackground = true }.Start();
            return socket;
        }

        private void ReceiveUdp(Socket socket)
        {
            byte[] buffer = new byte[65536];
            while (!_stopping)
            {
                try
                {
                    EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    int length = socket.ReceiveFrom(buffer, ref remote);
                    HandleUdp(Encoding.ASCII.GetString(buffer, 0, length), ((IPEndPoint)remote).Address);
                }
                catch (SocketException)
                {
                    if (_stopping) return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
            }
        }

        private void HandleUdp(string packet, IPAddress sender)
        {
            string[] items = packet.Split('*');
            if (items.Length != 3)
            {
                return;
            }
            string order = items[0], key = items[1], value = items[2];
            string[] fields = value.Split('|');
            lock (_lock)
            {
                if (Off)
                {
                    if (order == "C" && key == "DeviceStandby" && (value == "0" || value == "2"))
                    {
                        Off = false;
                        LoggedIn = false;
                        Write("woken");
                        Send(sender, "R*OK*");
                    }
                    return;
                }
                if (order == "R")
                {
                    if (key == "OK" && !LoggedIn && ServerIp != null)
                    {
                        LoggedIn = true;
                        Write("logged in at " + ServerIp);
                    }
                    return;
                }
                if (order != "C")
                {
                    return;
                }
                switch (key)
                {
                    case "SetServerSockaddr":
                        if (!LoggedIn)
                        {
                            Login(fields[0], sender);
                        }
                        break;
                    case "RequestDeviceLogin":
                        Login(fields[0], sender);
                        break;
                    case "GetDeviceState":
                        Send(sender, "D*DeviceState*" + Identity() + "|" + LoginUserName + "|" + (SessionConnected ? "Connect" : "Disconnect"));
                        break;
                    case "GetDeviceParameter":
                        Send(sender, "D*DeviceParameter*" + string.Join("|", Mac, Resolution, Language, RefreshHz, ColourDepth, Volume, Background, Usb, RdpVersion, ExePath));
                        break;
                    case "SessionConnectionByMac":
                        if (fields.Length == 4 && string.Equals(fields[1], Mac, StringComparison.OrdinalIgnoreCase))
                        {
                            Connect(fields[2]);
                            Send(sender, "R*ACK*SessionConnectionByMac|" + fields[1]);
                        }
                        break;
                    default:
                        Send(sender, Carry(key, value, fields));
                        break;
                }
            }
        }

        /// <summary>
        /// Carries out one command on the terminal's own state and gives the answer.
        /// </summary>
        private string Carry(string key, string value, string[] fields)
        {
            int number;
            bool isNumber = int.TryParse(value, out number);
            switch (key)
            {
                case "DeviceRestart":
                    Restart();
                    break;
                case "DeviceShutdown":
                    PowerOff("shut down");
                    break;
                case "DeviceStandby":
                    if (value == "1")
                    {
                        PowerOff("standby");
                    }
                    break;
                case "SessionConnection":
                    if (fields.Length != 2) return "R*Error*user|password expected";
                    Connect(fields[0]);
                    break;
                case "XdsControlByMac":
                    if (fields.Length != 2 || !string.Equals(fields[0], Mac, StringComparison.OrdinalIgnoreCase)) return "R*Error*not this terminal";
                    XdsRunning = fields[1] == "1";
                    break;
                case "ResolutionRatio":
                    if (value.Length == 0) return "R*Error*empty";
                    Resolution = value;
                    break;
                case "ClientName":
                    if (value.Length == 0) return "R*Error*empty";
                    Name = value;
                    break;
                case "RdpVersion":
                    RdpVersion = value;
                    break;
                case "RefreshHz":
                case "ColourDepth":
                case "Volume":
                case "Background":
                case "UsbIsAvailable":
                case "SetLanguage":
                    if (!isNumber) return "R*Error*number expected";
                    if (key == "RefreshHz") RefreshHz = number;
                    else if (key == "ColourDepth") ColourDepth = number;
                    else if (key == "Volume") Volume = number;
                    else if (key == "Background") Background = number;
                    else if (key == "UsbIsAvailable") Usb = number;
                    else Language = value;
                    break;
                default:
                    return "R*Error*unknown command " + key;
            }
            Write(key + " " + value);
            return "R*OK*";
        }

        private string Identity()
        {
            return string.Join("|", Name, Type, HardwareVersion, Ip, Mac);
        }

        private void Login(string announcedIp, IPAddress sender)
        {
            IPAddress server;
            if (!IPAddress.TryParse(announcedIp, out server) || !OnThisMachine(server))
            {
                server = sender;
            }
            ServerIp = server.ToString();
            Send(server, "C*DeviceLogin*" + Identity() + "|" + ServerIp);
        }

        private void Connect(string user)
        {
            LoginUserName = user;
            SessionConnected = true;
        }

        private void Restart()
        {
            Restarts++;
            LoggedIn = false;
            LoginUserName = "";
            SessionConnected = false;
            XdsRunning = false;
            Write("restarting (" + Restarts + ")");
        }

        private void PowerOff(string how)
        {
            Off = true;
            LoggedIn = false;
            LoginUserName = "";
            SessionConnected = false;
            XdsRunning = false;
            Write(how);
        }

        private void Send(IPAddress target, string packet)
        {
            if (!OnThisMachine(target))
            {
                Write("not sent, " + target + " is not on this machine: " + packet);
                return;
            }
            byte[] data = Encoding.ASCII.GetBytes(packet);
            try
            {
                _commandSocket.SendTo(data, new IPEndPoint(target, 2346));
            }
            catch (Exception e)
            {
                Write("send failed: " + e.Message);
            }
        }

        private static bool OnThisMachine(IPAddress address)
        {
            if (IPAddress.IsLoopback(address))
            {
                return true;
            }
            return NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Any(a => a.Address.Equals(address));
        }

        #endregion

        #region TCP

        private void StartTcp(IPEndPoint endPoint, Action<TcpClient> handler)
        {
            var listener = new TcpListener(endPoint);
            listener.Start();
            _listeners.Add(listener);
            new Thread(() =>
            {
                while (!_stopping)
                {
                    TcpClient client;
                    try
                    {
                        client = listener.AcceptTcpClient();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    new Thread(() =>
                    {
                        using (client)
                        {
                            try
                            {
                                handler(client);
                            }
                            catch (Exception e)
                            {
                                if (!_stopping) Write("connection ended: " + e.Message);
                            }
                        }
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        private void HandleCommandConnection(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            byte[] buffer = new byte[1024];
            int length;
            // The server sends one command and waits for its answer, so each read is one command.
            while ((length = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                string[] items = Encoding.ASCII.GetString(buffer, 0, length).Split('*');
                string answer = items.Length == 3 && items[0] == "C" ? CarryFileCommand(items[1], items[2]) : "R*Error*bad packet";
                byte[] data = Encoding.ASCII.GetBytes(answer);
                stream.Write(data, 0, data.Length);
            }
        }

        private string CarryFileCommand(string key, string value)
        {
            lock (_lock)
            {
                if (Off)
                {
                    return "R*Error*off";
                }
                switch (key)
                {
                    case "FileDownload":
                    case "LogoFileDownload":
                        string[] fields = value.Split('|');
                        bool isLogo = key == "LogoFileDownload";
                        long size;
                        if (!long.TryParse(isLogo ? value : (fields.Length == 3 ? fields[1] : ""), out size) || size <= 0)
                        {
                            return "R*Error*bad size";
                        }
                        _downloadIsLogo = isLogo;
                        _downloadName = isLogo ? "logo.png" : Path.GetFileName(fields[0]);
                        _downloadSize = size;
                        _downloadData = new MemoryStream();
                        _finishedFile = null;
                        Write("receiving " + _downloadName + ", " + size + " bytes");
                        return "R*OK*";
                    case "GetDownloadSize":
                    case "GetLogoDownloadSize":
                        return "D*DownloadSize*" + (_downloadData == null ? -1 : _downloadData.Length);
                    case "FileDownloadEnd":
                    case "LogoFileDownloadEnd":
                        if (_downloadData == null || _downloadData.Length != _downloadSize)
                        {
                            return "R*Error*incomplete";
                        }
                        _finishedFile = Path.Combine(Folder, _downloadName);
                        File.WriteAllBytes(_finishedFile, _downloadData.ToArray());
                        Write("received " + _finishedFile);
                        return "R*OK*";
                    case "Upgrade":
                        if (_finishedFile == null || _downloadIsLogo || Path.GetFileName(_finishedFile) != value)
                        {
                            return "R*Error*no such file";
                        }
                        UpgradedFile = _finishedFile;
                        Write("upgraded with " + value);
                        Restart();
                        return "R*OK*";
                    case "SetLogo":
                        if (_finishedFile == null || !_downloadIsLogo)
                        {
                            return "R*Error*no logo";
                        }
                        byte[] head = _downloadData.ToArray().Take(PngSignature.Length).ToArray();
                        if (!head.SequenceEqual(PngSignature))
                        {
                            return "R*Error*not a PNG";
                        }
                        LogoFile = _finishedFile;
                        Write("logo set");
                        return "R*OK*";
                    default:
                        return "R*Error*unknown command " + key;
                }
            }
        }

        private void HandleDataConnection(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            byte[] buffer = new byte[65536];
            int length;
            while ((length = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                lock (_lock)
                {
                    if (_downloadData == null)
                    {
                        return;
                    }
                    _downloadData.Write(buffer, 0, length);
                }
            }
        }

        #endregion

        private void Write(string text)
        {
            Log?.Invoke("[" + Name + " " + Ip + "] " + text);
        }
    }
}
