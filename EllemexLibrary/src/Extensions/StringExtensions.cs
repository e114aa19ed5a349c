using System;

namespace Ellemex.Library.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text with its URI escapes (%20, ...) decoded; the text itself where it can't be decoded.
        /// </summary>
        public static string TryUnescapeDataString(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            try
            {
                return Uri.UnescapeDataString(value);
            }
            catch (UriFormatException)
            {
                return value;
            }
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
            return path + System.IO.Path.DirectorySeparatorChar;
        }
    }
}
