using System;
using System.IO;
using System.Text;

namespace Logs
{
    /// <summary>
    /// Writes log entries to text files: &lt;program folder&gt;/&lt;folder&gt;/&lt;category&gt;_&lt;yyyyMMdd&gt;.log.
    /// </summary>
    public class GlobalLogs
    {
        /// <summary>
        /// Static, so all instances share one lock and appends from different threads in this
        /// process do not interleave.
        /// </summary>
        private static readonly object _lock = new object();

        public void FileWrite(string folder, string category, LogMsg msg)
        {
            if (msg == null) return;
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
            // The date comes from the entry's time, not the write time, so an entry made at
            // 23:59:59 lands in that day's file.
            string file = Path.Combine(dir, category + "_" + msg.Time.ToString("yyyyMMdd") + ".log");
            lock (_lock)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(file, msg + Environment.NewLine, Encoding.UTF8);
            }
        }
    }
}
