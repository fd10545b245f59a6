namespace GroupCommunication
{
    /// <summary>
    /// Delivery state of a sent message item.
    /// </summary>
    public enum State
    {
        /// <summary>
        /// 发送消息项正常
        /// </summary>
        Normal,
        /// <summary>
        /// 消息发送失败
        /// </summary>
        Fail,
        /// <summary>
        /// 等待收到反馈
        /// </summary>
        Wait,
        /// <summary>
        /// 消息已收到
        /// </summary>
        Received,
        /// <summary>
        /// 消息被拒绝执行
        /// </summary>
        Refused
    }
}
