using System;
using System.Collections.Generic;

namespace Logs
{
    /// <summary>
    /// One log entry: its type, the time it was made and the pieces of text appended to it.
    /// </summary>
    public class LogMsg
    {
        private readonly List<string> _contents = new List<string>();

        public LogMsg(LogMsgType type)
        {
            Type = type;
            // Local time, fixed at creation. ToString and the log file name both use it.
            Time = DateTime.Now;
        }

        public LogMsgType Type { get; private set; }

        public DateTime Time { get; private set; }

        /// <summary>
        /// Null and empty pieces are kept, and string.Join prints a null as empty, so "a" then null
        /// prints as "a | ".
        /// </summary>
        public void AppendContentString(string content)
        {
            _contents.Add(content);
        }

        /// <summary>
        /// One line: time, type, then the appended pieces separated by " | ".
        /// </summary>
        public override string ToString()
        {
            return Time.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + Type + "] " + string.Join(" | ", _contents);
        }
    }
}
