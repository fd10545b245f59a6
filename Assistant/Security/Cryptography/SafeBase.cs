using System;
using System.IO;
using System.Security.Cryptography;

namespace Assistant.Security.Cryptography
{
    /// <summary>
    /// 安全校验
    /// </summary>
    public static class SafeBase
    {
        /// <summary>
        /// 计算文件的MD5值：32位小写十六进制；文件读不了时为空字符串
        /// </summary>
        public static string GetFileMD5(string filePath)
        {
            try
            {
                using (var md5 = MD5.Create())
                using (var stream = File.OpenRead(filePath))
                {
                    // BitConverter gives hyphen-separated pairs. Dropping the hyphens from 16
                    // bytes leaves 16 × 2 = 32 characters, and these are lowercased.
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
