namespace PririVio {
    /// <summary>
    /// Values after Unknown are implicit and follow declaration order: RequestBroadcast is 1 and
    /// ControlBroadcastSound is 8. The explicit 9 matches that count.
    /// </summary>
    enum InstructionSet {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 适配器请求终端广播
        /// </summary>
        RequestBroadcast,

        /// <summary>
        /// 请求指定终端广播
        /// </summary>
        RequestSpecifyTerminalBroadcast,

        /// <summary>
        /// 适配器请求用户广播
        /// </summary>
        RequestUserBroadcast,

        /// <summary>
        /// 适配器请求向指定用户广播
        /// </summary>
        RequestUserSpecifyUserBroadcast,

        /// <summary>
        /// 用户端接收广播
        /// </summary>
        UserReceiveBroadcast,

        /// <summary>
        /// 停止广播
        /// </summary>
        RequestStopBroadcast,

        /// <summary>
        /// 设置终端音量、声调这些
        /// </summary>
        SetBroadcastParameter,
        ///<summary>
        ///拖动进条
        ///</summary>
        ControlBroadcastSound,

        /// <summary>
        /// 下发公告
        /// </summary>
        ConfigurateBroadcast = 9,
        /// <summary>
        /// Broadcast continues from 9 as 10, and UserSpecifyUserBroadcast is 14.
        /// </summary>
        Broadcast,//广播
        /// <summary>
        /// Protocol sends these member names as text via ToString(), so renaming a member changes
        /// the packets even when its number stays.
        /// </summary>
        BroadcastLoginTerminal,//广播指定已经登陆的终端
        BroadcastNotLoginTerminal,//广播没有登陆的终端
        SpecifyTerminalBroadcast,//广播指定终端
        UserSpecifyUserBroadcast,//用户广播指定用户
        /// <summary>
        /// 用户强制广播
        /// </summary>
        UserBroadcastAllowTerminalRefuse = 0x0F,
        /// <summary>
        /// 0x0F is 15, the value the implicit count already gives after 14, so the explicit value
        /// moves nothing.
        /// </summary>
        UserSpecifyTerminalBroadcastAllowTerminalRefuse,//用户向指定终端强制广播


        /// <summary>
        /// From here the numbering runs on from 15. TerminalReceiveBroadcast is 17, so OK is 21 and
        /// ERROR is 22. An inserted member shifts every later value.
        /// </summary>
        TerminalReceiveBroadcast,//终端接收广播
        StopBroadcast,//停止广播
        UserBroadcastAllowUserRefuse,//禁止用户打断
        UserSpecifyUserBroadcastAllowUserRefuse,//用户广播指定用户//指定用户禁止打断
        /// <summary>
        /// Sent by name in response packets as "R*OK*" and "R*ERROR*...".
        /// </summary>
        OK,
        ERROR
    }
}
