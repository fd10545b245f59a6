/*
 * Event data for a message received by the server: the sender's IPEndPoint, the raw bytes, a
 * message name, the parsed MsgField list and a Mac string. Unlike ClientReceiveMesageEventArgs, it
 * carries no receive time.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace GroupCommunication.EventArgsLib
{
    public class ServerReceiveMessageEventArgs : EventArgs
    {
        private IPEndPoint iep;
        private byte[] buffer;
        private string msgName;
        /// <summary>
        /// This may be null until it is set, and MsgFields also exposes a null list when it was
        /// built from a null or empty list.
        /// </summary>
        private List<MsgField> msgFieldList;
        private string mac;

        public string Mac
        {
            get { return mac; }
            set { mac = value; }
        }

        public string MsgName
        {
            get { return msgName; }
            set { msgName = value; }
        }
        public IPEndPoint Iep
        {
            get { return iep; }
            set { iep = value; }
        }
        public byte[] Buffer
        {
            get { return buffer; }
            set { buffer = value; }
        }
        public List<MsgField> MsgFieldList
        {
            get { return msgFieldList; }
            set { msgFieldList = value; }
        }
    }
}
