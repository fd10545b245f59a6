/*
 * Event data for a message received on the client side: the sender's IPEndPoint, the receive time,
 * a message name, the raw bytes, the parsed field list and a Mac string. Every member is a
 * settable property that stays at its default until assigned.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace GroupCommunication.EventArgsLib
{
    public class ClientReceiveMesageEventArgs : EventArgs
    {
        private IPEndPoint iep;
        private DateTime receiveTime;
        private String msgName;
        private byte[] buffer;
        /// <summary>
        /// These are name/content pairs of the MsgField type that MsgFields produces when it parses
        /// a marker-delimited buffer. The list may be null until set.
        /// </summary>
        private List<MsgField> msgFieldList;
        private string mac;

        public string Mac
        {
            get { return mac; }
            set { mac = value; }
        }

        public IPEndPoint Iep
        {
            get { return iep; }
            set { iep = value; }
        }
        public String MsgName
        {
            get { return msgName; }
            set { msgName = value; }
        }
        public DateTime ReceiveTime
        {
            get { return receiveTime; }
            set { receiveTime = value; }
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
