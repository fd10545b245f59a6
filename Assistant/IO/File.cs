using System;
using System.IO;

namespace Assistant.IO
{
    public class File
    {
        /// <summary>
        /// Deletes the file, or the folder with all it holds (read-only entries too). True when
        /// nothing stands at the path afterwards.
        /// </summary>
        public static bool DeleteFile(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    foreach (string entry in Directory.GetFileSystemEntries(path, "*", SearchOption.AllDirectories))
                    {
                        System.IO.File.SetAttributes(entry, FileAttributes.Normal);
                    }
                    Directory.Delete(path, true);
                }
                else if (System.IO.File.Exists(path))
                {
                    System.IO.File.SetAttributes(path, FileAttributes.Normal);
                    System.IO.File.Delete(path);
                }
                return !Directory.Exists(path) && !System.IO.File.Exists(path);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
