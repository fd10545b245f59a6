using System.IO;
using System.Text;

namespace Assistant.IO
{
    /// <summary>
    /// 文件夹操作
    /// </summary>
    public static class Folder
    {
        /// <summary>
        /// 设置文件夹图标：在文件夹里写入隐藏的desktop.ini，指向图标文件及其中的图标序号，
        /// 并给文件夹加上系统属性，资源管理器才会读取desktop.ini。
        /// </summary>
        public static bool SetFolderIcon(string folder, string iconFile, int index)
        {
            string iniPath = Path.Combine(folder, "desktop.ini");
            if (System.IO.File.Exists(iniPath))
            {
                // 隐藏、系统属性的文件不能被覆盖写入
                System.IO.File.SetAttributes(iniPath, FileAttributes.Normal);
            }
            System.IO.File.WriteAllText(iniPath,
                "[.ShellClassInfo]\r\nIconFile=" + iconFile + "\r\nIconIndex=" + index + "\r\n",
                Encoding.Unicode);
            System.IO.File.SetAttributes(iniPath, FileAttributes.Hidden | FileAttributes.System);
            var dir = new DirectoryInfo(folder);
            dir.Attributes |= FileAttributes.System;
            return true;
        }
    }
}
