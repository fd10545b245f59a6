namespace ValraNia
{
    /// <summary>
    /// 中控广播控制 : 广播端+接受端
    /// </summary>
    public enum BroadcastControlType
    {
        UserBroadcast = 0
    , UserSpecifyUserBroadcast = 1  // 用户特定广播
    , StopBroadcast = 2
    ,SetBroadcastParameter=3//断线重连之后数据的重置
    }

    /// <summary>
    /// 广播端/接收端之间的数据传送讯息枚举量
    /// </summary>
    internal enum InstructionSet
    {
        Unknown = 0
        // 向用户提问界面 用户广播
    , UserBroadcastAllowUserRefuse = 1//可拒绝
        // 向指定用户提问界面 用户广播->指定用户
    , UserSpecifyUserBroadcastAllowUserRefuse = 2
    ,StopBroadcast=3
    ,UserReceiveBroadcast = 4 //用户接受广播
    ,RequestUserBroadcast = 5
    ,RequestUserSpecifyUserBroadcast=6
    ,RequestStopBroadcast=7
    ,SetBroadcastParameter=8
    ,ERROR = 9
    ,OK=10

    }
}
