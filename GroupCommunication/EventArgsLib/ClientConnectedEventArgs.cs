/*
 * Event data for a client connection: the remote IPEndPoint and the connect time. They are null
 * and DateTime.MinValue until assigned.
 */
using System;
using System.Net;

namespace GroupCommunication.EventArgsLib
{
    public class ClientConnectedEventArgs : EventArgs
    {
        private IPEndPoint iep;
        private DateTime connectedTime;

        public IPEndPoint Iep
        {
            get { return iep; }
            set { iep = value; }
        }
        public DateTime ConnectedTime
        {
            get { return connectedTime; }
            set { connectedTime = value; }
        }
    }
}
