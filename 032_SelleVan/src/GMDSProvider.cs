using System;
using System.Collections.Generic;
using System.IO;
using SelleVan.Common;

namespace SelleVan
{
    /// <summary>
    /// The media library's folders as this program keeps them (one folder a line in
    /// SharedFolders.txt in the application data folder). A folder counts as shared when it or one
    /// of its parents is listed.
    /// </summary>
    public class GMDSProvider : SingletonObject<GMDSProvider>
    {
        private readonly object _lock = new object();

        private static string ListPath
        {
            get { return Path.Combine(AppData.AppDataFolder, "SharedFolders.txt"); }
        }

        public bool CheckSharedFolder(string directory)
        {
            string folder = Normalize(directory);
            if (folder == null)
                return false;
            foreach (var shared in ReadFolders())
            {
                if (folder.StartsWith(shared, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Lists the folder unless it is already shared.
        /// </summary>
        internal void AddSharedFolder(string directory)
        {
            string folder = Normalize(directory);
            if (folder == null || CheckSharedFolder(folder))
                return;
            lock (_lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ListPath));
                File.AppendAllLines(ListPath, new[] { folder });
            }
        }

        private IEnumerable<string> ReadFolders()
        {
            lock (_lock)
            {
                if (!File.Exists(ListPath))
                    return new string[0];
                var folders = new List<string>();
                foreach (var line in File.ReadAllLines(ListPath))
                {
                    var folder = Normalize(line);
                    if (folder != null)
                        folders.Add(folder);
                }
                return folders;
            }
        }

        /// <summary>
        /// Full path ending with a separator (null for an empty path).
        /// </summary>
        private static string Normalize(string directory)
        {
            if (string.IsNullOrWhiteSpace(directory))
                return null;
            string full = Path.GetFullPath(directory.Trim());
            if (full[full.Length - 1] != Path.DirectorySeparatorChar && full[full.Length - 1] != Path.AltDirectorySeparatorChar)
                full += Path.DirectorySeparatorChar;
            return full;
        }
    }
}
