using System;
using System.IO;

namespace Ellemex.Framework.SmmBasics.Extensions
{
    public static class FileInfoExtensions
    {
        /// <summary>
        /// The file's creation time, or DateTime.MinValue where there is no file or it can't be read.
        /// </summary>
        public static DateTime SafeCreationTimeUtc(this FileInfo fileInfo)
        {
            return Safe(fileInfo, info => info.CreationTimeUtc);
        }

        /// <summary>
        /// The file's last write time, or DateTime.MinValue where there is no file or it can't be read.
        /// </summary>
        public static DateTime SafeLastWriteTimeUtc(this FileInfo fileInfo)
        {
            return Safe(fileInfo, info => info.LastWriteTimeUtc);
        }

        private static DateTime Safe(FileInfo fileInfo, Func<FileInfo, DateTime> read)
        {
            try
            {
                if (fileInfo != null)
                {
                    fileInfo.Refresh();
                    if (fileInfo.Exists)
                    {
                        return read(fileInfo);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return DateTime.MinValue;
        }
    }
}
