/*
 * Holds the three switches of a broadcast configuration as plain booleans;
 * Protocol.StringToBroadcastConfiguration fills one from a three-part value string, and the copy
 * constructor gives a separate instance, so changing the copy leaves the source as it was.
 */
namespace PririVio
{
    /// <summary>
    /// 广播配置
    /// </summary>
    internal class BroadcastConfiguration
    {
        private bool _AllowUserRefuse;
        private bool _AllowTerminalRefuse;
        private bool _AllowUserBroadcast;

        public BroadcastConfiguration()
        {
        }
        /// <summary>
        /// Copies the three flags through the properties; a null Configuration throws
        /// NullReferenceException.
        /// </summary>
        public BroadcastConfiguration(BroadcastConfiguration Configuration)
        {
            this.AllowUserRefuse = Configuration.AllowUserRefuse;
            this.AllowTerminalRefuse = Configuration.AllowTerminalRefuse;
            this.AllowUserBroadcast = Configuration.AllowUserBroadcast;
        }

        /// <summary>
        /// 允许用户拒收
        /// </summary>
        public bool AllowUserRefuse
        {
            set { _AllowUserRefuse = value; }
            get { return _AllowUserRefuse; }
        }

        /// <summary>
        /// 允许终端拒收
        /// </summary>
        public bool AllowTerminalRefuse
        {
            set { _AllowTerminalRefuse = value; }
            get { return _AllowTerminalRefuse; }
        }

        /// <summary>
        /// 允许用户广播
        /// </summary>
        public bool AllowUserBroadcast
        {
            set { _AllowUserBroadcast = value; }
            get { return _AllowUserBroadcast; }
        }
    }
}
