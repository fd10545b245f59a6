using System;
using System.IO;
using Microsoft.Win32;

namespace SystemConfigurationModule.配置项
{
   /// <summary>
   /// Adds or removes a startup entry under the Run key of either the machine or the current user.
   /// </summary>
   public class AutoRunItem:Item
    {
        /// <summary>
        /// 文件名称，包含文件路径，不含参数，示例：C:\Program Files\test.exe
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
        /// 启动时候的附属参数
        /// </summary>
        private string _command = string.Empty;
        public string Command
        {
            get
            {
                return _command;
            }
            set
            {
                _command = value;
            }
        }
        /// <summary>
        /// 添加至所有用户的注册表记录或者仅当前用户
        /// </summary>
        private bool _isAllUser = false;
        public bool IsAllUser
        {
            get
            {
                return _isAllUser;
            }
            set
            {
                _isAllUser = value;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="fileName">需要设置为开机自启动的完全文件路径</param>
        /// <param name="command">命令</param>
        /// <param name="isAllUser">是否针对所有用户，否则仅当前用户</param> 
        public AutoRunItem(string fileName, bool isAllUser = true, string command = "")
        {
            // isAllUser defaults to true, so passing only a path targets the machine-wide Run key.
            FilePath = fileName;
            Command = command;
            IsAllUser = isAllUser;
            _type = SystemConfigurationModule.ItemType.AutoRun;
        }

        /// <summary>
        /// 重载激活开机启动方法
        /// </summary>
        /// <returns>返回激活结果</returns>
        public override 配置项.接口.IResult Install()
        {
            // Install and Uninstall derive the value name from FilePath and IsAllUser. Removal
            // finds the entry only if both still match the install.
            return SetAutoRun(true);
        }

        /// <summary>
        /// 卸载时去除开机自动启动项
        /// </summary>
        /// <returns>返回去除结果</returns>
        public override 配置项.接口.IResult Uninstall()
        {
            return SetAutoRun(false);
        }

        /// <summary>
        /// 设置开机自启动
        /// </summary>
        /// <param name="isAutoRun">设置开机自启动或取消开机自动启动。为真则设置为开机自启动，否则设置为不开机自启动</param>
        /// <returns></returns>
        private 配置项.接口.IResult SetAutoRun(bool isAutoRun)
        {
            // Stays false unless the try block runs to its end. Any exception, including a missing
            // file or a null FilePath, is swallowed and reported as failure without its message.
            bool success = false;
            RegistryKey rgKey = null;
            try
            {
                // The file must exist to be installed; removal works once it is already gone.
                if (isAutoRun && !File.Exists(FilePath))
                {
                    throw new Exception("该文件不存在!");
                }
                // Only the text after the last backslash names the registry value, so two files
                // with the same name in different folders share one Run entry and the later
                // install overwrites the earlier.
                string fileName = FilePath.Substring(FilePath.LastIndexOf(@"\") + 1);
                if (IsAllUser)
                {
                    // Writing under LocalMachine needs administrator rights; without them an
                    // exception is caught here and the result reports failure.
                    rgKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                    // OpenSubKey returns null when the key is absent, and CreateSubKey then
                    // creates it with write access.
                    if (rgKey == null)
                    {
                        rgKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                    }
                }
                else
                {
                    rgKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                    if (rgKey == null)
                    {
                        rgKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                    }
                }
                if (isAutoRun)
                {
                    // The path is quoted so spaces in it survive, and Command follows after one
                    // space; an empty Command leaves a trailing space, as in "C:\a b\t.exe" .
                    rgKey.SetValue(fileName, "\"" + FilePath + "\" " + Command);
                }
                else
                {
                    // Passing false makes deleting an absent value succeed instead of throwing.
                    rgKey.DeleteValue(fileName,false);
                }
                success = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                // rgKey is still null if the exception came before a key was opened.
                if (rgKey != null)
                {
                    rgKey.Close();
                }
            }
            return new Result(success);
        }
    }
}
