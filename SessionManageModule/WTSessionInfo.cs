/*
 * Declares Win32 Terminal Services enums and sequential-layout structs for marshalling session
 * queries. It also defines two managed holders: WTSessionInfo, with public fields for one
 * session's details, and WTSessionData, an immutable record of id, state and station name.
 * WTSessionData exposes that record through getters and a single-line ToString.
 */
using System.Runtime.InteropServices;

namespace SessionManageModule
{
    /// <summary>
    /// Values are numbered implicitly from 0 in declaration order, so the order must match the
    /// native enumeration for marshalled states to decode correctly.
    /// </summary>
    public enum WTS_CONNECTSTATE_CLASS
    {
        WTSActive,
        WTSConnected,
        WTSConnectQuery,
        WTSShadow,
        WTSDisconnected,
        WTSIdle,
        WTSListen,
        WTSReset,
        WTSDown,
        WTSInit
    }
    /// <summary>
    /// Sequential layout keeps the int first and the 20-byte block after it, matching the native
    /// field order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WTS_CLIENT_ADDRESS
    {
        public int AddressFamily;

        /// <summary>
        /// ByValArray with SizeConst 20 marshals the array inline as exactly 20 bytes, so a managed
        /// array passed to native code must have 20 elements.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] Address;
    }

    /// <summary>
    /// Three consecutive ints in sequential layout, read directly from native memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WTS_CLIENT_DISPLAY
    {
        public int HorizontalResolution;
        public int VerticalResolution;

        public int ColorDepth;
    }

    /// <summary>
    /// One entry of the array WTSEnumerateSessions returns, in Win32's field order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct WTS_SESSION_INFO
    {
        public int SessionId;
        /// <summary>
        /// Natively a pointer to a string; with CharSet.Auto the marshaller reads it as a Unicode
        /// string on Windows.
        /// </summary>
        public string pWinStationName;
        public WTS_CONNECTSTATE_CLASS State;
    }

    /// <summary>
    /// Win32 numbering; the names drop the WTS prefix as the callers spell them.
    /// </summary>
    public enum WTS_INFO_CLASS
    {
        /// <summary>
        /// Each name's position gives its number, starting at 0, so inserting or reordering entries
        /// shifts every later value.
        /// </summary>
        InitialProgram,
        ApplicationName,
        WorkingDirectory,
        OEMId,
        SessionId,
        UserName,
        WinStationName,
        DomainName,
        ConnectState,
        ClientBuildNumber,
        ClientName,
        ClientDirectory,
        ClientProductId,
        ClientHardwareId,
        ClientAddress,
        ClientDisplay,
        ClientProtocolType,
        IdleTime,
        LogonTime
    }

    /// <summary>
    /// Implicitly numbered 0, 1 and 2 in declaration order.
    /// </summary>
    public enum WTS_TYPE_CLASS
    {
        WTSTypeProcessInfoLevel0,
        WTSTypeProcessInfoLevel1,
        WTSTypeSessionInfoLevel1
    }

    //虚机连接状态
    public class WTSessionInfo
    {
        //初始程序名
        public string InitialProgram;           
        //应用程序名
        public string ApplicationName;          
        //初始程序工作目录路径
        public string WorkingDirectory;         
        //提供厂商的Id
        public string OEMId;                    
        //会话Id
        public int SessionId;
        //虚机用户名
        public string UserName;                 
        //会话名称
        public string WinStationName;
        //虚机用户所在域
        public string DomainName;               
        //连接状态
        public WTS_CONNECTSTATE_CLASS ConnectState;
        //客户端系统的编号
        public int ClientBuildNumber;
        //客户端名称
        public string ClientName;
        //客户程序完全路径
        public string ClientDirectory;
        //客户端产品Id
        public int ClientProductId;
        //客户端物理设备硬件Id
        public int ClientHardwareId;
        //客户端地址
        public WTS_CLIENT_ADDRESS ClientAddress;
        //客户端显示器信息
        public WTS_CLIENT_DISPLAY ClientDisplay;
        //网络类型
        public int ClientProtocolType;
        //空闲时间
        public int IdleTime;
        //登录时间
        public int LogonTime;
    }

    //会话数据
    public class WTSessionData
    {
        //会话Id
        private int SessionId;
        //连接状态
        private WTS_CONNECTSTATE_CLASS ConnectionState;
        //会话名称
        private string StationName;


        /// <summary>
        /// When stationName is null the field keeps its default null, so GetStationName then
        /// returns null.
        /// </summary>
        public WTSessionData(int sessionId, WTS_CONNECTSTATE_CLASS connState, string stationName)
        {
            this.SessionId = sessionId;
            this.ConnectionState = connState;

            if (stationName != null)
            {
                this.StationName = stationName;
            }

        }
        public int GetSessionId()
        {
            return this.SessionId;
        }
        public WTS_CONNECTSTATE_CLASS GetConnectState()
        {
            return this.ConnectionState;
        }
        public string GetStationName()
        {
            return this.StationName;
        }

        //将会话数据转成字符串
        public override string ToString()
        {
            // Fields are space-separated and the state prints by enum name; session 2 in WTSActive
            // named "Console" gives "2 WTSActive Console", and a null station name leaves a
            // trailing space.
            return string.Format("{0} {1} {2}", this.SessionId, this.ConnectionState, this.StationName);
        }

    }
}
