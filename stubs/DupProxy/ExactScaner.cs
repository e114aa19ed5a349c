// Stand-in for the duplicate finder's native exact scanner (DupProxy.ExactScaner). It does the
// work for real on the files it is given: step 1 lists the media files of the scan folders,
// step 2 groups them by size and then by the SHA-1 of their content, and finds the folders whose
// files are the same (same content, the same number of times, counted through all subfolders).
// Progress goes to the progress callback as (type, duplicates found, done, total): type 0 while
// hashing, 3 while comparing folders, 4 once the folders are being sorted out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DupProxy
{
    public class ExactScaner : IDisposable
    {
        private class ScanFile
        {
            public string Path;
            public string Folder;
            public long Size;
            public int Kind;
            public bool IsOffline;
            public string Hash;
        }

        private readonly List<string> scanFolders = new List<string>();
        private readonly List<string> blackList = new List<string>();
        private List<ScanFile> files = new List<ScanFile>();
        private List<List<string>> exactResult = new List<List<string>>();
        private List<List<string>> exactFlags = new List<List<string>>();
        private Dictionary<int, List<List<string>>> exactFolders = new Dictionary<int, List<List<string>>>();
        private Action<int, int, int, int> progressCallBack;
        private Action step1Finish;
        private Action step2_1Finish;
        private Action step2_2Finish;
        private bool isOnlyOfflineFiles;
        private bool isRaw;
        private bool scanImage = true;
        private bool scanAudio;
        private bool scanVideo;
        private long ignoreSize;
        private volatile bool isStopped;

        public void SetProgressCallBack(Action<int, int, int, int> callBack)
        {
            progressCallBack = callBack;
        }

        public void Set_Step1_ScanImages_FinishCallBack(Action callBack)
        {
            step1Finish = callBack;
        }

        public void Set_Step2_1_Finding_ExactImages_FinishCallBack(Action callBack)
        {
            step2_1Finish = callBack;
        }

        public void Set_Step2_2_Finding_ExactFolders_FinishCallBack(Action callBack)
        {
            step2_2Finish = callBack;
        }

        public void SetScanFolders(List<string> folders, bool isOnlyOfflineFiles = false, bool isRaw = false, bool scanImage = true, bool scanAudio = false, bool scanVideo = false)
        {
            scanFolders.Clear();
            if (folders != null)
            {
                scanFolders.AddRange(folders.Where(f => !string.IsNullOrEmpty(f)));
            }
            this.isOnlyOfflineFiles = isOnlyOfflineFiles;
            this.isRaw = isRaw;
            this.scanImage = scanImage;
            this.scanAudio = scanAudio;
            this.scanVideo = scanVideo;
        }

        /// <summary>Files smaller than this many bytes are not scanned; 0 scans every size.</summary>
        public void SetIgnoreSize(int size)
        {
            ignoreSize = Math.Max(0, size);
        }

        /// <summary>Folders with one of these names (at any depth) are not entered.</summary>
        public void SetBlackList(List<string> names)
        {
            blackList.Clear();
            if (names != null)
            {
                blackList.AddRange(names.Where(n => !string.IsNullOrWhiteSpace(n)).Select(n => n.Trim()));
            }
        }

        public void Stop()
        {
            isStopped = true;
        }

        public void Close()
        {
            files = new List<ScanFile>();
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>Step 1: lists the files to compare, then calls the step 1 callback.</summary>
        public void Step1_ScanImages_Common()
        {
            var found = new List<ScanFile>();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var root in scanFolders)
            {
                if (isStopped)
                {
                    break;
                }
                Collect(root, found, seen);
            }
            files = found;
            step1Finish?.Invoke();
        }

        /// <summary>
        /// Step 2: same size, then same content, gives the exact groups (step 2.1 callback); the
        /// folders holding the same files give the duplicate folders (step 2.2 callback).
        /// </summary>
        public void Step2_CalculateHashs_Exact()
        {
            exactResult = new List<List<string>>();
            exactFlags = new List<List<string>>();
            exactFolders = new Dictionary<int, List<List<string>>>();

            var candidates = files.GroupBy(f => new { f.Kind, f.Size }).Where(g => g.Count() > 1).SelectMany(g => g).ToList();
            int done = 0;
            int duplicates = 0;
            var groups = new List<List<ScanFile>>();
            foreach (var sameSize in candidates.GroupBy(f => new { f.Kind, f.Size }))
            {
                foreach (var file in sameSize)
                {
                    if (isStopped)
                    {
                        break;
                    }
                    file.Hash = file.IsOffline ? "offline:" + Path.GetFileName(file.Path).ToUpperInvariant() : HashOf(file.Path);
                    done++;
                    progressCallBack?.Invoke(0, duplicates, done, candidates.Count);
                }
                foreach (var same in sameSize.Where(f => f.Hash != null).GroupBy(f => f.Hash).Where(g => g.Count() > 1))
                {
                    groups.Add(same.ToList());
                    duplicates += same.Count() - 1;
                }
            }
            step2_1Finish?.Invoke();

            if (!isStopped)
            {
                FindExactFolders();
                var folderOf = exactFolders.Values.SelectMany(g => g).SelectMany(g => g).Distinct().ToList();
                foreach (var group in groups)
                {
                    exactResult.Add(group.Select(f => f.Path).ToList());
                    exactFlags.Add(group.Select(f => folderOf.FirstOrDefault(d => IsInside(f.Path, d)) ?? string.Empty).ToList());
                }
            }
            step2_2Finish?.Invoke();
        }

        /// <summary>Each group holds the paths of files with the same content.</summary>
        public List<List<string>> GetExactResult()
        {
            return exactResult;
        }

        /// <summary>
        /// One entry per path of GetExactResult: the duplicate folder that holds the file, or an
        /// empty string when it lies in none.
        /// </summary>
        public List<List<string>> GetExactFlags()
        {
            return exactFlags;
        }

        /// <summary>The files of one kind (0 image, 1 audio, 2 video) that step 1 listed.</summary>
        public List<string> GetScanFiles(int kind)
        {
            return files.Where(f => f.Kind == kind).Select(f => f.Path).ToList();
        }

        /// <summary>Groups of folders with the same files, by file kind (0 image, 1 audio, 2 video).</summary>
        public Dictionary<int, List<List<string>>> GetExactFolder()
        {
            return exactFolders;
        }

        private void Collect(string root, List<ScanFile> found, HashSet<string> seen)
        {
            var pending = new Stack<string>();
            pending.Push(root);
            while (pending.Count > 0 && !isStopped)
            {
                string dir = pending.Pop();
                string[] entries;
                string[] subDirs;
                try
                {
                    entries = Directory.GetFiles(dir);
                    subDirs = Directory.GetDirectories(dir);
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (var sub in subDirs)
                {
                    if (!blackList.Contains(Path.GetFileName(sub), StringComparer.OrdinalIgnoreCase))
                    {
                        pending.Push(sub);
                    }
                }
                foreach (var path in entries)
                {
                    int kind = MediaKinds.KindOf(path, isRaw);
                    if ((kind == MediaKinds.Image && !scanImage) || (kind == MediaKinds.Audio && !scanAudio)
                        || (kind == MediaKinds.Video && !scanVideo) || kind == MediaKinds.None || !seen.Add(path))
                    {
                        continue;
                    }
                    try
                    {
                        var info = new FileInfo(path);
                        if ((info.Attributes & (FileAttributes.Hidden | FileAttributes.System)) != 0 || info.Length < ignoreSize)
                        {
                            continue;
                        }
                        bool offline = (info.Attributes & FileAttributes.Offline) != 0;
                        if (isOnlyOfflineFiles && !offline)
                        {
                            continue;
                        }
                        found.Add(new ScanFile { Path = path, Folder = dir, Size = info.Length, Kind = kind, IsOffline = offline });
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// A folder's signature is the sorted list of its files' hashes through all subfolders,
        /// per kind. Folders with the same signature are duplicates; of a folder and its own
        /// subfolder with the same files only the subfolder is kept.
        /// </summary>
        private void FindExactFolders()
        {
            foreach (var kind in files.Select(f => f.Kind).Distinct().OrderBy(k => k))
            {
                var byFolder = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
                foreach (var file in files.Where(f => f.Kind == kind))
                {
                    string hash = file.Hash ?? ("size:" + file.Size + ":" + file.Path);
                    foreach (var dir in FoldersUp(file.Folder))
                    {
                        List<string> list;
                        if (!byFolder.TryGetValue(dir, out list))
                        {
                            byFolder[dir] = list = new List<string>();
                        }
                        list.Add(hash);
                    }
                }

                int done = 0;
                var bySignature = new Dictionary<string, List<string>>();
                foreach (var pair in byFolder)
                {
                    if (isStopped)
                    {
                        return;
                    }
                    progressCallBack?.Invoke(3, 0, ++done, byFolder.Count);
                    if (pair.Value.Any(h => h.StartsWith("size:", StringComparison.Ordinal)))
                    {
                        continue;
                    }
                    pair.Value.Sort(StringComparer.Ordinal);
                    string signature = string.Join("|", pair.Value);
                    List<string> same;
                    if (!bySignature.TryGetValue(signature, out same))
                    {
                        bySignature[signature] = same = new List<string>();
                    }
                    same.Add(pair.Key);
                }
                progressCallBack?.Invoke(4, 0, 0, 0);

                var groups = new List<List<string>>();
                foreach (var same in bySignature.Values)
                {
                    var kept = same.Where(d => !same.Any(other => other != d && IsInside(other, d))).OrderBy(d => d, StringComparer.OrdinalIgnoreCase).ToList();
                    if (kept.Count > 1)
                    {
                        groups.Add(kept);
                    }
                }
                if (groups.Count > 0)
                {
                    exactFolders[kind] = groups;
                }
            }
        }

        // The file's folder and its parents, up to the scan folder that holds it.
        private IEnumerable<string> FoldersUp(string folder)
        {
            string root = scanFolders.Where(r => IsInside(folder, r) || SamePath(folder, r)).OrderByDescending(r => r.Length).FirstOrDefault();
            string dir = folder;
            while (!string.IsNullOrEmpty(dir))
            {
                yield return dir;
                if (root == null || SamePath(dir, root))
                {
                    yield break;
                }
                dir = Path.GetDirectoryName(dir);
            }
        }

        private static bool SamePath(string a, string b)
        {
            return string.Equals(a.TrimEnd('\\', '/'), b.TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase);
        }

        // Whether path lies below folder (not equal to it).
        private static bool IsInside(string path, string folder)
        {
            string f = folder.TrimEnd('\\', '/');
            return path.Length > f.Length + 1 && path.StartsWith(f, StringComparison.OrdinalIgnoreCase)
                && (path[f.Length] == '\\' || path[f.Length] == '/');
        }

        private string HashOf(string path)
        {
            try
            {
                using (var sha = SHA1.Create())
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var builder = new StringBuilder();
                    foreach (var b in sha.ComputeHash(stream))
                    {
                        builder.Append(b.ToString("x2"));
                    }
                    return builder.ToString();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
