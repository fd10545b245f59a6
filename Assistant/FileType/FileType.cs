using System;
using System.IO;

namespace Assistant.FileType
{
    public enum FileTypeEnum
    {
        PNG,
    }

    public class FileType
    {
        private static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        /// <summary>
        /// Whether the file's content (its first bytes, not its name) is of the given type. A file
        /// that cannot be read is not.
        /// </summary>
        public static bool IsFileType(string path, FileTypeEnum type)
        {
            byte[] signature = PngSignature;
            try
            {
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    byte[] head = new byte[signature.Length];
                    int read = 0;
                    int n;
                    while (read < head.Length && (n = stream.Read(head, read, head.Length - read)) > 0)
                    {
                        read += n;
                    }
                    if (read < head.Length)
                    {
                        return false;
                    }
                    for (int i = 0; i < signature.Length; i++)
                    {
                        if (head[i] != signature[i])
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
