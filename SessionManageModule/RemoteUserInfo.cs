/*
 * Holds the state kept for one remote user: name, server MAC, screen size and two picture flags,
 * each exposed through a plain get/set property with no checks.
 */
namespace SessionManageModule
{
    public class RemoteUserInfo
    {
        private string _strUserName;
        private bool _bAllowSendPic;
        private int _screenWidth;
        private int _screenHeight;
        private string _strServerMac;

        private bool _bHasGetPic;
        public RemoteUserInfo(string strName, string strMac, string strC, string strM, int w, int h, bool bAllow)
        {
            _strUserName = strName;
            _strServerMac = strMac;
            _screenWidth = w;
            _screenHeight = h;
            _bAllowSendPic = bAllow;
            // Starts false whatever the constructor is given; only the HasGetPic setter changes it
            // later.
            _bHasGetPic = false;
        }

        public string UserName
        {
            get { return _strUserName; }
            set { _strUserName = value; }

        }
        /// <summary>
        /// Reads and writes the field the constructor fills from strMac, so Subjection is the
        /// server MAC.
        /// </summary>
        public string Subjection
        {
            get { return _strServerMac; }
            set { _strServerMac = value; }
        }
        /// <summary>
        /// 是否允许接收对方屏幕画面
        /// </summary>
        public bool AllowSendPic
        {
            get { return _bAllowSendPic; }
            set { _bAllowSendPic = value; }
        }
        /// <summary>
        /// Width and height are stored as passed; zero or negative values are not rejected.
        /// </summary>
        public int ScreenWidth
        {
            get { return _screenWidth; }
            set { _screenWidth = value; }
        }
        public int ScreenHeight
        {
            get { return _screenHeight; }
            set { _screenHeight = value; }
        }
        public bool HasGetPic
        {

            get { return _bHasGetPic; }
            set { _bHasGetPic = value; }
        }
    }
}
