using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Assistant.IO
{
    /// <summary>
    /// 带密码的zip压缩与解压（SharpZipLib）
    /// </summary>
    public static class SharpZip
    {
        /// <summary>
        /// 创建zip：pathToEntry的键是文件或文件夹的绝对路径，值是它在zip里的名称；
        /// 文件夹连同其下所有文件与子文件夹（含空文件夹）放在该名称之下。不存在的路径跳过。
        /// </summary>
        public static bool CreateZip(string zipFile, string password, Dictionary<string, string> pathToEntry)
        {
            bool ret = false;
            try
            {
                using (var zipStream = new ZipOutputStream(System.IO.File.Create(zipFile)))
                {
                    zipStream.Password = password;
                    foreach (var pair in pathToEntry)
                    {
                        if (Directory.Exists(pair.Key))
                        {
                            AddFolder(zipStream, pair.Key, pair.Value);
                        }
                        else if (System.IO.File.Exists(pair.Key))
                        {
                            AddFile(zipStream, pair.Key, pair.Value);
                        }
                    }
                }
                ret = true;
            }
            catch (Exception)
            {
            }
            return ret;
        }

        /// <summary>
        /// 将zip全部解压到指定目录（含空文件夹），已有的同名文件被覆盖。
        /// </summary>
        public static bool ExtractZipFile(string zipFile, string password, string dir)
        {
            bool ret = false;
            try
            {
                var fastZip = new FastZip();
                fastZip.Password = password;
                fastZip.CreateEmptyDirectories = true;
                fastZip.ExtractZip(zipFile, dir, null);
                ret = true;
            }
            catch (Exception)
            {
            }
            return ret;
        }

        static void AddFolder(ZipOutputStream zipStream, string folder, string entryName)
        {
            zipStream.PutNextEntry(new ZipEntry(entryName + "/"));
            zipStream.CloseEntry();
            foreach (var file in Directory.GetFiles(folder))
            {
                AddFile(zipStream, file, entryName + "/" + Path.GetFileName(file));
            }
            foreach (var dir in Directory.GetDirectories(folder))
            {
                AddFolder(zipStream, dir, entryName + "/" + Path.GetFileName(dir));
            }
        }

        static void AddFile(ZipOutputStream zipStream, string file, string entryName)
        {
            var entry = new ZipEntry(entryName);
            entry.DateTime = System.IO.File.GetLastWriteTime(file);
            zipStream.PutNextEntry(entry);
            using (var stream = System.IO.File.OpenRead(file))
            {
                stream.CopyTo(zipStream);
            }
            zipStream.CloseEntry();
        }
    }
}
