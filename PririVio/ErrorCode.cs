namespace PririVio {
    /// <summary>
    /// Every member has an explicit number, so codes stay fixed when members are reordered or
    /// added. Unknown is 0, so a default or unset ErrorCode never reads as Success, which is 1. Add
    /// new codes after the last value; never renumber an existing one.
    /// </summary>
    public enum ErrorCode {
        /// <summary>
        /// 未知错误
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 成功
        /// </summary>
        Success = 1,

        /// <summary>
        /// 捕获到异常
        /// </summary>
        CatchException = 2,

        /// <summary>
        /// 未知的指令集
        /// </summary>
        InstructionSet_Unknown = 3,

        /// <summary>
        /// 广播配置数据解析错误
        /// </summary>
        BroadcastConfigurationDara_Error = 4,

        /// <summary>
        /// 停止广播数据解析错误
        /// </summary>
        StopBroadcastData_Error = 5,

        /// <summary>
        /// 停止广播会话ID不匹配
        /// </summary>
        StopBroadcast_SessionIDMismatch = 6,

        /// <summary>
        /// 停止广播时广播处于闲置状态
        /// </summary>
        StopBroadcast_BroadcastStatusIdle = 7,

        /// <summary>
        /// 控制广播音数据解析错误
        /// </summary>
        ControlBroadcastSoundData_Error = 8,

        /// <summary>
        /// 控制广播音时，广播发送数据管道未建立
        /// </summary>
        ControlBroadcastSound_ControlBroadcastPipeNull = 9,

        /// <summary>
        /// 控制广播音时，发送控制数据失败
        /// </summary>
        ControlBroadcastSoundData_SendDataFailure = 10,

        /// <summary>
        /// 设置广播参数数据解析错误
        /// </summary>
        SetBroadcastParameterData_Error = 11,

        /// <summary>
        /// 设置广播参数时广播处于闲置状态
        /// </summary>
        SetBroadcastParameter_BroadcastStatusIdle = 12,

        /// <summary>
        /// 设置广播参数时会话ID不匹配
        /// </summary>
        SetBroadcastParameter_SessionIDMismatch = 13,

        /// <summary>
        /// 设置广播参数时发送数据失败
        /// </summary>
        SetBroadcastParameter_SendDataFailure = 14,

        /// <summary>
        /// 广播活跃，拒绝广播
        /// </summary>
        BroadcastStatusActive = 15,

        /// <summary>
        /// 开启广播处理失败
        /// </summary>
        StartBroadcastProcess_Failure = 16,

        /// <summary>
        /// 未知的广播类型
        /// </summary>
        StartBroadcast_BroadcastTypeUnknown = 17,

        /// <summary>
        /// 禁止用户广播
        /// </summary>
        ForbidUserBroadcast = 18,

        /// <summary>
        /// 接收到空数据包
        /// </summary>
        ReceiveNullData = 19,
    }
}
