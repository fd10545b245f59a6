namespace HServer
{
    /// <summary>
    /// 广播模式
    /// </summary>
    public enum BroadcastMode
    {
        /// <summary>
        /// Values are given explicitly, so reordering the members keeps 0 and 1.
        /// </summary>
        Broadcast = 0,
        Rebroadcast = 1,
    }
}
