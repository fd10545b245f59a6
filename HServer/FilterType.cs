namespace HServer
{
    /// <summary>
    /// 消息过滤标示
    /// </summary>
    public enum FilterType
    {
        eConversation = -1,    //会话
        eDevice = 0,            //设备
    }
}
