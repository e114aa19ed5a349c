/*
 * Wraps a native disc playback component for one disc kind, chosen at construction, behind the
 * InternalPlaybackBase surface. Callers open a path, then drive playback, menus, navigation and
 * region checks through overrides that mostly forward to the component. The Can* queries read its
 * live state, so they reflect the moment they are asked. The component's state and navigation
 * events are subscribed in the constructor and turned into PlaybackEventCode values through
 * RaiseEvent, until Dispose detaches them and closes the component. Bookmarks are saved as
 * pipe-separated UTF-8 text and replayed only for the same media id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows.Input;
using NMPlaybackComponentLib;

namespace PlaybackLibrary
{
    /// <summary>
    /// Plays a DVD or Blu-ray through the native playback component (NMPlaybackComponentLib) and
    /// turns its state and navigation events into <see cref="PlaybackEventCode"/>s.
    /// </summary>
    internal sealed class DiscPlayback : InternalPlaybackBase
    {
        /// <summary>
        /// The single component instance holds all playback state; every member reads it directly
        /// rather than keeping its own copy, so values are current at each call.
        /// </summary>
        private readonly NMPlaybackComponent engine = new NMPlaybackComponent();
        /// <summary>
        /// Fixed at construction; it picks the kind string passed to Open and the kind Open
        /// requires the opened disc to have.
        /// </summary>
        private readonly MediaDiscType discType;

        public DiscPlayback(MediaDiscType discType)
        {
            this.discType = discType;
            // Both handlers stay attached from here on, so events can arrive from the first Open
            // onward; Dispose removes them.
            this.engine.StateChanged += OnEngineStateChanged;
            this.engine.NavigationEvent += OnEngineNavigationEvent;
        }

        /// <summary>
        /// Opens the disc; a path that holds no disc of the expected kind fails with
        /// InvalidDataException.
        /// </summary>
        public override void Open(string path)
        {
            // The second argument is "BD" for BluRay and "DVD" for any other disc type.
            this.engine.Open(path, this.discType == MediaDiscType.BluRay ? "BD" : "DVD");
            // Fails when no disc folder was found or when the component's Blu-ray flag disagrees
            // with the expected type, e.g. a DVD opened by a BluRay instance. The component is
            // closed before throwing, so a failed Open does not leave it open.
            if (this.engine.DiscFolder == null || this.engine.IsBluRay != (this.discType == MediaDiscType.BluRay))
            {
                this.engine.Close();
                throw new InvalidDataException("The source holds no " + this.discType + " disc.");
            }
        }

        public override void Play()
        {
            this.engine.Play();
        }

        public override void Pause()
        {
            this.engine.Pause();
        }

        public override void Stop()
        {
            this.engine.Stop();
        }

        public override void Eject()
        {
            this.engine.Eject();
        }

        public override TimeSpan Position
        {
            get { return this.engine.Position; }
            set { this.engine.Position = value; }
        }

        public override TimeSpan Duration
        {
            get { return this.engine.Duration; }
        }

        public override int CurrentTitleNumber
        {
            get { return this.engine.CurrentTitle; }
        }

        public override int CurrentChapterNumber
        {
            get { return this.engine.CurrentChapter; }
        }

        public override bool CanResume
        {
            get { return this.engine.CanResumeFromMenu; }
        }

        public override bool CanSelectRootMenu
        {
            // Unlike IsRootMenuExisting, this also requires a source path, so it is false while
            // SourcePath is null.
            get { return this.engine.SourcePath != null && this.engine.HasRootMenu; }
        }

        public override bool CanSelectTitleMenu
        {
            get { return this.engine.SourcePath != null && this.engine.HasTitleMenu; }
        }

        public override int ContentProtectSystemType
        {
            get { return this.engine.ProtectionType; }
        }

        public override IList<int> DriveRegionCodes
        {
            // A drive region of 0 yields an empty list; any other value becomes a one-element
            // list.
            get { return this.engine.DriveRegion == 0 ? new List<int>() : new List<int> { this.engine.DriveRegion }; }
        }

        public override IList<int> DiscRegionCodes
        {
            // A new list is built from the component's regions, so callers can change the result
            // without touching the component's list.
            get { return new List<int>(this.engine.DiscRegions); }
        }

        public override int DriveRegionCounter
        {
            get { return this.engine.DriveRegionChangesLeft; }
        }

        public override bool CanPause()
        {
            // Only the Playing state can pause; CanStop, by contrast, is true in every state
            // except Stopped.
            return this.engine.State == NMPC_PlaybackState.Playing;
        }

        public override bool CanStop()
        {
            return this.engine.State != NMPC_PlaybackState.Stopped;
        }

        public override bool CanSeek()
        {
            // Seeking, next, previous and angle changes are all gated on IsInTitle, so they are
            // refused while a menu shows or no title is current.
            return IsInTitle();
        }

        public override bool CanNext()
        {
            // Indexes are zero-based: at title index 1 of 3 titles and chapter index 3 of 4
            // chapters, 3+1<4 fails but 1+1<3 holds, so Next is allowed on the last chapter of any
            // title but the last.
            return IsInTitle()
                && (this.engine.CurrentChapter + 1 < this.engine.GetChapterCount(this.engine.CurrentTitle)
                    || this.engine.CurrentTitle + 1 < this.engine.TitleCount);
        }

        public override bool CanPrevious()
        {
            // Going back is refused only when both the chapter and the title are at index 0.
            return IsInTitle() && (this.engine.CurrentChapter > 0 || this.engine.CurrentTitle > 0);
        }

        // The component plays at normal speed only.
        public override bool CanForward()
        {
            return false;
        }

        public override bool CanBackward()
        {
            return false;
        }

        public override bool IsMenuActive()
        {
            return this.engine.IsMenuActive;
        }

        public override bool IsRootMenuExisting()
        {
            return this.engine.HasRootMenu;
        }

        public override bool IsTitleMenuExisting()
        {
            return this.engine.HasTitleMenu;
        }

        public override void GoToRootMenu()
        {
            this.engine.ShowMenu(NMPC_Menu.Root);
        }

        public override void GoToTitleMenu()
        {
            this.engine.ShowMenu(NMPC_Menu.Title);
        }

        public override void Resume()
        {
            this.engine.ResumeFromMenu();
        }

        public override void StillOff()
        {
            this.engine.StillOff();
        }

        public override void Next()
        {
            this.engine.NextChapter();
        }

        public override void Previous()
        {
            this.engine.PreviousChapter();
        }

        public override ICollectionView GetTitles()
        {
            // Returns null rather than an empty view when the disc reports no titles; GetAngles
            // does the same for angles.
            if (this.engine.TitleCount == 0)
            {
                return null;
            }
            List<TitleInfo> titles = new List<TitleInfo>();
            for (int title = 0; title < this.engine.TitleCount; title++)
            {
                // Chapter names run from 1 to n for display while their selection indexes stay
                // zero-based; a title with 3 chapters lists "1", "2", "3".
                List<string> chapters = Enumerable.Range(1, this.engine.GetChapterCount(title))
                    .Select(number => string.Format(CultureInfo.CurrentCulture, "{0}", number)).ToList();
                // Title names are one-based as well, so title index 0 is shown as "1".
                titles.Add(new TitleInfo(string.Format(CultureInfo.CurrentCulture, "{0}", title + 1), false, chapters));
            }
            // The component's current title index is handed to the view along with the list.
            return new ListCollectionView<TitleInfo>(titles, this.engine.CurrentTitle);
        }

        public override ICollectionView GetAngles()
        {
            if (this.engine.AngleCount == 0)
            {
                return null;
            }
            // Each angle keeps its zero-based number for SelectAngle but shows a one-based name,
            // so angle 0 is named "1".
            List<AngleInfo> angles = Enumerable.Range(0, this.engine.AngleCount)
                .Select(number => new AngleInfo(number, string.Format(CultureInfo.CurrentCulture, "{0}", number + 1))).ToList();
            return new ListCollectionView<AngleInfo>(angles, this.engine.SelectAngle);
        }

        public override bool CanSelectTitle(int index)
        {
            return index >= 0 && index < this.engine.TitleCount;
        }

        public override bool CanSelectChapter(int titleNumber, int chapterNumber)
        {
            // The chapter is checked against the chapter count of the requested title, not of the
            // current one.
            return CanSelectTitle(titleNumber) && chapterNumber >= 0 && chapterNumber < this.engine.GetChapterCount(titleNumber);
        }

        public override bool CanSelectAngle(int number)
        {
            return IsInTitle() && number >= 0 && number < this.engine.AngleCount;
        }

        public override bool SelectAngle(int number)
        {
            // Returns false instead of throwing when the number is out of range or no title is
            // playing.
            if (!CanSelectAngle(number))
            {
                return false;
            }
            this.engine.SelectAngle = number;
            return true;
        }

        public override void ImplementSelectionChange(int titleNumber, int chapterNumber, long position)
        {
            // Position is in ticks; negative values are clamped, so -5 becomes TimeSpan.Zero.
            this.engine.PlayTitle(titleNumber, chapterNumber, TimeSpan.FromTicks(Math.Max(0, position)));
        }

        /// <summary>
        /// A disc that allows every region plays anywhere; otherwise the drive's region must be
        /// one the disc allows (a drive with no region set plays none).
        /// </summary>
        public override bool ValidateRegionCode()
        {
            IList<int> discRegions = this.engine.DiscRegions;
            // A disc listing regions {2} passes on a drive set to 2 and fails on a drive set to 0;
            // an empty list, or one with eight entries, passes whatever the drive holds.
            return discRegions.Count == 0 || discRegions.Count == 8 || discRegions.Contains(this.engine.DriveRegion);
        }

        public override void ChangeRegionCode(int oldRegionCode, int newRegionCode)
        {
            this.engine.ChangeDriveRegion(oldRegionCode, newRegionCode);
        }

        /// <summary>
        /// A click in a menu activates it: back to the title the menu was called from, else the
        /// first title.
        /// </summary>
        public override void SendMouseEvent(MouseEventParameter args)
        {
            // A null argument, or any mouse event that is not a click, is ignored.
            if (args != null && args.IsClick)
            {
                ActivateMenu();
            }
        }

        public override void SendKeyboardEvent(bool isPressed, Key key)
        {
            // Only a press of Enter triggers activation; key releases and other keys do nothing.
            if (isPressed && key == Key.Enter)
            {
                ActivateMenu();
            }
        }

        public override string BookmarkGetMediaID()
        {
            return this.engine.MediaId;
        }

        /// <summary>
        /// Writes "media id|title|chapter|position ticks" as UTF-8.
        /// </summary>
        public override void BookmarkSerializeToStream(IStream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            // Numbers use the invariant culture, and the reader parses them with the same culture,
            // so bookmarks survive a locale change. Title 0, chapter 2 and 90 seconds give
            // "…|0|2|900000000".
            string text = string.Join("|", this.engine.MediaId, this.engine.CurrentTitle.ToString(CultureInfo.InvariantCulture),
                this.engine.CurrentChapter.ToString(CultureInfo.InvariantCulture), this.engine.Position.Ticks.ToString(CultureInfo.InvariantCulture));
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            // The whole buffer is written in one call; IntPtr.Zero asks for no count of bytes
            // written.
            stream.Write(bytes, bytes.Length, IntPtr.Zero);
        }

        /// <summary>
        /// Reads a bookmark of this disc and plays from where it was set.
        /// </summary>
        public override void BookmarkUnserializeFromStream(IStream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            // The entire stream is read before parsing, since the format carries no length prefix.
            byte[] bytes = ReadAll(stream);
            string[] parts = Encoding.UTF8.GetString(bytes).Split('|');
            int title;
            int chapter;
            long ticks;
            // Exactly four fields are required, and the last three must parse as integers; any
            // failure is reported as a damaged bookmark before the media id is compared.
            if (parts.Length != 4
                || !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out title)
                || !int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out chapter)
                || !long.TryParse(parts[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
            {
                throw new InvalidDataException("The bookmark is damaged.");
            }
            // String inequality here is ordinal and case-sensitive, so a bookmark replays only on
            // a disc reporting the identical id.
            if (parts[0] != this.engine.MediaId)
            {
                throw new InvalidDataException("The bookmark belongs to another disc.");
            }
            // A negative title, as written when CurrentTitle was below zero, passes every check
            // but starts no playback.
            if (title >= 0)
            {
                this.engine.PlayTitle(title, chapter, TimeSpan.FromTicks(ticks));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers are detached before Close, so events the component raises while closing
                // are not turned into playback events.
                this.engine.StateChanged -= OnEngineStateChanged;
                this.engine.NavigationEvent -= OnEngineNavigationEvent;
                this.engine.Close();
            }
            // The base class is disposed last, whether or not disposing is true.
            base.Dispose(disposing);
        }

        private bool IsInTitle()
        {
            // A CurrentTitle below zero means no title is current; a visible menu also counts as
            // being outside a title.
            return this.engine.CurrentTitle >= 0 && !this.engine.IsMenuActive;
        }

        private void ActivateMenu()
        {
            // Does nothing outside a menu, so clicks and Enter during playback have no effect.
            if (!this.engine.IsMenuActive)
            {
                return;
            }
            // Resuming takes priority; StillOff is the fallback when the component reports nothing
            // to resume.
            if (this.engine.CanResumeFromMenu)
            {
                this.engine.ResumeFromMenu();
            }
            else
            {
                this.engine.StillOff();
            }
        }

        private static byte[] ReadAll(IStream stream)
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                byte[] chunk = new byte[4096];
                // IStream.Read reports its byte count through a pointer, so one four-byte
                // unmanaged slot is allocated and reused for every chunk.
                IntPtr count = Marshal.AllocHGlobal(sizeof(int));
                try
                {
                    while (true)
                    {
                        // Reads up to 4096 bytes per call; the count written to the slot decides
                        // how many of them are kept.
                        stream.Read(chunk, chunk.Length, count);
                        int read = Marshal.ReadInt32(count);
                        // The loop ends only when a read reports zero bytes.
                        if (read <= 0)
                        {
                            break;
                        }
                        buffer.Write(chunk, 0, read);
                    }
                }
                finally
                {
                    // Freed in finally, so the slot is released even when Read throws.
                    Marshal.FreeHGlobal(count);
                }
                return buffer.ToArray();
            }
        }

        private void OnEngineStateChanged(object sender, EventArgs e)
        {
            // Every state other than Playing and Paused, Stopped included, is reported as Stop.
            switch (this.engine.State)
            {
                case NMPC_PlaybackState.Playing:
                    RaiseEvent(PlaybackEventCode.Play);
                    break;
                case NMPC_PlaybackState.Paused:
                    RaiseEvent(PlaybackEventCode.Pause);
                    break;
                default:
                    RaiseEvent(PlaybackEventCode.Stop);
                    break;
            }
        }

        private void OnEngineNavigationEvent(object sender, NMPC_EventArgs e)
        {
            // Only three navigation codes map one-to-one; every other component event becomes a
            // general SignalUpdate.
            switch (e.Code)
            {
                case NMPC_Event.TitleChanged:
                    RaiseEvent(PlaybackEventCode.TitleChanged);
                    break;
                case NMPC_Event.ChapterStart:
                    RaiseEvent(PlaybackEventCode.ChapterStart);
                    break;
                case NMPC_Event.Ejected:
                    RaiseEvent(PlaybackEventCode.Ejected);
                    break;
                default:
                    RaiseEvent(PlaybackEventCode.SignalUpdate);
                    break;
            }
        }
    }
}
