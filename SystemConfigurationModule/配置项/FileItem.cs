using Assistant.Security.Cryptography;

namespace SystemConfigurationModule.配置项
{
   /// <summary>
   /// Diagnosis only; Install and Uninstall fall back to the base and always report failure.
   /// </summary>
   public class FileItem:Item
    {
        /// <summary>
        /// 文件路径
        /// </summary>
        private string _filePath = string.Empty;
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                _filePath = value;
            }
        }
        /// <summary>
        /// 文件MD5码
        /// </summary>
        private string _md5 = string.Empty;
        public string Md5
        {
            get
            {
                return _md5;
            }
            set
            {
                _md5 = value;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="md5">文件MD5值</param>
        public FileItem(string filePath, string md5)
        {
            this.FilePath = filePath;
            this.Md5 = md5;
        }

        /// <summary>
        /// 重载文件检查项
        /// </summary>
        /// <returns>返回文件MD5匹配结果</returns>
        public override 配置项.接口.IResult Diagnose()
        {
            bool success = false;
            // The comparison is exact and case-sensitive, so Md5 must be in the same letter case
            // and format that GetFileMD5 produces.
            if (SafeBase.GetFileMD5(this.FilePath) == Md5)
            {
                success = true;
            }
            return new Result(success);
        }
    }
}
