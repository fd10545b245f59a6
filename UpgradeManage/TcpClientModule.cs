/*
 * Wraps one TcpClient connection for sending byte packets and, optionally, for receiving them on a
 * background thread. TcpClientModuleInit connects and may start ReadDataThreadFunction, which
 * reads chunks of up to 1024 bytes and raises UploadDataReceiveEvent with each one, reconnecting a
 * few times if the link drops. SendDataPack writes on the caller's thread, and
 * TcpClientModuleClose sets the exit flag before closing so the read thread ends quietly.
 * Diagnostics go to a text file through WriteLog.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Text;

namespace UpgradeManage
{
    public class TcpClientModule
    {
        TcpClient _tcpClient;
        private Thread _readDataThread;    // 接收消息线程
        /// <summary>
        /// One receive buffer is reused for every read and handed to handlers directly, so they
        /// must finish with its bytes before returning, since the next read overwrites them.
        /// </summary>
        private readonly byte[] _bReceiveDataPack;
        private int port;
        /// <summary>
        /// Set by TcpClientModuleClose so that the read error caused by closing the socket is not
        /// treated as a dropped link.
        /// </summary>
        private bool exit;

        public delegate void UploadDataReceive(byte[] bytes, int nSize);
        public event UploadDataReceive UploadDataReceiveEvent;
        private void OnUploadDataReceiveEvent(byte[] bytes, int nSize)
        {
            if (UploadDataReceiveEvent != null)
                UploadDataReceiveEvent(bytes, nSize);
        }
        public TcpClientModule()
        {  
            // The thread object is created here but started only by TcpClientModuleInit, and a
            // Thread can be started only once, so a read thread runs at most once per instance.
            _readDataThread = new Thread(ReadDataThreadFunction);            
            _bReceiveDataPack = new byte[1024];
        }

        public bool TcpClientModuleInit(string strSeverIp, int nProt,bool createReadThread)
        {
            // Calling Init again drops any earlier connection first.
            if (_tcpClient != null)
            {
                _tcpClient.Close();
                _tcpClient = null;
            }
            try
            {              
                _tcpClient = new TcpClient();
                _tcpClient.Connect(strSeverIp, nProt);
              
                // The non-short-circuit & evaluates both sides; the thread starts only for a
                // connected client and only when asked.
                if (_tcpClient.Connected==true & createReadThread)
                {
                    _readDataThread.IsBackground = true;
                    _readDataThread.Start();
                }

                // The remote address is kept for log lines and for reconnect attempts.
                ip = ((System.Net.IPEndPoint)_tcpClient.Client.RemoteEndPoint).Address.ToString();               
                port = nProt;

                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }

        public void TcpClientModuleClose()
        {
            exit = true;
            WriteLog(ip+",TcpClientModuleClose");
            if (_tcpClient != null)
            {
                WriteLog(ip + ",TcpClientModuleClose,tcp connected:"+_tcpClient.Connected.ToString());
                _tcpClient.Close();
                _tcpClient = null;
            }
            if (_readDataThread.ThreadState == ThreadState.Running)
            {
                _readDataThread.Abort();
                _readDataThread = null;
            }
        }
        string ip=string.Empty;
        private void ReadDataThreadFunction()
        {
            if (_tcpClient == null || !_tcpClient.Connected)
            {
                return;
            }
            int connTimes = 0;
            // The loop ends when Read returns 0, meaning the peer closed the stream, or when the
            // client is gone or disconnected.
            while (_tcpClient!=null && _tcpClient.Connected)
            {
                try
                {
                  

                    int nReceiveLen = _tcpClient.GetStream().Read(_bReceiveDataPack, 0, 1024);
                    if (nReceiveLen == 0)
                        break;
                    // The event is raised on this thread, so handlers run synchronously between
                    // reads.
                    OnUploadDataReceiveEvent(_bReceiveDataPack, nReceiveLen);
                  

                }
                catch (Exception e)
                {
                    if(exit)
                    { 
                        return;
                    }
                    WriteLog(ip+",Read发生异常,TCP是否连接："+_tcpClient.Connected.ToString()+","+e.ToString());
                    if(    ! _tcpClient.Connected)
                    {
                        // connTimes++ < 3 allows attempts numbered 1, 2 and 3, with a one-second
                        // pause after each failure; a successful connect resets the counter to 0,
                        // so a later drop gets three more tries.
                        while (connTimes++ < 3)
                        {
                            try
                            {
                                WriteLog(ip + string.Format(",第 {0} 次重新连接", connTimes));

                                _tcpClient.Close();
                                _tcpClient = new TcpClient();
                                _tcpClient.Connect(ip, port);
                                connTimes = 0;

                                break;
                            }
                            catch (Exception)
                            {
                                WriteLog(ip + string.Format(",第 {0} 次重新连接异常:", connTimes)+e.ToString());

                                Thread.Sleep(1000);
                            }
                        }
                        // After a reconnect, the loop resumes reading on the new client; otherwise
                        // the thread ends, including when a read error occurs while the client
                        // still reports connected.
                        if (_tcpClient.Connected)
                            continue;
                    }
                    return;
                }
            }
            if (_tcpClient != null)
            {
                WriteLog(ip+",TCP未连接！");
            }
            else
            {
                WriteLog("ReadDataThreadFunction _tcpClient为空!");
            }
        }
        
        /// <summary>
        /// 发送报文
        /// </summary>
        public bool SendDataPack(byte[] bDataPacks, int nSize)
        {
            // Sending returns false at once when there is no connected client, and any write
            // exception is also reported as false.
            if (_tcpClient == null || !_tcpClient.Connected)
            {
                return false;
            }
            try
            {
                _tcpClient.GetStream().Write(bDataPacks, 0, nSize);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public bool GetTcpConnected()
        {
            if (_tcpClient == null)
            {
                return false;
            }
            return _tcpClient.Connected;
        }
        private void WriteLog(string str)
        {
            try
            {
                // This class logs to its own file in the working directory, opened for each entry
                // with shared access and with errors ignored.
                using (var streamWriter = new FileStream("升级.txt", FileMode.Append, FileAccess.Write,
                    FileShare.ReadWrite))
                {
                    var buf = System.Text.Encoding.UTF8.GetBytes("\r\n"+System.DateTime .Now.ToString()  + ":\r\n" + str);
                    streamWriter.Write(buf, 0, buf.Length);
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
