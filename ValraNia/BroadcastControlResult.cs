namespace ValraNia
{
    /// <summary>
    /// FailureInfo is empty on success. On failure it holds the service's ERROR text, or a local
    /// message with the exception text.
    /// </summary>
    public class BroadcastControlResult
    {
        /// <summary>
        /// Copied from the request, so a handler knows which request this answers.
        /// </summary>
        public BroadcastControlType Type;
        public bool Success;
        public string FailureInfo = "";
    }
}
