/*
 * Per-connection read state: the client, a 10-byte scratch buffer refilled by every read, and the
 * accumulated received bytes.
 */
using System.Collections.Generic;
using System.Net.Sockets;

namespace CommunicationModule
{
    public class StateObject
    {
        public const int BufferSize = 10;
        public TcpClient client;
        public byte[] buffer = new byte[BufferSize];
        public List<byte> data = new List<byte>();
    }
}
