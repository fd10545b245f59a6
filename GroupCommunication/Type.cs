using System;

namespace GroupCommunication
{
    /// <summary>
    /// Whether a message is a request or a response; UnKnown is the default value.
    /// </summary>
    public enum Type
    {
        UnKnown,
        /// <summary>
        /// 请求
        /// </summary>
        Request,
        /// <summary>
        /// 反馈
        /// </summary>
        Response
    }
}
