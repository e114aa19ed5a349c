using System;
using System.IO;
using System.Windows.Forms;

namespace Utilities.Common
{
    /// <summary>
    /// Folder paths: comparing them and asking the user for one.
    /// </summary>
    public static class PathHelper
    {
        /// <summary>Asks the user for a folder, starting at the given one; empty when the user cancels.</summary>
        public static string BrowseFolder(string description, string selectedPath)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = description;
                if (!string.IsNullOrEmpty(selectedPath) && Directory.Exists(selectedPath))
                    dialog.SelectedPath = selectedPath;
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : string.Empty;
            }
        }

        /// <summary>Whether both name the same folder (case and a trailing separator aside).</summary>
        public static bool IsDirEqual(string dir1, string dir2)
        {
            if (string.IsNullOrEmpty(dir1) || string.IsNullOrEmpty(dir2))
                return false;
            return string.Equals(Normalize(dir1), Normalize(dir2), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Whether subDir lies inside parentDir (at any depth; not the folder itself).</summary>
        public static bool IsSubDir(string parentDir, string subDir)
        {
            if (string.IsNullOrEmpty(parentDir) || string.IsNullOrEmpty(subDir))
                return false;
            string parent = Normalize(parentDir) + Path.DirectorySeparatorChar;
            string sub = Normalize(subDir);
            return sub.Length > parent.Length && sub.StartsWith(parent, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Whether the path is a folder that exists (not a file).</summary>
        public static bool IsDirectoryPath(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path);
        }

        private static string Normalize(string dir)
        {
            return dir.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar)
                .TrimEnd(Path.DirectorySeparatorChar);
        }
    }
}
