/*
 * Keeps its inputs and output in static fields: SetWatchFolder and SetResult must run before
 * DetectSuperFolder, which reads both and replaces what GetExactlySuperFolders returns. Detection
 * lists every file below each candidate folder on disk, so its time grows with the folders'
 * contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// The folder-structure check after the exact scan: the engine calls folders duplicates when
    /// they hold the same files; here the folders of a group are kept together only where those
    /// files also lie at the same places below them (same relative paths), and only folders inside
    /// the scanned folders count.
    /// </summary>
    public static class FolderDetectHelper
    {
        private static List<string> watchFolders = new List<string>();
        private static Dictionary<int, List<List<string>>> exactFolders = new Dictionary<int, List<List<string>>>();
        private static Dictionary<int, List<List<string>>> superFolders = new Dictionary<int, List<List<string>>>();

        public static void SetWatchFolder(List<string> folders)
        {
            // Copied so later changes to the caller's list do not change the filter.
            watchFolders = folders != null ? folders.ToList() : new List<string>();
        }

        public static void SetResult(Dictionary<int, List<List<string>>> folders, List<List<string>> files)
        {
            exactFolders = folders ?? new Dictionary<int, List<List<string>>>();
        }

        public static void DetectSuperFolder(Action onFinish)
        {
            var result = new Dictionary<int, List<List<string>>>();
            foreach (var pair in exactFolders)
            {
                var groups = new List<List<string>>();
                foreach (var group in pair.Value)
                {
                    var inside = group.Where(IsWatched);
                    // The key is cast to FileType to pick which files make up a structure. Inside
                    // one group, folders with equal structure strings form a new group, and
                    // folders left alone are dropped.
                    foreach (var same in inside.GroupBy(folder => Structure(folder, (FileType)pair.Key)).Where(g => g.Count() > 1))
                    {
                        groups.Add(same.ToList());
                    }
                }
                // A key with no resulting group is left out rather than mapped to an empty list.
                if (groups.Count > 0)
                {
                    result[pair.Key] = groups;
                }
            }
            superFolders = result;
            onFinish?.Invoke();
        }

        public static Dictionary<int, List<List<string>>> GetExactlySuperFolders()
        {
            return superFolders;
        }

        private static bool IsWatched(string folder)
        {
            // An empty watch list lets every folder through. Otherwise a folder matches when it is
            // a root or lies below one at a separator: with root C:\Photos, C:\Photos\Trip matches
            // but C:\PhotosOld does not.
            return watchFolders.Count == 0 || watchFolders.Any(w =>
            {
                string root = w.TrimEnd('\\', '/');
                return string.Equals(folder.TrimEnd('\\', '/'), root, StringComparison.OrdinalIgnoreCase)
                    || (folder.StartsWith(root, StringComparison.OrdinalIgnoreCase) && folder.Length > root.Length && (folder[root.Length] == '\\' || folder[root.Length] == '/'));
            });
        }

        // The sorted relative paths of the folder's files of the kind, through all subfolders.
        private static string Structure(string folder, FileType type)
        {
            try
            {
                string root = folder.TrimEnd('\\', '/');
                var names = new DirectoryInfo(root).GetFiles("*", SearchOption.AllDirectories)
                    .Where(f => (f.Attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0)
                    .Where(f => (type == FileType.Image && FileExtensions.IsImageFile(f.FullName))
                        || (type == FileType.Audio && FileExtensions.IsMusicFile(f.FullName))
                        || (type == FileType.Video && FileExtensions.IsVideoFile(f.FullName)))
                    .Select(f => f.FullName.Substring(root.Length + 1).Replace('/', '\\').ToUpperInvariant())
                    .OrderBy(n => n, StringComparer.Ordinal);
                // Relative paths are upper-cased with backslashes and sorted ordinally. A folder
                // holding a.jpg and sub/b.jpg therefore gives "A.JPG|SUB\B.JPG" whatever the case,
                // separators or listing order.
                return string.Join("|", names);
            }
            catch (Exception)
            {
                // An unreadable folder yields its own path as its structure string instead of
                // failing the whole detection.
                return folder;
            }
        }
    }
}
