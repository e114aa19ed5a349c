using System.IO;

namespace Ellemex.MediaLibrary.FileSystemWatcher
{
    /// <summary>
    /// Helpers on the change events of the file-system watcher.
    /// </summary>
    public static class FileSystemEventArgsExtensions
    {
        /// <summary>
        /// The path the change started from: the old path of a rename, else the changed path.
        /// </summary>
        public static string GetPathToSource(this FileSystemEventArgs e)
        {
            var renamed = e as RenamedEventArgs;
            return renamed != null ? renamed.OldFullPath : e.FullPath;
        }
    }
}
