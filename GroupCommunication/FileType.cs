namespace GroupCommunication
{
    /// <summary>
    /// Kind of payload being sent; the member order fixes each value.
    /// </summary>
    public enum FileType
    {
        Command,
        /// <summary>
        /// 通用消息
        /// </summary>
        Message,
        /// <summary>
        /// 对话框显示的消息
        /// </summary>
        MessageOfWindows,
        File
    }
}
