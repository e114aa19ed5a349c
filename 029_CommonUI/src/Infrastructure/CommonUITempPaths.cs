using System.IO;

namespace CommonUI.Infrastructure
{
    /// <summary>
    /// Paths for files that CommonUI downloads or caches, under a CommonUI folder in the user's temp
    /// folder.
    /// </summary>
    public static class CommonUITempPaths
    {
        private const string FolderName = "CommonUI";

        /// <summary>
        /// Creates the folder when missing; the file itself is left to the caller.
        /// </summary>
        public static string GetFilePath(string fileName)
        {
            var folder = Path.Combine(Path.GetTempPath(), FolderName);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileName);
        }
    }
}
