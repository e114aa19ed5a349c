/*
 * Walks a directory tree depth first and lists its files or folders. Each call reads its own level
 * at once, but deeper levels are read only as the returned sequence is enumerated, so access
 * errors surface during enumeration rather than at the call.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NorveBex.Util
{
    public static class FileUtil
    {
        public static IEnumerable<FileInfo> RecursiveGetFiles(DirectoryInfo root)
        {
            var folders = root.GetDirectories();
            return root.GetFiles()
                .Concat(
                    folders
                        .SelectMany(i => RecursiveGetFiles(i))
                );
        }

        /// <summary>
        /// Also recreates empty source folders under targetDir by replacing sourcePath in the
        /// folder's path. Example: C:\src\a\empty with sourcePath C:\src and targetDir D:\out gives
        /// D:\out\a\empty. Nested empty folders are created only when the result is enumerated.
        /// </summary>
        public static IEnumerable<FileInfo> RecursiveGetFiles(DirectoryInfo root,
            string sourcePath, string targetDir, bool isCreateEmptyFolder)
        {
            var dirs = root.GetDirectories();
            var files = root.GetFiles();
            if (isCreateEmptyFolder && dirs.Count() is 0 && files.Count() is 0)
            {
                Directory.CreateDirectory(root.FullName.Replace(sourcePath, targetDir));
            }
            return files
                .Concat(
                    dirs
                        .SelectMany(i => RecursiveGetFiles(i, sourcePath, targetDir, isCreateEmptyFolder))
                );
        }

        /// <summary>
        /// Lists each level's folders before descending into each of them. ToList keeps
        /// GetDirectories from running a second time for the second use of the list.
        /// </summary>
        public static IEnumerable<DirectoryInfo> RecursiveGetFolders(DirectoryInfo root)
        {
            var folders = root.GetDirectories().ToList();
            return folders
                .Concat(
                    folders
                        .SelectMany(i => RecursiveGetFolders(i))
                );
        }
    }
}
