/*
 * Bundles a received byte buffer with the ClientInfo it belongs to and that client's remote
 * IPEndPoint, so they can be passed on as one object.
 */
using System;
using System.Net;

namespace GroupCommunication
{
    public class ThreadPack
    {
        private byte[] buffer;
        private ClientInfo clientInfo;
        private IPEndPoint iep;

        public byte[] Buffer
        {
            get { return buffer; }
            set { buffer = value; }
        }
        public ClientInfo ClientInfo
        {
            get { return clientInfo; }
            set { clientInfo = value; }
        }
        public IPEndPoint Iep
        {
            get { return iep; }
            set { iep = value; }
        }

        public ThreadPack(byte[] buffer, ClientInfo clientInfo)
        {
            this.buffer = buffer;
            this.clientInfo = clientInfo;
            // The endpoint is cast and stored when the pack is built, so Iep does not follow later
            // changes to ClientInfo.RemoteEndPoint. A remote endpoint that is not an IPEndPoint
            // throws InvalidCastException, and a null clientInfo throws NullReferenceException.
            this.iep = (IPEndPoint)clientInfo.RemoteEndPoint;
        }
    }
}
