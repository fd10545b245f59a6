namespace Logs
{
    /// <summary>
    /// Kind of a log entry, with the names as the callers spell them.
    /// </summary>
    public enum LogMsgType
    {
        /// <summary>
        /// Each spelling is a separate value, so Error and ERROR print differently in a log line.
        /// </summary>
        Error,
        ERROR,
        Information,
        INFO,
        OPERATION_RECORD,
        Log,
        Normal,
        SUCCESS
    }
}
