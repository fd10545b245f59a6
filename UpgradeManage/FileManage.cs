/*
 * Loads an upgrade package from disk so it can be sent to a device, and builds the FileInfo that
 * announces the package. GetFileData reads the whole file into one array and falls back to an
 * empty array on errors, logging them through WriteLog. GetFileInfo takes the name after the last
 * slash or backslash, the size from GetFileData and the file's last write time.
 */
using System;
using System.IO;
using System.Linq;

namespace UpgradeManage
{
    class FileManage
    {
        public FileManage()
        {
        }
        /// <summary>
        /// Appends a timestamped entry to upgrade.txt in the working directory; any I/O error is
        /// swallowed, so logging can never abort a read.
        /// </summary>
        private void WriteLog(string str)
        {
            try
            {
                using (var streamWriter = new FileStream("upgrade.txt", FileMode.Append, FileAccess.Write,
                    FileShare.ReadWrite))
                {
                    var buf = System.Text.Encoding.UTF8.GetBytes(DateTime.Now.ToString() + ":\r\n" + str);
                    streamWriter.Write(buf, 0, buf.Length);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 获取升级包数据
        /// </summary>
        public byte[] GetFileData(string strFilePath)
        {
            try
            {
                var fileStream = File.OpenRead(strFilePath);
                // The buffer is sized from the stream length, so the whole package is held in
                // memory at once.
                var buf = new byte[(int)fileStream.Length];
                try
                {
                    fileStream.Read(buf, 0, (int)fileStream.Length);
                }
                catch (Exception e)
                {
                    // A read failure after a successful open still reaches the Close below, and
                    // the caller gets an empty array.
                    var msg = strFilePath;
                    if (string.IsNullOrEmpty(msg))
                        msg = "升级包路径为空！";
                    WriteLog(msg + e.ToString());
                    buf = new byte[0];

                }
                fileStream.Close();
                return buf;
            }
            catch (Exception e)
            {
                var msg = strFilePath;
                if (string.IsNullOrEmpty(msg))
                    msg = "升级包路径为空！";
                WriteLog(msg + e.ToString());
                WriteLog(e.ToString());
                // On any open or read failure this returns an empty array, which callers check for.
                return new byte[0];
            }
        }

        public FileInfo GetFileInfo(string strFilePath)
        {
            // Both separators are accepted, so pkg\sub/fw.bin yields the name fw.bin.
            var fileNames = strFilePath.Split(new[] { '\\', '/' });
            // The announced size is the length of the data returned by GetFileData, so an
            // unreadable file is announced as zero bytes.
            return new FileInfo(fileNames[fileNames.Count() - 1], (uint)GetFileData(strFilePath).Length,
                File.GetLastWriteTime(strFilePath));
        }

    }
}
