/*
 * Reads two string settings from the System section of cfg.ini through the Win32 profile API:
 * Language and TerminalType. Each falls back to a hard-coded default.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ValraNia
{
    public class Configuration
    {
        /// <summary>
        /// The path is resolved once from the application base directory, so the file is found next
        /// to the executable whatever the current working directory is.
        /// </summary>
        static string _strFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cfg.ini");
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key,
            string def, StringBuilder retval, int size, string filePath);

        /// <summary>
        /// 读取客户端显示文字语言
        /// </summary>
        public static string GetLanguage()
        {
            string section = "System";      //节点名
            string key = "Language";             //键值
            string def = "English";         //缺省值
            StringBuilder retVal = new StringBuilder(256);
            // The API writes def itself when the key is absent. The 256-character builder holds at
            // most 255 characters plus the terminator.
            GetPrivateProfileString(section, key, def, retVal, 256,_strFilePath);

            //读取不到,取默认值（键值不存在或为空）
            if (retVal.Length == 0)
            {
                return def;
            }
            return retVal.ToString();  
        }

        /// <summary>
        /// 读取后台推送的机器型号
        /// </summary>
        /// <returns>瘦客户机类型</returns>
        public static string GetTerminalType()
        {
            string section = "System";      //节点名
            string key = "TerminalType";             //键值
            string def = "X1N";         //缺省值
            StringBuilder retVal = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, retVal, 256, _strFilePath);

            //读取不到,取默认值（键值不存在或为空）
            if (retVal.Length == 0)
            {
                return def;
            }
            return retVal.ToString();  
        }
    }
}
