using System.Runtime.InteropServices;

namespace SessionManageModule
{
    /// <summary>
    /// Member order sets the values, starting at 0, so it must match the native WTS connect-state
    /// numbering.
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
    /// The layout must stay sequential with exactly 20 address bytes to marshal the native
    /// client-address structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WTS_CLIENT_ADDRESS
    {
        public int AddressFamily;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] Address;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WTS_CLIENT_DISPLAY
    {
        public int HorizontalResolution;
        public int VerticalResolution;

        public int ColorDepth;
    }
    public class WTSessionInfo
    {
        public string? InitialProgram;
        public string? ApplicationName;
        public string? WorkingDirectory;
        public string? OEMId;

        public int SessionId;
        public string UserName;

        public string? WinStationName;
        public string? DomainName;
        public WTS_CONNECTSTATE_CLASS ConnectState;

        public int ClientBuildNumber;
        public string? ClientName;
        public string? ClientDirectory;
        public int ClientProductId;
        public int ClientHardwareId;
        public WTS_CLIENT_ADDRESS ClientAddress;
        public WTS_CLIENT_DISPLAY ClientDisplay;
        public int ClientProtocolType;

        public int IdleTime;
        public int LogonTime;
    }

    /// <summary>
    /// Read-only snapshot of one session's ID, connect state and station name. ToString gives e.g.
    /// "1 WTSActive Console".
    /// </summary>
    public class WTSessionData
    {
        int SessionId;
        WTS_CONNECTSTATE_CLASS ConnectionState;
        string StationName;

        public WTSessionData(int sessionId, WTS_CONNECTSTATE_CLASS connState, string stationName)
        {
            SessionId = sessionId;
            ConnectionState = connState;
            StationName = stationName;
        }

        public int GetSessionId()
        {
            return SessionId;
        }

        public WTS_CONNECTSTATE_CLASS GetConnectState()
        {
            return ConnectionState;
        }

        public string GetStationName()
        {
            return StationName;
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2}", SessionId, ConnectionState, StationName);
        }
    }
}
