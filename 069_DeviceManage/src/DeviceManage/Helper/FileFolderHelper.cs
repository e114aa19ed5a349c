using System;

namespace DeviceManage.Helper
{
    /// <summary>
    /// Folder and path helpers of the part.
    /// </summary>
    public static class FileFolderHelper
    {
        /// <summary>
        /// Creates the folder and its missing parents; an existing folder is left as it is.
        /// </summary>
        public static void CreateFolder(string folder)
        {
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }

            System.IO.Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Folder that holds the path, e.g. "C:\App" for "C:\App\BackItUp.exe".
        /// </summary>
        public static string GetParentPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            return System.IO.Path.GetDirectoryName(path.TrimEnd(System.IO.Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Root of the path with its closing backslash, as volume calls want it: "D:\" for "D:",
        /// "D:\" or "D:\Backup".
        /// </summary>
        public static string GetPathRoot(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            string root = path.Length >= 2 && path[1] == ':' ? path.Substring(0, 2) : System.IO.Path.GetPathRoot(path);
            if (!string.IsNullOrEmpty(root) && !root.EndsWith("\\", StringComparison.Ordinal))
            {
                root += "\\";
            }

            return root;
        }
    }
}
