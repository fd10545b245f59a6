/*
 * Holds one chat entry: its time and text as strings and whether HManager sent it, set through the
 * constructor or read-write properties.
 */
namespace BRIRENEXSessionUserFuncDlg
{
    public class ChatMsg
    {
        private string _strTime;
        public string Time
        {
            get { return _strTime; }
            set { _strTime = value; }
        }

        private string _strMsg;
        public string Msg
        {
            get { return _strMsg; }
            set { _strMsg = value; }
        }

        private bool _bHManagerSent; // true if HManager sent
        public bool HManagerSent
        {
            get { return _bHManagerSent; }
            set { _bHManagerSent = value; }
        }

        /// <summary>
        /// Stores the three values as given, with no checks on null or empty strings.
        /// </summary>
        public ChatMsg(string strTime, string strMsg, bool bHManagerSent)
        {
            _strTime = strTime;
            _strMsg = strMsg;
            _bHManagerSent = bHManagerSent;
        }
    }
}
