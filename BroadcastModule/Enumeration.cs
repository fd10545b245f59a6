namespace BroadcastModule
{
    public enum BroadcastControlType
    {
        Broadcast,//正常广播（全屏幕广播）
        SpecifyTerminalBroadcast,//指定终端广播
        StopBroadcast,//停止广播
        SetBroadcastParameter,//设置广播参数
        ControlBroadcastSound,//控制广播端声音
        ConfigurateBroadcast//设置广播策略
    };

    /// <summary>
    /// Member names are sent as protocol keys through ToString and parsed back by name. Renaming a
    /// member changes the text on the wire.
    /// </summary>
    enum InstructionSet
    {
        Unknown,//未知类型
        //客户端=》服务
        RequestBroadcast,//客户端请求执行广播

        RequestSpecifyTerminalBroadcast,//客户端请求执行指定终端广播

        RequestStopBroadcast,//客户端请求停止广播

        SetBroadcastParameter,//客户端设置广播参数

        ControlBroadcastSound,//客户端请求设置有关音频

        ConfigurateBroadcast,//客户端请求设置广播策略

        //公共
        ERROR,//错误

        OK
    }
}
