// Stand-in for the native playback component (NMPlaybackComponentLib). Nothing is decoded or
// rendered: a source opens when its file or folder exists; the position runs with the clock while
// playing and stops at the duration, which ffprobe reads (through FFMpegCore) from a file, or for a
// DVD from the playing title's VOBs (before playback, the title the item selector names); it is
// unknown (zero) for a Blu-ray or what ffprobe can't read, so a playback with no duration runs until
// it is paused or stopped. Audio and subtitle selection is kept.
// A DVD (a VIDEO_TS folder, or VIDEO_TS.IFO) or a Blu-ray (a BDMV folder) is navigated over its
// files: DVD titles are the title sets VTS_nn_0.IFO with one chapter per VTS_nn_k.VOB, the region
// mask is read from VIDEO_TS.IFO; Blu-ray titles are BDMV/STREAM/*.m2ts with one chapter each.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace NMPlaybackComponentLib
{
    public enum NMPC_PlaybackState
    {
        Stopped = 0,
        Playing = 1,
        Paused = 2
    }

    public enum NMPC_Event
    {
        TitleChanged,
        ChapterStart,
        MenuChanged,
        RegionChanged,
        Ejected
    }

    public enum NMPC_Menu
    {
        Root,
        Title
    }

    public class NMPC_EventArgs : EventArgs
    {
        public NMPC_EventArgs(NMPC_Event code)
        {
            Code = code;
        }

        public NMPC_Event Code { get; private set; }
    }

    public class NMPlaybackComponent : INMPCBDItemSelector
    {
        // The drive's region setting (0: not set yet) and the changes it still allows, as an RPC-2
        // drive keeps them.
        private static int _driveRegion;
        private static int _driveRegionChangesLeft = 5;

        private readonly List<int> _chapterCounts = new List<int>();
        private readonly List<string[]> _titleVobs = new List<string[]>();
        private readonly List<int> _discRegions = new List<int>();
        private TimeSpan _menuReturnPosition;
        private int _menuReturnTitle = -1;
        private int _menuReturnChapter = -1;

        public event EventHandler<NMPC_EventArgs> NavigationEvent;

        private readonly Stopwatch _clock = new Stopwatch();
        private TimeSpan _startPosition;

        public event EventHandler StateChanged;

        public string SourcePath { get; private set; }

        public string SourceType { get; private set; }

        public NMPC_PlaybackState State { get; private set; }

        public TimeSpan Duration { get; private set; }

        public int Rotation { get; set; }

        public int VideoLanguage { get; private set; }

        public int Subtitle { get; private set; }

        public int SelectTitle { get; set; }

        public int SelectAngle { get; set; }

        public int SelectAudioStream { get; set; }

        public TimeSpan Position
        {
            get
            {
                TimeSpan position = _startPosition + _clock.Elapsed;
                return Duration > TimeSpan.Zero && position > Duration ? Duration : position;
            }
            set
            {
                _startPosition = value < TimeSpan.Zero ? TimeSpan.Zero : value;
                if (_clock.IsRunning)
                    _clock.Restart();
                else
                    _clock.Reset();
            }
        }

        /// <summary>
        /// Opens the source; a path that names no file or folder fails with FileNotFoundException.
        /// </summary>
        public void Open(string path, string sourceType)
        {
            if (!File.Exists(path) && !Directory.Exists(path))
                throw new FileNotFoundException("The source can't be opened.", path);
            SourcePath = path;
            SourceType = sourceType;
            Position = TimeSpan.Zero;
            ScanDisc(path);
            Duration = File.Exists(path) ? ProbeDuration(path) : TitleLength(SelectTitle);
        }

        /// <summary>The file's length as ffprobe reads it; zero where ffprobe is absent or can't read the file.</summary>
        private static TimeSpan ProbeDuration(string path)
        {
            try
            {
                return FFMpegCore.FFProbe.Analyse(path).Duration;
            }
            catch (Exception)
            {
                return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// A DVD title's length, from its first VOB's start to its last VOB's end as ffprobe reads
        /// them (as the transcoder reads a title); zero for no such title or where ffprobe can't read them.
        /// </summary>
        private TimeSpan TitleLength(int title)
        {
            if (title < 0 || title >= _titleVobs.Count || _titleVobs[title].Length == 0)
                return TimeSpan.Zero;
            string[] vobs = _titleVobs[title];
            try
            {
                var first = FFMpegCore.FFProbe.Analyse(vobs[0]);
                var last = vobs.Length == 1 ? first : FFMpegCore.FFProbe.Analyse(vobs[vobs.Length - 1]);
                return last.Format.StartTime + last.Duration - first.Format.StartTime;
            }
            catch (Exception)
            {
                return TimeSpan.Zero;
            }
        }

        /// <summary>The disc's folder (VIDEO_TS or BDMV) when the source is a disc, else null.</summary>
        public string DiscFolder { get; private set; }

        public bool IsBluRay { get; private set; }

        public int TitleCount
        {
            get { return _chapterCounts.Count; }
        }

        public int CurrentTitle { get; private set; }

        public int CurrentChapter { get; private set; }

        public bool IsMenuActive { get; private set; }

        public bool HasRootMenu { get; private set; }

        public bool HasTitleMenu { get; private set; }

        /// <summary>Number of angles of the current title; the files hold no multi-angle blocks, so 1.</summary>
        public int AngleCount
        {
            get { return CurrentTitle >= 0 ? 1 : 0; }
        }

        /// <summary>The regions the disc allows (1-8); empty for a disc without region mask.</summary>
        public IList<int> DiscRegions
        {
            get { return _discRegions.AsReadOnly(); }
        }

        public int DriveRegion
        {
            get { return _driveRegion; }
        }

        public int DriveRegionChangesLeft
        {
            get { return _driveRegionChangesLeft; }
        }

        /// <summary>0: none, 2: AACS (the disc holds an AACS folder).</summary>
        public int ProtectionType { get; private set; }

        /// <summary>An identity of the disc computed from its navigation files' names and sizes.</summary>
        public string MediaId { get; private set; }

        public int GetChapterCount(int title)
        {
            return title >= 0 && title < _chapterCounts.Count ? _chapterCounts[title] : 0;
        }

        /// <summary>Starts the title at the chapter (or at the position when the chapter is -1).</summary>
        public void PlayTitle(int title, int chapter, TimeSpan position)
        {
            if (title < 0 || title >= _chapterCounts.Count)
                throw new ArgumentOutOfRangeException("title");
            if (chapter >= _chapterCounts[title])
                throw new ArgumentOutOfRangeException("chapter");
            bool titleChanged = title != CurrentTitle;
            bool menuLeft = IsMenuActive;
            CurrentTitle = title;
            if (titleChanged)
                Duration = TitleLength(title);
            CurrentChapter = chapter < 0 ? 0 : chapter;
            IsMenuActive = false;
            Position = position < TimeSpan.Zero ? TimeSpan.Zero : position;
            if (menuLeft)
                Raise(NMPC_Event.MenuChanged);
            if (titleChanged)
                Raise(NMPC_Event.TitleChanged);
            Raise(NMPC_Event.ChapterStart);
            Play();
        }

        /// <summary>Goes to the next chapter, or the first chapter of the next title.</summary>
        public bool NextChapter()
        {
            if (CurrentTitle < 0 || IsMenuActive)
                return false;
            if (CurrentChapter + 1 < _chapterCounts[CurrentTitle])
            {
                PlayTitle(CurrentTitle, CurrentChapter + 1, TimeSpan.Zero);
                return true;
            }
            if (CurrentTitle + 1 < _chapterCounts.Count)
            {
                PlayTitle(CurrentTitle + 1, 0, TimeSpan.Zero);
                return true;
            }
            return false;
        }

        /// <summary>Goes to the previous chapter, or the last chapter of the previous title.</summary>
        public bool PreviousChapter()
        {
            if (CurrentTitle < 0 || IsMenuActive)
                return false;
            if (CurrentChapter > 0)
            {
                PlayTitle(CurrentTitle, CurrentChapter - 1, TimeSpan.Zero);
                return true;
            }
            if (CurrentTitle > 0)
            {
                PlayTitle(CurrentTitle - 1, _chapterCounts[CurrentTitle - 1] - 1, TimeSpan.Zero);
                return true;
            }
            return false;
        }

        public void ShowMenu(NMPC_Menu menu)
        {
            if (!(menu == NMPC_Menu.Root ? HasRootMenu : HasTitleMenu))
                throw new InvalidOperationException("The disc has no such menu.");
            if (!IsMenuActive && CurrentTitle >= 0)
            {
                _menuReturnTitle = CurrentTitle;
                _menuReturnChapter = CurrentChapter;
                _menuReturnPosition = Position;
            }
            IsMenuActive = true;
            bool titleChanged = CurrentTitle != -1;
            CurrentTitle = -1;
            CurrentChapter = -1;
            Position = TimeSpan.Zero;
            Raise(NMPC_Event.MenuChanged);
            if (titleChanged)
                Raise(NMPC_Event.TitleChanged);
        }

        /// <summary>True when a menu was entered from a title, which Resume goes back to.</summary>
        public bool CanResumeFromMenu
        {
            get { return IsMenuActive && _menuReturnTitle >= 0; }
        }

        public void ResumeFromMenu()
        {
            if (!CanResumeFromMenu)
                throw new InvalidOperationException("There is nothing to resume.");
            PlayTitle(_menuReturnTitle, _menuReturnChapter, _menuReturnPosition);
        }

        /// <summary>Ends a still (a menu waiting on a picture): the first title starts.</summary>
        public void StillOff()
        {
            if (IsMenuActive && _chapterCounts.Count > 0)
                PlayTitle(0, 0, TimeSpan.Zero);
        }

        public void ChangeDriveRegion(int oldRegion, int newRegion)
        {
            if (oldRegion != _driveRegion)
                throw new ArgumentException("The drive is not set to that region.", "oldRegion");
            if (newRegion < 1 || newRegion > 8)
                throw new ArgumentOutOfRangeException("newRegion");
            if (_driveRegionChangesLeft == 0)
                throw new InvalidOperationException("The drive allows no more region changes.");
            if (newRegion == _driveRegion)
                return;
            _driveRegion = newRegion;
            _driveRegionChangesLeft--;
            Raise(NMPC_Event.RegionChanged);
        }

        /// <summary>The source goes away as when the disc is ejected.</summary>
        public void Eject()
        {
            Close();
            Raise(NMPC_Event.Ejected);
        }

        private void ScanDisc(string path)
        {
            _chapterCounts.Clear();
            _titleVobs.Clear();
            _discRegions.Clear();
            CurrentTitle = -1;
            CurrentChapter = -1;
            IsMenuActive = false;
            HasRootMenu = false;
            HasTitleMenu = false;
            ProtectionType = 0;
            _menuReturnTitle = -1;
            DiscFolder = FindDiscFolder(path, "VIDEO_TS");
            IsBluRay = false;
            if (DiscFolder != null)
            {
                foreach (string ifo in Directory.GetFiles(DiscFolder, "VTS_??_0.IFO").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                {
                    string set = Path.GetFileName(ifo).Substring(0, 7);
                    string[] vobs = Directory.GetFiles(DiscFolder, set + "?.VOB").Where(f => !f.EndsWith("_0.VOB", StringComparison.OrdinalIgnoreCase))
                        .OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToArray();
                    _chapterCounts.Add(Math.Max(1, vobs.Length));
                    _titleVobs.Add(vobs);
                    if (File.Exists(Path.Combine(DiscFolder, set + "0.VOB")))
                        HasRootMenu = true;
                }
                HasTitleMenu = File.Exists(Path.Combine(DiscFolder, "VIDEO_TS.VOB"));
                ReadRegionMask(Path.Combine(DiscFolder, "VIDEO_TS.IFO"));
            }
            else
            {
                DiscFolder = FindDiscFolder(path, "BDMV");
                if (DiscFolder != null)
                {
                    IsBluRay = true;
                    string streams = Path.Combine(DiscFolder, "STREAM");
                    if (Directory.Exists(streams))
                        _chapterCounts.AddRange(Directory.GetFiles(streams, "*.m2ts").Select(f => 1));
                    HasTitleMenu = HasRootMenu = File.Exists(Path.Combine(DiscFolder, "index.bdmv"));
                    if (Directory.Exists(Path.Combine(Path.GetDirectoryName(DiscFolder), "AACS")))
                        ProtectionType = 2;
                }
            }
            MediaId = DiscFolder == null ? null : ComputeMediaId(DiscFolder);
        }

        private static string FindDiscFolder(string path, string name)
        {
            if (File.Exists(path))
                path = Path.GetDirectoryName(path);
            if (string.Equals(Path.GetFileName(path.TrimEnd('\\', '/')), name, StringComparison.OrdinalIgnoreCase))
                return path;
            string inner = Path.Combine(path, name);
            return Directory.Exists(inner) ? inner : null;
        }

        // VIDEO_TS.IFO: the VMG category at 0x22; its byte 0x23 is the region mask, a set bit
        // forbidding the region (bit 0: region 1).
        private void ReadRegionMask(string vmgIfo)
        {
            if (!File.Exists(vmgIfo))
                return;
            byte[] header = new byte[0x24];
            using (FileStream fs = File.OpenRead(vmgIfo))
            {
                if (fs.Read(header, 0, header.Length) < header.Length)
                    return;
            }
            for (int region = 1; region <= 8; region++)
            {
                if ((header[0x23] & (1 << (region - 1))) == 0)
                    _discRegions.Add(region);
            }
        }

        private static string ComputeMediaId(string discFolder)
        {
            var text = new StringBuilder();
            foreach (string file in Directory.GetFiles(discFolder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                text.Append(file.Substring(discFolder.Length).ToUpperInvariant()).Append(':').Append(new FileInfo(file).Length).Append(';');
            }
            using (SHA1 sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text.ToString()));
                return BitConverter.ToString(hash, 0, 8).Replace("-", "");
            }
        }

        private void Raise(NMPC_Event code)
        {
            var handler = NavigationEvent;
            if (handler != null)
                handler(this, new NMPC_EventArgs(code));
        }

        public void Play()
        {
            if (SourcePath == null)
                throw new InvalidOperationException("No source is open.");
            if (CurrentTitle < 0 && !IsMenuActive && _chapterCounts.Count > 0)
            {
                // A disc starts at the title the item selector names.
                PlayTitle(SelectTitle, 0, TimeSpan.Zero);
                return;
            }
            _clock.Start();
            SetState(NMPC_PlaybackState.Playing);
        }

        public void Pause()
        {
            if (SourcePath == null)
                return;
            _startPosition = Position;
            _clock.Reset();
            SetState(NMPC_PlaybackState.Paused);
        }

        public void Stop()
        {
            _clock.Reset();
            _startPosition = TimeSpan.Zero;
            SetState(NMPC_PlaybackState.Stopped);
        }

        public void Close()
        {
            Stop();
            SourcePath = null;
        }

        public void BeginSelectVideoLanguage(int index)
        {
            VideoLanguage = index;
        }

        public bool TrySelectVideoLanguage(int index)
        {
            if (index < 0)
                return false;
            VideoLanguage = index;
            return true;
        }

        public void SelectSubtitle(int index)
        {
            Subtitle = index;
        }

        private void SetState(NMPC_PlaybackState state)
        {
            if (State == state)
                return;
            State = state;
            var handler = StateChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
