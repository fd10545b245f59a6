/*
 * Holds the state of one TcpClient connection. That state is its network stream, remote endpoint
 * and a generated Guid identifier, plus connect and last-check timestamps, message and byte
 * counters for each direction, and a MemoryStream. The constructor takes all of these from the
 * client when it is built, so the client must already be connected, because TcpClient.GetStream
 * throws on an unconnected client. Every member is a plain read-write property with no locking, so
 * code sharing one instance across threads must coordinate access itself.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Net;

namespace GroupCommunication
{
    public class ClientInfo
    {
        private DateTime connectedTime;
        private int receivedMsgCount;
        private int receivedByteCount;
        private int sendedMsgCount;
        private int sendedByteCount;
        private Guid clientId;
        private TcpClient client;
        private MemoryStream memory;
        private DateTime lastCheckTime;
        private NetworkStream netWorkStream;
        private EndPoint remoteEndPoint;

        #region public fields
        public DateTime ConnectedTime
        {
            get { return connectedTime; }
            set { connectedTime = value; }
        }
        public int ReceivedMsgCount
        {
            get { return receivedMsgCount; }
            set { receivedMsgCount = value; }
        }
        public int ReceivedByteCount
        {
            get { return receivedByteCount; }
            set { receivedByteCount = value; }
        }
        public int SendedMsgCount
        {
            get { return sendedMsgCount; }
            set { sendedMsgCount = value; }
        }
        public int SendedByteCount
        {
            get { return sendedByteCount; }
            set { sendedByteCount = value; }
        }
        public Guid ClientId
        {
            get { return clientId; }
            set { clientId = value; }
        }
        public NetworkStream ClientStream
        {
            get { return netWorkStream; }
            set { netWorkStream = value; }
        }
        public MemoryStream Memory
        {
            get { return memory; }
            set { memory = value; }
        }
        public EndPoint RemoteEndPoint
        {
            get { return remoteEndPoint; }
            set { remoteEndPoint = value; }
        }
        public TcpClient Client
        {
            get { return client; }
            set { client = value; }
        }
        public DateTime LastCheckTime
        {
            get { return lastCheckTime; }
            set { lastCheckTime = value; }
        }
        #endregion

        /// <summary>
        /// The counters start at zero, and both timestamps take the moment of creation. ClientId is
        /// a fresh random Guid per instance, so two ClientInfo objects built on the same TcpClient
        /// still get different ids.
        /// </summary>
        public ClientInfo(TcpClient client)
        {
            this.client = client;
            this.lastCheckTime = DateTime.Now;//初始化为可赋值的时间
            this.connectedTime = DateTime.Now;
            this.receivedMsgCount = 0;
            this.receivedByteCount = 0;
            this.sendedMsgCount = 0;
            this.sendedByteCount = 0;
            this.clientId = Guid.NewGuid();
            // The stream is fetched once and kept, so all later use of ClientStream goes through
            // the same NetworkStream that belongs to this TcpClient.
            this.netWorkStream = client.GetStream();
            // This is stored as the base EndPoint type, and ThreadPack casts it to IPEndPoint when
            // a pack is built.
            this.remoteEndPoint = client.Client.RemoteEndPoint;
            // Each instance gets its own empty MemoryStream, separate from the network stream.
            this.memory = new MemoryStream();
        }
    }
}
