/*
 * Keeps a set of file paths that can be added, tested and cleared from several threads. Each call
 * locks the set itself, so no call sees another half done.
 */
using System;
using System.Collections.Generic;

namespace Ellemex.Recode.Helper.GoogleAnalytics
{
    /// <summary>
    /// A set of file paths (compared without case, as Windows paths are).
    /// </summary>
    public class FilePathListManager
    {
        /// <summary>
        /// OrdinalIgnoreCase makes "C:\A.mp4" and "c:\a.mp4" one entry, and adding a path that is
        /// already present leaves the set as it is.
        /// </summary>
        private readonly HashSet<string> _paths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public void AddFilePath(string path)
        {
            lock (_paths)
            {
                _paths.Add(path);
            }
        }

        public bool ContainsFilePath(string path)
        {
            lock (_paths)
            {
                return _paths.Contains(path);
            }
        }

        public void ClearAll()
        {
            lock (_paths)
            {
                _paths.Clear();
            }
        }
    }
}
