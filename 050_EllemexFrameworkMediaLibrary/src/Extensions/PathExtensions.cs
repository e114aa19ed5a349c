namespace Ellemex.Framework.MediaLibrary.Extensions
{
    using System.IO;

    /// <summary>
    /// Path text helpers.
    /// </summary>
    public static class PathExtensions
    {
        /// <summary>
        /// The path without its trailing directory separators ("C:\Cache\" gives "C:\Cache"); a
        /// root such as "C:\" or "/" keeps its separator.
        /// </summary>
        public static string RemoveTrailingDirectorySeparator(this string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            string trimmed = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (trimmed.Length == 0 || (trimmed.Length == 2 && trimmed[1] == Path.VolumeSeparatorChar))
            {
                return path.Substring(0, trimmed.Length + 1);
            }

            return trimmed;
        }

        /// <summary>
        /// The URI text without its trailing '/' separators.
        /// </summary>
        public static string RemoveTrailingAltDirectorySeparator(this string path)
        {
            return string.IsNullOrEmpty(path) ? path : path.TrimEnd(Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// The URI text ending in one '/' separator.
        /// </summary>
        public static string AddTrailingAltDirectorySeparator(this string path)
        {
            if (path == null || path.EndsWith("/", System.StringComparison.Ordinal))
            {
                return path;
            }
            return path + Path.AltDirectorySeparatorChar;
        }

        /// <summary>
        /// The path or URI text without its trailing '\' and '/' separators.
        /// </summary>
        public static string RemoveAnyTrailingDirectorySeparator(this string path)
        {
            return string.IsNullOrEmpty(path) ? path : path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar, '\\');
        }

        /// <summary>
        /// True when the path is the folder or lies below it (ignoring case and trailing separators).
        /// </summary>
        public static bool IsInsideFolder(this string path, string folder)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(folder))
            {
                return false;
            }
            string normalizedPath = path.RemoveAnyTrailingDirectorySeparator();
            string normalizedFolder = folder.RemoveAnyTrailingDirectorySeparator();
            if (string.Equals(normalizedPath, normalizedFolder, System.StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return normalizedPath.Length > normalizedFolder.Length
                && normalizedPath.StartsWith(normalizedFolder, System.StringComparison.OrdinalIgnoreCase)
                && (normalizedPath[normalizedFolder.Length] == '\\' || normalizedPath[normalizedFolder.Length] == '/');
        }
    }
}
