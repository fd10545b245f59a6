using System;
using System.Net;

namespace GroupCommunication.EventArgsLib
{
    /// <summary>
    /// Data for a file received by the server; Check is a flag that nothing in the suite sets or reads.
    /// </summary>
    public class ServerReceiveFileEventArgs : EventArgs
    {
        private IPEndPoint iep;
        private string fileName;
        private byte[] buffer;
        private DateTime receiveTime;
        private bool bCheck;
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
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        /// <summary>
        /// The array is stored by reference, so later changes to it show through these event args.
        /// </summary>
        public byte[] Buffer
        {
            get { return buffer; }
            set { buffer = value; }
        }
        /// <summary>
        /// Nothing here sets it, so it stays default(DateTime) unless assigned.
        /// </summary>
        public DateTime ReceiveTime
        {
            get { return receiveTime; }
            set { receiveTime = value; }
        }

        public bool Check
        {
            get { return bCheck; }
            set { bCheck = value; }
        }
    }
}
