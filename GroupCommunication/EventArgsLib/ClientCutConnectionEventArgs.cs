/*
 * Event data for a dropped client connection: the remote IPEndPoint, the time of the cut and a
 * free-text reason string. All three stay at their defaults of null, DateTime.MinValue and null
 * until someone assigns them.
 */
using System;
using System.Net;

namespace GroupCommunication.EventArgsLib
{
    public class ClientCutConnectionEventArgs : EventArgs
    {
        private IPEndPoint iep;
        private DateTime cutTime;
        private string reason;

        public IPEndPoint Iep
        {
            get { return iep; }
            set { iep = value; }
        }
        public DateTime CutTime
        {
            get { return cutTime; }
            set { cutTime = value; }
        }
        public string Reason
        {
            get { return reason; }
            set { reason = value; }
        }
    }
}
