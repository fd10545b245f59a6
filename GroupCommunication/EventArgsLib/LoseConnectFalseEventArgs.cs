/*
 * Event data for a connection-failure notice: the remote IPEndPoint and the LoseTime. They default
 * to null and DateTime.MinValue until set.
 */
using System;
using System.Net;

namespace GroupCommunication.EventArgsLib
{
    public class LoseConnectFalseEventArgs : EventArgs
    {
        private IPEndPoint iep;
        private DateTime loseTime;
        public IPEndPoint Iep
        {
            get { return iep; }
            set { iep = value; }
        }
        public DateTime LoseTime
        {
            get { return loseTime; }
            set { loseTime = value; }
        }
    }
}
