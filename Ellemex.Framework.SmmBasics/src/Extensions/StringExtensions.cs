using System;
using System.IO;

namespace Ellemex.Framework.SmmBasics.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// The path ending in a directory separator (as it is, where it has one); null stays null.
        /// </summary>
        public static string AddTrailingDirectorySeparator(this string path)
        {
            if (path == null || path.EndsWith("\\", StringComparison.Ordinal) || path.EndsWith("/", StringComparison.Ordinal))
            {
                return path;
            }
            return path + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Sets the last write time of the file at the path; a file that can't be reached or
        /// changed is left as it is.
        /// </summary>
        public static void SafeSetLastWriteTimeUtc(this string path, DateTime lastWriteTimeUtc)
        {
            try
            {
                File.SetLastWriteTimeUtc(path, lastWriteTimeUtc);
            }
            catch (Exception ex)
            {
                if (!(ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException))
                {
                    throw;
                }
                System.Diagnostics.Trace.TraceWarning("Can't set the last write time of {0}: {1}", path, ex.Message);
            }
        }

        /// <summary>
        /// The last write time of the file at the path, or DateTime.MinValue where there is no file
        /// or it can't be read.
        /// </summary>
        public static DateTime SafeGetLastWriteTimeUtc(this string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    return File.GetLastWriteTimeUtc(path);
                }
            }
            catch (Exception ex)
            {
                if (!(ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException))
                {
                    throw;
                }
            }
            return DateTime.MinValue;
        }
    }
}
