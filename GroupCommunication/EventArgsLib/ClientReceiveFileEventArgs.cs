/*
 * Event data for a file received on the client side: the sender's IPEndPoint, the receive time,
 * the file name, the raw file bytes and a Mac string. Each is a settable property that defaults
 * until assigned.
 */
using System;
using System.Net;

namespace GroupCommunication.EventArgsLib
{
    public class ClientReceiveFileEventArgs : EventArgs
    {
        private IPEndPoint iep;
        private DateTime receiveTime;
        private string fileName;
        /// <summary>
        /// The setter stores the array reference itself, so later changes to the array by the
        /// raiser or a handler are seen by both.
        /// </summary>
        private byte[] buffer;
        /// <summary>
        /// Mac is kept as an opaque string, and nothing in this class checks its format.
        /// </summary>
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
        public DateTime ReceiveTime
        {
            get { return receiveTime; }
            set { receiveTime = value; }
        }
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        public byte[] Buffer
        {
            get { return buffer; }
            set { buffer = value; }
        }
    }
}
