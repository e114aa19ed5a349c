// Stand-in for the native disc-to-device engine (coclass D2DController, CLSID EF085CA9-...): it
// reads the disc (see DiscSource), lists the devices (ready removable drives, the folders named by
// D2D_TARGET_FOLDERS / the D2DTargetFolders appSetting, ';'-separated, and local folder targets)
// and copies the selected titles into a device's folder, reporting progress by bytes.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using D2DCOM;

namespace D2DCOMEngine
{
    [ComVisible(true)]
    [Guid("EF085CA9-1935-4F42-AB0A-D6ADE63EC8EE")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_ID2DControllerEvents))]
    public class D2DControllerEngine : D2DController
    {
        private const int CopyBlockSize = 1 << 20;

        private readonly object _sync = new object();
        private readonly List<D2DSourceItemEngine> _items = new List<D2DSourceItemEngine>();
        private readonly List<D2DTargetEngine> _targets = new List<D2DTargetEngine>();
        private readonly List<D2DTargetEngine> _localTargets = new List<D2DTargetEngine>();
        private readonly ManualResetEvent _running = new ManualResetEvent(true);
        private volatile bool _cancel;
        private Thread _transfer;

        public event _ID2DControllerEvents_OnSourceDetectedEventHandler OnSourceDetected;
        public event _ID2DControllerEvents_OnSourceItemEventHandler OnSourceItem;
        public event _ID2DControllerEvents_OnFatalErrorEventHandler OnFatalError;
        public event _ID2DControllerEvents_OnProgressEventHandler OnProgress;
        public event _ID2DControllerEvents_OnTargetChangedEventHandler OnTargetChanged;
        public event _ID2DControllerEvents_OnMetadataArrivalEventHandler OnMetadataArrival;
        public event _ID2DControllerEvents_OnMetadataMismatchEventHandler OnMetadataMismatch;
        public event _ID2DControllerEvents_OnMetadataNoMatchEventHandler OnMetadataNoMatch;
        public event _ID2DControllerEvents_OnMetadataQueryStartEventHandler OnMetadataQueryStart;

        /// <summary>
        /// Reads the disc that is in (the source argument is not used: the engine finds the disc
        /// itself) and reports its kind, then each title. Nothing is reported while no disc is in.
        /// </summary>
        public void SetAndInitSource(D2DSource source)
        {
            var root = DiscSource.FindDisc();
            var titles = new List<SourceTitle>();
            lock (_sync)
                _items.Clear();
            if (root == null)
                return;
            var type = DiscSource.Read(root, titles);
            var items = titles.Select(t => new D2DSourceItemEngine(t)).ToList();
            lock (_sync)
                _items.AddRange(items);
            var detected = OnSourceDetected;
            if (detected != null)
                detected(type, 0);
            var itemHandler = OnSourceItem;
            if (type != SourceType.NOT_SUPPORTED && itemHandler != null)
            {
                foreach (var item in items)
                    itemHandler(item, items.Count);
            }
            // No album database here: an audio disc finds no match.
            var noMatch = OnMetadataNoMatch;
            if (type == SourceType.AUDIO && noMatch != null)
                noMatch();
        }

        public void SetAndInitSourceWithStream(IStream stream)
        {
            throw new NotSupportedException();
        }

        public void SetIgnoreSource(uint magic)
        {
        }

        public void Cancel()
        {
            CancelTranscode();
        }

        public void EnumerateTargets(TargetType type, out EnumD2DTarget ppenum)
        {
            Detect();
            lock (_sync)
                ppenum = new EnumD2DTargetEngine(_targets.Where(t => (t.Type & type) != 0).Cast<D2DTarget>().ToList());
        }

        /// <summary>Lists the devices again and reports those that came or went.</summary>
        public void ForceTargetDetection(TargetType type)
        {
            List<D2DTargetEngine> added, removed;
            lock (_sync)
            {
                var before = _targets.ToList();
                Detect();
                added = _targets.Where(t => !before.Contains(t)).ToList();
                removed = before.Where(t => !_targets.Contains(t)).ToList();
            }
            var handler = OnTargetChanged;
            if (handler == null)
                return;
            foreach (var t in removed.Where(t => (t.Type & type) != 0))
                handler(false, t);
            foreach (var t in added.Where(t => (t.Type & type) != 0))
                handler(true, t);
        }

        public void CreateLocalFolderTarget(string DisplayName, string Path, bool create, out D2DTarget pptarget)
        {
            if (create)
                Directory.CreateDirectory(Path);
            var target = new D2DTargetEngine(DisplayName, Path, TargetType.TT_LOCAL);
            lock (_sync)
            {
                _localTargets.Add(target);
                _targets.Add(target);
            }
            pptarget = target;
            var handler = OnTargetChanged;
            if (handler != null)
                handler(true, target);
        }

        /// <summary>A device came: the device list is read again.</summary>
        public void NotifyDeviceArrival(IntPtr bcData)
        {
            ForceTargetDetection(TargetType.TT_ALL);
        }

        public void ResetBrowseLocations()
        {
            lock (_sync)
            {
                _targets.RemoveAll(t => _localTargets.Contains(t));
                _localTargets.Clear();
            }
        }

        public void StartTranscode(D2DTarget target)
        {
            Start(new List<D2DTarget> { target });
        }

        public void CancelTranscode()
        {
            _cancel = true;
            _running.Set();
        }

        public void StartMultiTranscode(D2DTargetContainer container)
        {
            Start(((D2DTargetContainerEngine)container).Targets.ToList());
        }

        public void RestartOnError(D2DTarget target)
        {
            StartTranscode(target);
        }

        public void RestartOnErrorMulti(D2DTargetContainer container)
        {
            StartMultiTranscode(container);
        }

        public void PauseTranscoding()
        {
            _running.Reset();
        }

        public void ResumeTranscoding()
        {
            _running.Set();
        }

        /// <summary>
        /// The chosen album match names the titles: track n's title (less the characters a file
        /// name can't hold) becomes the output name of the disc's n-th title.
        /// </summary>
        public void SelectMatch(IDiskInfo diskInfo)
        {
            lock (_sync)
            {
                foreach (var track in diskInfo.Tracks.OfType<ITrackInfo>().Where(t => t.Number >= 1 && t.Number <= _items.Count))
                    _items[track.Number - 1].SetOutputName(string.Concat(track.title.Split(Path.GetInvalidFileNameChars())));
            }
        }

        private void Detect()
        {
            var found = DriveInfo.GetDrives()
                .Where(d => d.DriveType == DriveType.Removable && d.IsReady)
                .Select(d => Tuple.Create(string.IsNullOrEmpty(d.VolumeLabel) ? d.Name : d.VolumeLabel, d.RootDirectory.FullName, TargetType.TT_WPD))
                .ToList();
            var folders = Environment.GetEnvironmentVariable("D2D_TARGET_FOLDERS");
            if (string.IsNullOrEmpty(folders))
                folders = ConfigurationManager.AppSettings["D2DTargetFolders"];
            foreach (var folder in (folders ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Where(Directory.Exists))
                found.Add(Tuple.Create(Path.GetFileName(folder.TrimEnd('\\', '/')), folder, TargetType.TT_LOCAL));
            lock (_sync)
            {
                _targets.RemoveAll(t => !_localTargets.Contains(t) && !found.Any(f => f.Item2 == t.Path));
                foreach (var f in found.Where(f => !_targets.Any(t => t.Path == f.Item2)))
                    _targets.Add(new D2DTargetEngine(f.Item1, f.Item2, f.Item3));
            }
        }

        private void Start(List<D2DTarget> targets)
        {
            List<D2DSourceItemEngine> selected;
            lock (_sync)
                selected = _items.Where(i => i.IsSelected).ToList();
            _cancel = false;
            _running.Set();
            _transfer = new Thread(() => Copy(selected, targets.Cast<D2DTargetEngine>().ToList())) { IsBackground = true };
            _transfer.Start();
        }

        /// <summary>
        /// Copies each selected title's files into &lt;device folder&gt;\&lt;output name&gt;, reporting the
        /// share of all bytes done (0 to 1) after each block, and 1 at the end.
        /// </summary>
        private void Copy(List<D2DSourceItemEngine> items, List<D2DTargetEngine> targets)
        {
            long total = items.Sum(i => i.Size) * targets.Count;
            long done = 0;
            var started = DateTime.UtcNow;
            var buffer = new byte[CopyBlockSize];
            foreach (var target in targets)
            {
                if (!Directory.Exists(target.Path))
                {
                    Fail(ErrorCode.ERRCODE_TARGET_PATH_NOT_EXIST);
                    return;
                }
                var free = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(target.Path))).AvailableFreeSpace;
                if (free < items.Sum(i => i.Size))
                {
                    Fail(ErrorCode.ERRCODE_TARGET_FULL);
                    return;
                }
                for (int index = 0; index < items.Count; index++)
                {
                    var item = items[index];
                    long itemSize = Math.Max(1, item.Size), itemDone = 0;
                    var folder = Path.Combine(target.Path, item.OutputName);
                    try
                    {
                        Directory.CreateDirectory(folder);
                        foreach (var file in item.Title.Files)
                        {
                            using (var input = File.OpenRead(file))
                            using (var output = File.Create(Path.Combine(folder, Path.GetFileName(file))))
                            {
                                int read;
                                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    _running.WaitOne();
                                    if (_cancel)
                                    {
                                        Fail(ErrorCode.ERRCODE_CANCELLED);
                                        return;
                                    }
                                    output.Write(buffer, 0, read);
                                    done += read;
                                    itemDone += read;
                                    Report(total, done, started, index, (float)itemDone / itemSize);
                                }
                            }
                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                        Fail(ErrorCode.ERRCODE_TARGET_NOT_ACCESSIBLE);
                        return;
                    }
                    catch (IOException)
                    {
                        Fail(ErrorCode.ERRCODE_FAILED);
                        return;
                    }
                }
            }
            var handler = OnProgress;
            if (handler != null)
                handler(1f, new ProgressDetail(Math.Max(0, items.Count - 1), 1f, 0));
        }

        private void Report(long total, long done, DateTime started, int item, float itemProgress)
        {
            var handler = OnProgress;
            if (handler == null || total == 0 || done >= total)
                return;
            double elapsed = (DateTime.UtcNow - started).TotalSeconds;
            int remaining = done > 0 ? (int)(elapsed * (total - done) / done) : 0;
            handler((float)done / total, new ProgressDetail(item, itemProgress, remaining));
        }

        private void Fail(ErrorCode code)
        {
            var handler = OnFatalError;
            if (handler != null)
                handler(code);
        }
    }
}
