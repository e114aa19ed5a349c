// Stand-in for the folder scanner COM engine (CLSID 4D0BDEF2-D095-4AFB-ABED-DAC9238A33AD). It really scans: the
// user's library folders (when asked) and the drives of the kinds the settings allow, on a background thread,
// and finds every folder that directly holds at least the threshold number of files of the chosen kinds
// (documents, images, music, video, told by extension; files under 10 KB are skipped when small files are ignored).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace FolderScannerEngineLib
{
    [ComVisible(true)]
    [Guid("4D0BDEF2-D095-4AFB-ABED-DAC9238A33AD")]
    [ClassInterface(ClassInterfaceType.None)]
    public class PathScannerClass : PathScanner
    {
        private const long SmallFileSize = 10 * 1024;

        private static readonly string[] DocumentExtensions = { ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".pdf", ".txt", ".rtf", ".odt", ".ods", ".odp" };
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff", ".heic", ".raw", ".nef", ".cr2" };
        private static readonly string[] MusicExtensions = { ".mp3", ".wma", ".wav", ".flac", ".m4a", ".aac", ".ogg" };
        private static readonly string[] VideoExtensions = { ".mp4", ".avi", ".mkv", ".mov", ".wmv", ".mpg", ".mpeg", ".m4v", ".ts", ".m2ts" };

        private readonly object sync = new object();
        private _tagScanSetting setting;
        private int threshold = 1;
        private volatile bool stopRequested;
        private volatile int progress;
        private Thread worker;
        private List<string> found = new List<string>();

        public void InitializeEX(ref _tagScanSetting scanSetting)
        {
            lock (sync)
                setting = scanSetting;
        }

        public void SetNumMultimediaFileThreshold(int value)
        {
            lock (sync)
                threshold = Math.Max(1, value);
        }

        public void StartScanning()
        {
            StopScanning();
            lock (sync)
            {
                stopRequested = false;
                progress = 0;
                found = new List<string>();
                var roots = GetRoots(setting);
                var extensions = GetExtensions(setting);
                bool ignoreSmall = setting.bIgnoreSmallFiles != 0;
                int min = threshold;
                worker = new Thread(() => Scan(roots, extensions, ignoreSmall, min)) { IsBackground = true, Name = "PathScanner" };
                worker.Start();
            }
        }

        public void StopScanning()
        {
            Thread running;
            lock (sync)
            {
                running = worker;
                stopRequested = true;
            }
            if (running != null && running != Thread.CurrentThread)
                running.Join();
        }

        public bool IsScanning()
        {
            var running = worker;
            return running != null && running.IsAlive;
        }

        public int GetCurrentProgressValue()
        {
            return progress;
        }

        public string[] GetFoundMultimediaPaths()
        {
            lock (found)
                return found.ToArray();
        }

        private void Scan(List<string> roots, HashSet<string> extensions, bool ignoreSmall, int min)
        {
            if (extensions.Count > 0)
            {
                for (int i = 0; i < roots.Count && !stopRequested; i++)
                {
                    ScanFolder(roots[i], extensions, ignoreSmall, min);
                    progress = (i + 1) * 1000 / roots.Count;
                }
            }
            if (!stopRequested)
                progress = 1000;
        }

        private void ScanFolder(string root, HashSet<string> extensions, bool ignoreSmall, int min)
        {
            var pending = new Stack<string>();
            pending.Push(root);
            while (pending.Count > 0 && !stopRequested)
            {
                var folder = pending.Pop();
                try
                {
                    var info = new DirectoryInfo(folder);
                    int matching = info.EnumerateFiles().Count(f => extensions.Contains(f.Extension.ToLowerInvariant())
                                                                    && (!ignoreSmall || f.Length >= SmallFileSize));
                    if (matching >= min)
                    {
                        lock (found)
                        {
                            if (!found.Contains(folder, StringComparer.OrdinalIgnoreCase))
                                found.Add(folder);
                        }
                    }
                    foreach (var sub in info.EnumerateDirectories())
                    {
                        if ((sub.Attributes & (FileAttributes.Hidden | FileAttributes.System | FileAttributes.ReparsePoint)) == 0)
                            pending.Push(sub.FullName);
                    }
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (IOException)
                {
                }
            }
        }

        private static HashSet<string> GetExtensions(_tagScanSetting s)
        {
            var result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (s.bNeedScanDocument != 0) result.UnionWith(DocumentExtensions);
            if (s.bNeedScanImage != 0) result.UnionWith(ImageExtensions);
            if (s.bNeedScanMusic != 0) result.UnionWith(MusicExtensions);
            if (s.bNeedScanVideo != 0) result.UnionWith(VideoExtensions);
            return result;
        }

        private static List<string> GetRoots(_tagScanSetting s)
        {
            var roots = new List<string>();
            if (s.bAddWindowsLibrary != 0)
            {
                foreach (var special in new[] { Environment.SpecialFolder.MyDocuments, Environment.SpecialFolder.MyPictures,
                                                Environment.SpecialFolder.MyMusic, Environment.SpecialFolder.MyVideos })
                {
                    var path = Environment.GetFolderPath(special);
                    if (!string.IsNullOrEmpty(path) && Directory.Exists(path) && !roots.Contains(path, StringComparer.OrdinalIgnoreCase))
                        roots.Add(path);
                }
            }
            var systemRoot = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.Windows) ?? string.Empty);
            foreach (var drive in DriveInfo.GetDrives())
            {
                if (!drive.IsReady || string.Equals(drive.Name, systemRoot, StringComparison.OrdinalIgnoreCase))
                    continue;
                bool wanted = drive.DriveType == DriveType.Fixed
                              || (drive.DriveType == DriveType.Removable && (s.bScanRemovable != 0 || s.bScanRemovableHardDisc != 0))
                              || (drive.DriveType == DriveType.Network && s.bScanNetwork != 0);
                if (wanted)
                    roots.Add(drive.RootDirectory.FullName);
            }
            return roots;
        }
    }
}
