// Stand-in for FileExplorer's statistics: it keeps which paths are checked or cleared (a mark on a path replaces
// the marks below it) and, after each change, counts on a background thread the files, folders and bytes under the
// checked paths, leaving out what is cleared below them; progress is reported every 500 entries and at the end.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FileExplorer.FileStatistic
{
    public class FileStatistic : IFileStatistic
    {
        private readonly Dictionary<string, bool> marks = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        private CancellationTokenSource counting;

        public event EventHandler<FileStatisticEventArgs> ScanProgressChanged;

        public void Add(bool isChecked, params string[] paths)
        {
            if (paths == null)
                return;
            lock (marks)
            {
                foreach (var raw in paths.Where(p => !string.IsNullOrEmpty(p)))
                {
                    var path = Normalize(raw);
                    foreach (var below in marks.Keys.Where(k => IsBelow(k, path)).ToList())
                        marks.Remove(below);
                    marks[path] = isChecked;
                }
            }
            Recount();
        }

        public void Reset()
        {
            Cancel();
            lock (marks)
                marks.Clear();
        }

        public void Dispose()
        {
            Reset();
        }

        private void Cancel()
        {
            var previous = Interlocked.Exchange(ref counting, null);
            previous?.Cancel();
        }

        private void Recount()
        {
            Cancel();
            var cts = new CancellationTokenSource();
            counting = cts;
            Dictionary<string, bool> snapshot;
            lock (marks)
                snapshot = new Dictionary<string, bool>(marks, StringComparer.OrdinalIgnoreCase);
            Task.Run(() => Count(snapshot, cts.Token));
        }

        private void Count(Dictionary<string, bool> snapshot, CancellationToken token)
        {
            long files = 0, folders = 0, size = 0, seen = 0;
            var pending = new Stack<string>(snapshot.Where(m => m.Value && !HasCheckedParent(snapshot, m.Key)).Select(m => m.Key));
            while (pending.Count > 0)
            {
                if (token.IsCancellationRequested)
                    return;
                var path = pending.Pop();
                try
                {
                    if (File.Exists(path))
                    {
                        files++;
                        size += new FileInfo(path).Length;
                    }
                    else if (Directory.Exists(path))
                    {
                        folders++;
                        foreach (var entry in Directory.EnumerateFileSystemEntries(path))
                        {
                            bool mark;
                            if (!snapshot.TryGetValue(Normalize(entry), out mark) || mark)
                                pending.Push(entry);
                        }
                    }
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (IOException)
                {
                }
                if (++seen % 500 == 0)
                    ScanProgressChanged?.Invoke(this, new FileStatisticEventArgs(files, folders, size, false));
            }
            if (!token.IsCancellationRequested)
                ScanProgressChanged?.Invoke(this, new FileStatisticEventArgs(files, folders, size, true));
        }

        /// <summary>A checked path below another checked path is counted with it, not again.</summary>
        private static bool HasCheckedParent(Dictionary<string, bool> snapshot, string path)
        {
            var parent = Path.GetDirectoryName(path);
            while (!string.IsNullOrEmpty(parent))
            {
                bool mark;
                if (snapshot.TryGetValue(Normalize(parent), out mark))
                    return mark;
                parent = Path.GetDirectoryName(parent);
            }
            return false;
        }

        private static bool IsBelow(string candidate, string path)
        {
            return candidate.StartsWith(path.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        private static string Normalize(string path)
        {
            var full = Path.GetFullPath(path);
            var root = Path.GetPathRoot(full);
            return full.Length > root.Length ? full.TrimEnd(Path.DirectorySeparatorChar) : full;
        }
    }
}
