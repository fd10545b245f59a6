/*
 * Declares the enumerations this module uses for batch terminal operations, physical device login
 * state, USB handling modes and Windows version kinds. Members take consecutive values from zero,
 * so inserting one renumbers every later member.
 */
namespace DeviceManageModule
{
    public enum BatchOperationEnum
    {
        GetTerminalData = 0,    // 获取终端初始信息
        SetRemoteTerminal,  // 批量连接
        DelRemoteTerminal,  // 断开批量连接
        RestartRemoteTerminal,   // 重启
        ConnectRemoteTerminal,  // 远程连接
        DelTerminalData,    // 删除终端
        UpgradeTerminalProgram,    // 升级终端程序
        BootTerminal,   // 开机
        ShutdownTerminal,   // 关机
        GetTerminalParameter, // 获得终端配置参数
        ConnectRemoteTerminalByOneKey,  // 一键远程连接
        SetTerminalLogo,    // 设置终端logo
        /// <summary>
        /// Null follows the twelve real operations and so has the value 12.
        /// </summary>
        Null,
    }

    /// <summary>
    /// 物理终端设备状态
    /// </summary>
    public enum DeviceStateEnum
    {
        NotLogin = 0,
        Login,
        Fail,
        Escape,
    }

    public enum USBStateEnum
    {
        USB_Mounts = 0,
        USB_Redirection,
        USB_Disable
    }

    public enum WinType
    {
        /// <summary>
        /// WIN_UNKOWN is zero, the default value of an uninitialised WinType.
        /// </summary>
        WIN_UNKOWN = 0,
        WIN_2000,
        WIN_XP,
        SERVER_2003,
        SERVER_2003R2,
        WIN_VISTA,
        SERVER_2008,
        WIN_7,
        SERVER_2008R2,
        WIN_8,
        SERVER_2012,
        WIN_81,
        SERVER_2012R2,
        WIN_10,
        SERVER_2016,
        SERVER_END,
    }
}
