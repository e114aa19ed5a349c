/*
 * Tracks which disc or file is loaded and forwards disc navigation, menu, angle, region-code and
 * bookmark requests to the current InternalPlaybackBase player, turning its events into bindable
 * property values. SetPlaybackUri records a drive letter, volume label and local path, and
 * IsMediaInUseOrInvalid compares a new URI against them the same way to decide whether the media
 * is already open. Commands from callers are wrapped in delegates and run through
 * Playback_BeginInvoke or Playback_Invoke, while OnEvent reacts to player events by refreshing
 * state through SetPlaybackControlState, OnTitleChanged, OnChapterStart and LoadAngles. Bookmarks
 * are serialized per media ID into files under the media library folder, and the in-memory
 * bookmark list is guarded by one lock object.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Resources;
using Elnolin.Features.Playback;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace PlaybackLibrary
{
    /// <summary>
    /// Provides media playback service.
    /// </summary>
    public class DiscPlayer : PlaybackBuilder
    {
        /// <summary>
        /// Shared empty lists used as reset values for Titles and Angles; both setters compare
        /// contents with EqualAll, so assigning these when the list is already empty raises no
        /// change notification.
        /// </summary>
        private static readonly ReadOnlyCollection<TitleInfo> EmptyTitles = new ReadOnlyCollection<TitleInfo>(new List<TitleInfo>());
        private static readonly ReadOnlyCollection<AngleInfo> EmptyAngle = new ReadOnlyCollection<AngleInfo>(new List<AngleInfo>());

        /// <summary>
        /// Identity of the loaded media, written by SetPlaybackUri and compared by
        /// IsMediaInUseOrInvalid; all three are blanked together after a successful eject, a failed
        /// region check or a terminating reset, so a blanked state never matches a real drive name.
        /// </summary>
        private string currentVolumeLabel;
        private string currentDriveLetter;
        private string currentPath;
        /// <summary>
        /// The counter and timer are only cleared in this class, together with IsTransiting, when
        /// the current player is disposed.
        /// </summary>
        private int transitionCounter;
        private DispatcherTimer transitionTimer;

        /// <summary>
        /// Combined into the bookmark folder name by GetBookmarkPath when the library folder is the
        /// plain per-user application data folder.
        /// </summary>
        public const int GenerationId = 2025;

        /// <summary>
        /// Lock used by DeleteBookmark and ClearAllBookmarks so that releasing COM streams and
        /// changing the bookmarks list cannot interleave.
        /// </summary>
        private object SyncObject
        {
            get { return syncObject; }
        }

        private readonly object syncObject = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="DiscPlayer"/> class.
        /// </summary>
        /// <param name="type">The render target type.</param>
        public DiscPlayer(RenderingTargetType type)
            : base(type)
        {
            // Starts at one second; callers may replace it through the public setter.
            LazyTransitionSkip = TimeSpan.FromMilliseconds(1000);
        }

        protected override void OnEjectCompleted(EjectCompletedEventArgs e)
        {
            // The base handler is never reached with a null argument.
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // Only a successful eject forgets the media identity, so IsMediaInUseOrInvalid stops
            // matching the removed disc; after a failed eject the disc still counts as loaded.
            if (e.IsSuccessful)
            {
                this.currentPath = "";
                this.currentDriveLetter = "";
                this.currentVolumeLabel = "";
            }
            base.OnEjectCompleted(e);
        }

        protected override void DoStart()
        {
            // The base start runs first, then titles load before angles; LoadTitles sets
            // CurrentTitleNumber from the title view's current position.
            base.DoStart();

            LoadTitles();
            LoadAngles();

            InternalPlaybackBase player = this.CurrentPlayer;
            // With no player the two menu flags keep whatever values they had before.
            if (player != null)
            {
                this.IsRootMenuExisting = player.IsRootMenuExisting();
                this.IsTitleMenuExisting = player.IsTitleMenuExisting();
            }
        }

        protected override void SetupFinalized()
        {
            base.SetupFinalized();

            // The region check runs only after setup succeeded, so an earlier error code is never
            // overwritten with RegionCodeError.
            if (this.ErrorCode == PlaybackErrorCode.Success)
            {
                DriveInfo driveInfo = null;
                try
                {
                    // DriveInfo accepts only a drive letter or a root such as D:\; any deeper path
                    // throws ArgumentException, leaving driveInfo null so the region check below
                    // is skipped for that source.
                    driveInfo = new DriveInfo(this.currentPath);
                }
                catch (ArgumentException)
                {
                    // NOTE: If the playback URI is a file-path to VIDEO_TS.IFO,
                    // we should not pass it to DriveInfo constructor.
                }
                // Region codes are validated only for optical drives; ValidateRegionCode returns
                // false when there is no current player, so an optical source with no player also
                // ends in RegionCodeError.
                if (driveInfo != null
                    && (driveInfo.DriveType == DriveType.CDRom)
                    && !ValidateRegionCode())
                {
                    // Clearing the identity means a retry with the same disc is not reported as
                    // already in use by IsMediaInUseOrInvalid.
                    this.currentPath = "";
                    this.currentDriveLetter = "";
                    this.currentVolumeLabel = "";
                    this.ErrorCode = PlaybackErrorCode.RegionCodeError;
                }
            }
        }

        protected override void OnDisposingCurrentPlayer()
        {
            base.OnDisposingCurrentPlayer();

            // The timer is stopped before its reference is dropped so it cannot tick against the
            // next player.
            if (this.transitionTimer != null)
            {
                this.transitionTimer.Stop();
                this.transitionTimer = null;
            }

            // Interlocked makes the reset an atomic write even if another thread touches the
            // counter.
            Interlocked.Exchange(ref this.transitionCounter, 0);
            this.IsTransiting = false;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool IsMediaInUseOrInvalid(Uri uri, MediaDiscType sourceType)
        {
            // EllemexMediaHome doesn't check the source type.
            // This kind of design is to trick users to insert the same disc
            // and therefore playback DVD is allowed.
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            // Returns true when the URI resolves to the same drive letter, label and path that
            // SetPlaybackUri last stored, and also when an unexpected failure occurs; false means
            // the caller may treat the media as new.
            try
            {
                string driveLetter;
                string driveVolumeLabel;
                try
                {
                    // Label rule, kept identical to SetPlaybackUri: an optical drive uses its
                    // volume label, or an empty string while no disc is ready; any other drive
                    // uses the full local path as the label.
                    DriveInfo driveInfo = new DriveInfo(uri.LocalPath);
                    if (driveInfo != null && driveInfo.DriveType == DriveType.CDRom)
                    {
                        if (driveInfo.IsReady)
                        {
                            driveVolumeLabel = driveInfo.VolumeLabel;
                        }
                        else
                        {
                            driveVolumeLabel = "";
                        }
                    }
                    else
                    {
                        driveVolumeLabel = uri.LocalPath;
                    }
                    // Name is the root form, for example D:\ for the URI D:\, which is the form
                    // SetPlaybackUri stores.
                    driveLetter = driveInfo.Name;
                }
                catch (ArgumentException)
                {
                    // NOTE: If the uri is not a device path, but a file path,
                    // we should pass the file path into drive letter.
                    driveVolumeLabel = uri.LocalPath;
                    // Example: C:\movies\VIDEO_TS.IFO is not a drive root, so both letter and
                    // label become that path and match only if the same file was opened last.
                    driveLetter = uri.LocalPath;
                }

                // NOTE: Code optimization.
                // Drive letter identifies the same disc.
                // Volume label identifies drive letter re-assignment.
                // <example>
                // If currently playing back from the drive D:\ which contains a DVD-ROM titled DVD1234,
                // the Uri will be D:\.
                // If the drive letter is changed between E: and D:, the drive letter hence artificially creates the Uri E:\.
                // On the other hand, the volume label, DVD1234, remains the same.
                // </example>
                if (driveLetter == this.currentDriveLetter
                    && driveVolumeLabel == this.currentVolumeLabel
                    && this.currentPath != null
                    && this.currentPath == uri.LocalPath)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any other failure is traced, recorded as IOException and reported as in use or
                // invalid, so the caller does not proceed with a media source it could not
                // inspect.
                MHStackTrace.Instance.Trace(ex);
                this.ErrorCode = PlaybackErrorCode.IOException;
                return true;
            }
            return false;
        }

        protected override void SetPlaybackUri(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            // Must derive letter and label exactly as IsMediaInUseOrInvalid does, or the same
            // media would never compare equal there; change both methods together.
            DriveInfo driveInfo = null;
            try
            {
                driveInfo = new DriveInfo(uri.LocalPath);
                // The drive letter is stored before the drive type is read, so a path rejected by
                // DriveInfo still gets its full path as the letter in the catch below.
                this.currentDriveLetter = driveInfo.Name;
            }
            catch (ArgumentException)
            {
                // NOTE: If the uri is not a device path, but a file path,
                // we should pass the file path into drive letter.
                this.currentDriveLetter = uri.LocalPath;
            }
            if (driveInfo != null && (driveInfo.DriveType == DriveType.CDRom))
            {
                // A drive that is not ready stores an empty label, which matches a later check
                // only if that drive is still not ready then.
                if (driveInfo.IsReady)
                {
                    this.currentVolumeLabel = driveInfo.VolumeLabel;
                }
                else
                {
                    this.currentVolumeLabel = "";
                }
            }
            else
            {
                this.currentVolumeLabel = uri.LocalPath;
            }
            // The raw local path is stored last; it is the third value IsMediaInUseOrInvalid
            // requires to match.
            this.currentPath = uri.LocalPath;
        }

        protected override void ResetPlayback(bool isTerminated)
        {
            // Only a terminating reset clears identity, titles, angles and durations; a
            // non-terminating reset keeps them and only the base reset runs. -1 marks no current
            // angle, title or chapter.
            if (isTerminated)
            {
                this.currentDriveLetter = "";
                this.currentVolumeLabel = "";
                this.currentPath = "";
                this.Angles = EmptyAngle;
                this.CurrentAngleIndex = -1;
                this.Titles = EmptyTitles;
                this.CurrentTitleNumber = -1;
                this.CurrentChapterNumber = -1;
                this.IsMenuActive = false;
                this.TitleDuration = TimeSpan.FromSeconds(0);
                this.ChapterDuration = TimeSpan.FromSeconds(0);
            }

            // Base reset runs after the local fields are cleared.
            base.ResetPlayback(isTerminated);
        }

        /// <summary>
        /// Gets or sets the lazy transition skip.
        /// </summary>
        /// <value>The lazy transition skip.</value>
        public TimeSpan LazyTransitionSkip
        {
            get;
            set;
        }

        protected override void OnEvent(PlaybackEventCode code)
        {
            // The player is read once so every branch below works with the same instance even if
            // CurrentPlayer changes meanwhile.
            InternalPlaybackBase player = this.CurrentPlayer;
            switch (code)
            {
                case PlaybackEventCode.Complete:
                    // Complete and Stop both leave the state at Stop; only Play also refreshes the
                    // control flags from the player.
                    this.PlayState = MediaPlayerState.Stop;
                    break;
                case PlaybackEventCode.Stop:
                    this.PlayState = MediaPlayerState.Stop;
                    break;
                case PlaybackEventCode.Pause:
                    this.PlayState = MediaPlayerState.Pausing;
                    break;
                case PlaybackEventCode.Play:
                    this.PlayState = MediaPlayerState.Playing;
                    SetPlaybackControlState();
                    break;
                case PlaybackEventCode.ErrorRead:
                // Read errors and unknown errors both map to UnknownError and stop playback with
                // the same flag used for copy protection and eject.
                case PlaybackEventCode.ErrorUnknown:
                    this.PlayState = MediaPlayerState.Stop;
                    this.ErrorCode = PlaybackErrorCode.UnknownError;
                    DoStopCurrentPlayback(true);
                    break;
                case PlaybackEventCode.CopyProtection:
                    this.PlayState = MediaPlayerState.Stop;
                    this.ErrorCode = PlaybackErrorCode.CopyProtected;
                    DoStopCurrentPlayback(true);
                    // The message box is queued on the application dispatcher instead of shown
                    // here, so this handler returns at once and the dialog is created on the UI
                    // thread, parented to the active window.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        MessageBox.Show(
                            Application.Current.FindActiveWindow(),
                            Strings.IDS_CPRM_NOT_SUPPORTED,
                            Strings.IDS_APP_TITLE)));
                    break;
                case PlaybackEventCode.CPRMLicenseDialog:
                    OnCPRMLicenseDialogOpened();
                    break;
                case PlaybackEventCode.TitleChanged:
                    // CurrentTitleNumber is reported again here even though its setter already
                    // reports on change, so listeners are notified even when the title number
                    // stays the same.
                    OnTitleChanged();
                    BeginReportPropertyChanged("CurrentTitleNumber");
                    if (player != null)
                    {
                        this.CanResume = player.CanResume;
                    }
                    break;
                case PlaybackEventCode.ChapterStart:
                    // Same pattern as TitleChanged: the chapter number is re-reported even when
                    // unchanged.
                    OnChapterStart();
                    BeginReportPropertyChanged("CurrentChapterNumber");
                    break;
                case PlaybackEventCode.SignalUpdate:
                    SetPlaybackControlState();
                    break;
                case PlaybackEventCode.NumberOfAnglesChanged:
                    // A change in the number of angles reloads the list and resets the current
                    // angle index.
                    LoadAngles();
                    break;
                case PlaybackEventCode.Ejected:
                    this.PlayState = MediaPlayerState.Stop;
                    DoStopCurrentPlayback(true);
                    break;
                default:
                    break;
            }

            // The base handler runs for every code, after the local state has been updated.
            base.OnEvent(code);
        }

        /// <summary>
        /// Resets timing and numbering for a new title. Control state is refreshed first, then
        /// Position is forced to zero, overriding the player position just copied, and
        /// TitleDuration takes the new Duration.
        /// </summary>
        private void OnTitleChanged()
        {
            SetPlaybackControlState();

            InternalPlaybackBase player = this.CurrentPlayer;
            if (player != null)
            {
                this.CanSeek = player.CanSeek();
                this.Duration = player.Duration;
                this.Position = TimeSpan.FromSeconds(0);
                this.TitleDuration = this.Duration;

                this.CurrentTitleNumber = player.CurrentTitleNumber;
                // A negative title number means no title is current, so chapter is -1; otherwise
                // the new title starts at chapter index 0.
                if (this.CurrentTitleNumber < 0)
                {
                    this.CurrentChapterNumber = -1;
                }
                else
                {
                    this.CurrentChapterNumber = 0;
                }

                // Angles are reloaded because the available angles belong to the title.
                LoadAngles();
            }
            else
            {
                // Without a player every value goes back to the empty state.
                this.CanSeek = false;
                this.Duration = TimeSpan.FromMilliseconds(0);
                this.TitleDuration = TimeSpan.FromMilliseconds(0);
                this.Position = TimeSpan.FromSeconds(0);

                this.CurrentTitleNumber = -1;
                this.CurrentChapterNumber = -1;
            }
        }

        /// <summary>
        /// Copies both title and chapter numbers from the player, because a chapter start can also
        /// cross into another title.
        /// </summary>
        private void OnChapterStart()
        {
            SetPlaybackControlState();

            InternalPlaybackBase player = this.CurrentPlayer;
            if (player != null)
            {
                this.CurrentTitleNumber = player.CurrentTitleNumber;
                this.CurrentChapterNumber = player.CurrentChapterNumber;
            }
            else
            {
                this.CurrentTitleNumber = -1;
                this.CurrentChapterNumber = -1;
            }
        }

        /// <summary>
        /// Copies every capability flag and the position and duration from the player; with no
        /// player everything is false or zero. Called on Play, SignalUpdate, title change and
        /// chapter start.
        /// </summary>
        private void SetPlaybackControlState()
        {
            InternalPlaybackBase player = this.CurrentPlayer;
            if (player != null)
            {
                this.CanPause = player.CanPause();
                this.CanStop = player.CanStop();
                this.CanSelectTitleMenu = player.CanSelectTitleMenu;
                this.Position = player.Position;
                this.Duration = player.Duration;
                this.CanResume = player.CanResume;
                // Turning IsMenuActive on also queues a focus request for the render surface, see
                // its setter.
                this.IsMenuActive = player.IsMenuActive();
                this.CanSelectRootMenu = player.CanSelectRootMenu;
                this.CanPrevious = player.CanPrevious();
                this.CanNext = player.CanNext();
                this.CanFastForward = player.CanForward();
                this.CanFastBackward = player.CanBackward();
            }
            else
            {
                this.CanPause = false;
                this.CanStop = false;
                this.CanFastForward = false;
                this.CanFastBackward = false;
                this.CanSelectRootMenu = false;
                this.CanSelectTitleMenu = false;
                this.IsMenuActive = false;
                this.CanPrevious = false;
                this.CanNext = false;
                this.CanResume = false;
                this.Position = TimeSpan.FromMilliseconds(0);
                this.Duration = TimeSpan.FromMilliseconds(0);
            }
        }

        /// <summary>
        /// Gets the drive region codes.
        /// </summary>
        /// <value>The drive region codes.</value>
        public IList<int> DriveRegionCodes
        {
            // Returns a new empty list when no player exists, so callers never get null from this
            // property.
            get
            {
                InternalPlaybackBase player = this.CurrentPlayer;
                if (player != null)
                {
                    return player.DriveRegionCodes;
                }
                return new List<int>();
            }
        }

        /// <summary>
        /// Gets the drive region counter.
        /// </summary>
        /// <value>The drive region counter.</value>
        public int DriveRegionCounter
        {
            get
            {
                InternalPlaybackBase player = this.CurrentPlayer;
                if (player != null)
                {
                    return player.DriveRegionCounter;
                }
                // Zero when there is no player.
                return 0;
            }
        }

        /// <summary>
        /// Gets the disc region codes.
        /// </summary>
        /// <value>The disc region codes.</value>
        public IList<int> DiscRegionCodes
        {
            get
            {
                InternalPlaybackBase player = this.CurrentPlayer;
                if (player != null)
                {
                    return player.DiscRegionCodes;
                }
                // New empty list per call when no player exists.
                return new List<int>();
            }
        }

        /// <summary>
        /// Changes the region code.
        /// </summary>
        /// <param name="oldRegionCode">The old region code.</param>
        /// <param name="newRegionCode">The new region code.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void ChangeRegionCode(int oldRegionCode, int newRegionCode)
        {
            // Runs on the playback side through Playback_Invoke; an exception from the player is
            // traced and swallowed, so callers never see a failed change.
            this.Playback_Invoke(new Action(() =>
            {
                try
                {
                    InternalPlaybackBase player = this.CurrentPlayer;
                    if (player != null)
                    {
                        player.ChangeRegionCode(oldRegionCode, newRegionCode);
                    }

                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                }
                // NOTE: PropertyChanged notification will fire when OnEvent() is accepted.
            }));
        }

        /// <summary>
        /// Returns false when there is no player; the three region properties are reported only
        /// when a player actually performed the validation.
        /// </summary>
        private bool ValidateRegionCode()
        {
            bool check = false;
            InternalPlaybackBase player = this.CurrentPlayer;
            if (player != null)
            {
                check = player.ValidateRegionCode();
                // NOTE: PropertyChanged notification is manually
                // fired within ValidateRegionCode() because
                // it's in playback-thread in general
                BeginReportPropertyChanged("DriveRegionCodes", "DriveRegionCounter", "DiscRegionCodes");
            }

            return check;
        }

        #region Menu

        private bool isMenuActive;

        /// <summary>
        /// Gets a value indicating whether this instance is in menu state.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is in the menu state; otherwise, <c>false</c>.
        /// </value>
        public bool IsMenuActive
        {
            get
            {
                return this.isMenuActive;
            }
            // Only a real change raises IsMenuActive; entering menu state additionally queues a
            // focus request on the render surface through BeginInvoke.
            private set
            {
                if (this.isMenuActive != value)
                {
                    this.isMenuActive = value;
                    BeginReportPropertyChanged("IsMenuActive");
                    if (value == true)
                    {
                        this.BeginInvoke(new Action(() => this.RenderSurface.SetFocus()));
                    }
                }
            }
        }

        /// <summary>
        /// Goes to root menu.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void GoToRootMenu()
        {
            // Queued through Playback_BeginInvoke; this method returns without waiting, and a
            // missing player or a thrown exception results only in a trace.
            this.Playback_BeginInvoke(
                new Action(() =>
                {
                    try
                    {
                        InternalPlaybackBase player = this.CurrentPlayer;
                        if (player != null)
                        {
                            player.GoToRootMenu();
                        }
                    }
                    catch (Exception e)
                    {
                        MHStackTrace.Instance.Trace(e);
                    }
                }));
        }

        /// <summary>
        /// Goes to title menu.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void GoToTitleMenu()
        {
            // Same queued pattern as GoToRootMenu: no result, errors traced.
            this.Playback_BeginInvoke(
                new Action(() =>
                {
                    try
                    {
                        InternalPlaybackBase player = this.CurrentPlayer;
                        if (player != null)
                        {
                            player.GoToTitleMenu();
                        }
                    }
                    catch (Exception e)
                    {
                        MHStackTrace.Instance.Trace(e);
                    }
                }));
        }

        /// <summary>
        /// Resumes from where last disc stops before.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Resume()
        {
            // Queued; whether resuming is possible is published separately through CanResume.
            this.Playback_BeginInvoke(
                new Action(() =>
                {
                    try
                    {
                        InternalPlaybackBase player = this.CurrentPlayer;
                        if (player != null)
                        {
                            player.Resume();
                        }
                    }
                    catch (Exception e)
                    {
                        MHStackTrace.Instance.Trace(e);
                    }
                }));
        }

        /// <summary>
        /// Updated from the player on title change and by SetPlaybackControlState; only a real
        /// change is reported.
        /// </summary>
        private bool canResume;

        /// <summary>
        /// Gets a value indicating whether this instance can resume.
        /// </summary>
        /// <value><c>true</c> if this instance can resume; otherwise, <c>false</c>.</value>
        public bool CanResume
        {
            get
            {
                return this.canResume;
            }
            // Settable within the assembly, unlike the other capability flags whose setters are
            // private.
            internal set
            {
                if (this.canResume != value)
                {
                    this.canResume = value;
                    BeginReportPropertyChanged("CanResume");
                }
            }
        }

        /// <summary>
        /// Turns off the still state of the current player.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void StillOff()
        {
            // Queued; errors from the player are traced, not rethrown.
            this.Playback_BeginInvoke(
                new Action(() =>
                {
                    try
                    {
                        InternalPlaybackBase player = this.CurrentPlayer;
                        if (player != null)
                        {
                            player.StillOff();
                        }
                    }
                    catch (Exception e)
                    {
                        MHStackTrace.Instance.Trace(e);
                    }
                }));
        }

        /// <summary>
        /// Menu availability flags below follow one pattern: private setter, change notification
        /// only when the value differs. CanSelect flags come from SetPlaybackControlState, the
        /// Existing flags from DoStart.
        /// </summary>
        private bool canSelectRootMenu;

        public bool CanSelectRootMenu
        {
            get
            {
                return this.canSelectRootMenu;
            }
            private set
            {
                if (this.canSelectRootMenu != value)
                {
                    this.canSelectRootMenu = value;
                    BeginReportPropertyChanged("CanSelectRootMenu");
                }
            }
        }

        private bool canSelectTitleMenu;

        public bool CanSelectTitleMenu
        {
            get
            {
                return this.canSelectTitleMenu;
            }
            private set
            {
                if (this.canSelectTitleMenu != value)
                {
                    this.canSelectTitleMenu = value;
                    BeginReportPropertyChanged("CanSelectTitleMenu");
                }
            }
        }

        private bool isRootMenuExisting;

        public bool IsRootMenuExisting
        {
            get
            {
                return this.isRootMenuExisting;
            }
            private set
            {
                if (this.isRootMenuExisting != value)
                {
                    this.isRootMenuExisting = value;
                    BeginReportPropertyChanged("IsRootMenuExisting");
                }
            }
        }

        private bool isTitleMenuExisting;

        public bool IsTitleMenuExisting
        {
            get
            {
                return this.isTitleMenuExisting;
            }
            private set
            {
                if (this.isTitleMenuExisting != value)
                {
                    this.isTitleMenuExisting = value;
                    BeginReportPropertyChanged("IsTitleMenuExisting");
                }
            }
        }

        /// <summary>
        /// Set to false when the current player is disposed.
        /// </summary>
        private bool isTransiting;

        public bool IsTransiting
        {
            get
            {
                return this.isTransiting;
            }
            private set
            {
                if (this.isTransiting != value)
                {
                    this.isTransiting = value;
                    BeginReportPropertyChanged("IsTransiting");
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal void SendMouseEvent(MouseEventParameter args)
        {
            // The menu check happens when the queued delegate runs, not at call time, so a mouse
            // event sent while the menu is open is still dropped if the menu closed before it
            // runs.
            this.Playback_BeginInvoke(
                new Action(() =>
                {
                    try
                    {
                        InternalPlaybackBase player = this.CurrentPlayer;
                        if (player == null || !this.IsMenuActive)
                        {
                            return;
                        }

                        player.SendMouseEvent(args);
                    }
                    catch (Exception e)
                    {
                        MHStackTrace.Instance.Trace(e);
                    }
                }));
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal void SendKeyboardEvent(bool isPressed, Key key)
        {
            // Unlike mouse events, keyboard events are forwarded whether or not a menu is active.
            this.Playback_BeginInvoke(
                new Action(() =>
                {
                    try
                    {
                        InternalPlaybackBase player = this.CurrentPlayer;
                        if (player != null)
                        {
                            player.SendKeyboardEvent(isPressed, key);
                        }
                    }
                    catch (Exception e)
                    {
                        MHStackTrace.Instance.Trace(e);
                    }
                }));
        }
        #endregion

        /// <summary>
        /// Goes to title number <paramref name="titleNumber"/>.
        /// </summary>
        /// <param name="titleNumber">The title number.</param>
        public void GoTo(int titleNumber)
        {
            // -1 for chapter and position tells ImplementSelectionChange to pass no specific
            // chapter or position to the player.
            this.Playback_BeginInvoke(
                new Action(() =>
                    ImplementSelectionChange(titleNumber, -1, -1)));
        }

        /// <summary>
        /// Goes to the chapter <paramref name="chapterNumber"/> in title <paramref name="titleNumber"/>.
        /// </summary>
        /// <param name="titleNumber">The title number.</param>
        /// <param name="chapterNumber">The chapter number.</param>
        public void GoTo(int titleNumber, int chapterNumber)
        {
            // Same as the title-only overload, with the chapter passed through and position left
            // at -1.
            this.Playback_BeginInvoke(
                new Action(() =>
                    ImplementSelectionChange(titleNumber, chapterNumber, -1)));
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void ImplementSelectionChange(int titleNumber, int chapterNumber, long position)
        {
            // Runs on the playback side as queued by GoTo; with no player nothing happens and
            // exceptions are only traced.
            try
            {
                InternalPlaybackBase player = this.CurrentPlayer;
                if (player != null)
                {
                    player.ImplementSelectionChange(titleNumber, chapterNumber, position);
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }

        #region Bookmark
        /// <summary>
        /// In-memory bookmark entries, each possibly holding a COM stream that must be released
        /// before removal; guarded by SyncObject.
        /// </summary>
        private readonly List<Bookmark> bookmarks = new List<Bookmark>();

        /// <summary>
        /// Gets the list of bookmarks of current player.
        /// </summary>
        /// <value>
        /// The list of bookmarks of current player.
        /// </value>
        public ReadOnlyCollection<Bookmark> Bookmarks
        {
            // AsReadOnly wraps the live list without copying, so the returned view reflects later
            // changes and is not locked while read.
            get { return this.bookmarks.AsReadOnly(); }
        }

        /// <summary>
        /// Sets the bookmark.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void SetBookmark()
        {
            // Queued; serialization runs later on the playback side and any failure, including
            // file errors, is traced.
            Playback_BeginInvoke(
                new Action(() =>
                {
                    try
                    {
                        DoSetBookmark();
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }
                }));
        }

        /// <summary>
        /// Resumes the bookmark.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void ResumeBookmark()
        {
            // Queued like SetBookmark; a missing bookmark file simply means nothing is restored.
            Playback_BeginInvoke(
                new Action(() =>
                {
                    try
                    {
                        DoResumeBookmark();
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }
                }));
        }

        public string CurrentMediaBookmarkPath
        {
            // Returns null without a player and an empty string when the player reports no media
            // ID; otherwise the full path, which also creates the bookmark folder as a side effect
            // of GetBookmarkPath.
            get
            {
                InternalPlaybackBase player = this.CurrentPlayer;
                if (player == null)
                {
                    return null;
                }
                string id = player.BookmarkGetMediaID();
                if (!string.IsNullOrEmpty(id))
                {
                    return this.GetBookmarkPath(id);
                }
                return "";
            }
        }

        /// <summary>
        /// Writes one file per media ID; FileMode.Create replaces an earlier bookmark for the same
        /// media.
        /// </summary>
        protected virtual void DoSetBookmark()
        {
            InternalPlaybackBase player = this.CurrentPlayer;
            if (player == null)
            {
                return;
            }

            string bookmarkPath = this.GetBookmarkPath(player.BookmarkGetMediaID());
            using (FileStream fs = new FileStream(bookmarkPath, FileMode.Create))
            {
                // StreamAdapter exposes the FileStream as a COM IStream for the player's
                // serializer; the using block closes the file once serialization returns.
                IStream stream = new StreamAdapter(fs);
                this.CurrentPlayer.BookmarkSerializeToStream(stream);
            }
        }

        /// <summary>
        /// Deletes the current bookmark.
        /// </summary>
        public void DeleteBookmark()
        {
            // Runs on the calling thread, not queued; does nothing without a player.
            InternalPlaybackBase player = this.CurrentPlayer;
            if (player == null)
            {
                return;
            }

            lock (this.SyncObject)
            {
                // File.Delete does not throw when the file is absent, so a media with no saved
                // bookmark passes through to the in-memory cleanup.
                string mediaId = player.BookmarkGetMediaID();
                // The .bookmark file on disk written by DoSetBookmark is removed together with
                // any in-memory entry.
                System.IO.File.Delete(this.GetBookmarkPath(mediaId));
                Bookmark bookmark = this.bookmarks.Find(item => item.MediaId == mediaId);
                if (bookmark != null)
                {
                    if (bookmark.BookmarkStream != null)
                    {
                        // The COM stream is released and nulled before the entry leaves the list,
                        // so no entry outside the list still holds a live stream reference through
                        // this class.
                        Marshal.ReleaseComObject(bookmark.BookmarkStream);
                        bookmark.BookmarkStream = null;
                    }
                    this.bookmarks.Remove(bookmark);
                    // Bookmarks is reported only when an in-memory entry was actually removed, not
                    // for the file deletion alone.
                    this.BeginReportPropertyChanged("Bookmarks");
                }
            }
        }

        /// <summary>
        /// Removes all bookmarks.
        /// </summary>
        public void ClearAllBookmarks()
        {
            // Releases every entry's COM stream, then empties the list and reports the change;
            // bookmark files on disk are left in place. Also called from Dispose.
            lock (this.SyncObject)
            {
                foreach (Bookmark bookmark in this.bookmarks)
                {
                    if (bookmark.BookmarkStream != null)
                    {
                        Marshal.ReleaseComObject(bookmark.BookmarkStream);
                        bookmark.BookmarkStream = null;
                    }
                }
                this.bookmarks.Clear();
                this.BeginReportPropertyChanged("Bookmarks");
            }
        }

        /// <summary>
        /// Reads the bookmark only when its file exists; otherwise returns without touching the
        /// player.
        /// </summary>
        protected virtual void DoResumeBookmark()
        {
            InternalPlaybackBase player = this.CurrentPlayer;
            if (player == null)
            {
                return;
            }

            string bookmarkPath = GetBookmarkPath(player.BookmarkGetMediaID());

            if (System.IO.File.Exists(bookmarkPath))
            {
                using (FileStream fs = new FileStream(bookmarkPath, FileMode.Open))
                {
                    IStream stream = new StreamAdapter(fs);
                    this.CurrentPlayer.BookmarkUnserializeFromStream(stream);
                }
            }
        }

        /// <summary>
        /// Builds the bookmark file path for a media ID and creates the folder if missing, so
        /// callers can open the file directly.
        /// </summary>
        private string GetBookmarkPath(string id)
        {
            string defaultLibraryPath = MediaLibrary.DefaultLibraryFolder;
            string nonFragmentedFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ellemex");

            // When the library folder is exactly LocalApplicationData\Ellemex, bookmarks go into a
            // versioned subfolder built from GenerationId. For example, that gives
            // ...\Ellemex\Ellemex 2025\Ellemex MediaHome\Bookmarks\.
            if (string.Compare(defaultLibraryPath, nonFragmentedFolder, StringComparison.OrdinalIgnoreCase) == 0)
            {
                defaultLibraryPath = Path.Combine(defaultLibraryPath, "Ellemex " + DiscPlayer.GenerationId + @"\Ellemex MediaHome");
            }

            // The trailing backslash lets the file name be appended by plain concatenation below;
            // for id abc the result is the folder followed by abc.bookmark.
            defaultLibraryPath = Path.Combine(defaultLibraryPath, @"Bookmarks\");

            if (!Directory.Exists(defaultLibraryPath))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(defaultLibraryPath);
            }

            return defaultLibraryPath + id + ".bookmark";
        }
        #endregion

        #region Angles
        /// <summary>
        /// -1 means no angle is selected; LoadAngles resets to this before reading the player.
        /// </summary>
        private int currentAngleIndex = -1;

        /// <summary>
        /// Gets the index of the current angle.
        /// </summary>
        /// <value>The index of the current angle.</value>
        public int CurrentAngleIndex
        {
            get
            {
                return this.currentAngleIndex;
            }
            // Writable by derived classes; only a real change is reported.
            protected set
            {
                if (this.currentAngleIndex != value)
                {
                    this.currentAngleIndex = value;
                    BeginReportPropertyChanged("CurrentAngleIndex");
                }
            }
        }

        private ReadOnlyCollection<AngleInfo> angles = EmptyAngle;

        /// <summary>
        /// Gets the angles.
        /// </summary>
        /// <value>The angles.</value>
        public ReadOnlyCollection<AngleInfo> Angles
        {
            get { return this.angles; }
            private set
            {
                // Contents are compared with EqualAll, so replacing the list with an equal one
                // raises no notification.
                if (!angles.EqualAll(value))
                {
                    this.angles = value;
                    this.BeginReportPropertyChanged("Angles");
                }
            }
        }

        /// <summary>
        /// Determines whether this instance can select angle by the specified number.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <returns>
        /// 	<c>true</c> if this instance can select angle by the specified number; otherwise, <c>false</c>.
        /// </returns>
        public bool CanSelectAngle(int number)
        {
            // Waits for the answer from the playback side through Playback_Invoke; false when
            // there is no player.
            return this.Playback_Invoke<bool>(
                new Func<bool>(() =>
                {
                    InternalPlaybackBase player = this.CurrentPlayer;
                    return player != null && player.CanSelectAngle(number);
                }));
        }

        /// <summary>
        /// Selects the angle by the specified number.
        /// </summary>
        /// <param name="number">The number.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void SelectAngle(int number)
        {
            // Queued; CurrentAngleIndex changes only when the player reports that the selection
            // succeeded, and failures are traced.
            this.Playback_BeginInvoke(
                new Action(() =>
                {
                    try
                    {
                        InternalPlaybackBase player = this.CurrentPlayer;
                        if (player != null && player.SelectAngle(number))
                        {
                            CurrentAngleIndex = number;
                        }
                    }
                    catch (Exception e)
                    {
                        MHStackTrace.Instance.Trace(e);
                    }
                }));
        }

        private void LoadAngles()
        {
            // Index is reset first, so it stays -1 when there is no player or no angle view.
            this.CurrentAngleIndex = -1;
            InternalPlaybackBase player = this.CurrentPlayer;
            if (player != null)
            {
                ICollectionView v = player.GetAngles();
                if (v != null)
                {
                    // The view's source collection is read as a List of AngleInfo and wrapped
                    // read-only; the view's current position becomes the current angle index.
                    this.Angles = (v.SourceCollection as List<AngleInfo>).AsReadOnly();
                    this.CurrentAngleIndex = v.CurrentPosition;
                    return;
                }
                // Reached only with a player that returned no view; with no player at all, Angles
                // keeps its previous value.
                this.Angles = EmptyAngle;
            }
        }
        #endregion

        #region Title

        private TimeSpan titleDuration;

        /// <summary>
        /// Set from Duration on each title change and zeroed by a terminating reset; only a real
        /// change is reported.
        /// </summary>
        public TimeSpan TitleDuration
        {
            get { return this.titleDuration; }
            private set
            {
                if (this.titleDuration != value)
                {
                    this.titleDuration = value;
                    this.BeginReportPropertyChanged("TitleDuration");
                }
            }
        }

        private TimeSpan chapterDuration;

        /// <summary>
        /// In this class it is only ever set to zero, by a terminating reset.
        /// </summary>
        public TimeSpan ChapterDuration
        {
            get { return this.chapterDuration; }
            private set
            {
                if (this.chapterDuration != value)
                {
                    this.chapterDuration = value;
                    this.BeginReportPropertyChanged("ChapterDuration");
                }
            }
        }

        private ReadOnlyCollection<TitleInfo> titles = EmptyTitles;

        /// <summary>
        /// Gets the titles.
        /// </summary>
        /// <value>The titles.</value>
        public ReadOnlyCollection<TitleInfo> Titles
        {
            get { return this.titles; }
            private set
            {
                if (!titles.EqualAll(value))
                {
                    this.titles = value;
                    this.BeginReportPropertyChanged("Titles");
                }
            }
        }

        private int contentProtectSystemType;

        /// <summary>
        /// Asks the player through Playback_Invoke and waits for the value; with no player it
        /// returns the stored field instead.
        /// </summary>
        public int ContentProtectSystemType
        {
            get
            {
                return Playback_Invoke<int>(
                    new Func<int>(() =>
                    {
                        InternalPlaybackBase player = this.CurrentPlayer;
                        if (player != null)
                        {
                            return player.ContentProtectSystemType;
                        }
                        return this.contentProtectSystemType;
                    }));
            }
        }

        private int currentTitleNumber = -1;

        /// <summary>
        /// -1 means no title; values from 0 are used as indexes into Titles by the name properties
        /// below.
        /// </summary>
        public int CurrentTitleNumber
        {
            get
            {
                return this.currentTitleNumber;
            }
            private set
            {
                if (this.currentTitleNumber != value)
                {
                    this.currentTitleNumber = value;
                    BeginReportPropertyChanged("CurrentTitleNumber");
                }
            }
        }

        /// <summary>
        /// Returns null for no title or a number beyond the loaded list; the fields are read
        /// without a lock.
        /// </summary>
        public string CurrentTitleName
        {
            get
            {
                try
                {
                    if (this.currentTitleNumber < 0)
                    {
                        return null;
                    }

                    // Example: with three titles loaded, title 3 fails this bound and the getter
                    // falls through to null.
                    if (this.currentTitleNumber < this.titles.Count)
                    {
                        return this.titles[this.currentTitleNumber].TitleName;
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    // NOTE: Sometimes the ComboBox.SelectedIndex is not -1, but the list of
                    // TitleComboBox.Items has not loaded yet, therefore the
                    // TitleComboBox.SelectedItem is null instead.
                    // This usually happens when a CD playback is stopped and
                    // another CD playback is started.
                }
                return null;
            }
        }

        /// <summary>
        /// Same bounds rules as CurrentTitleName, answering false instead of null.
        /// </summary>
        public bool IsCurrentTitleHidden
        {
            get
            {
                try
                {
                    if (this.currentTitleNumber < 0)
                    {
                        return false;
                    }

                    if (this.currentTitleNumber < this.titles.Count)
                    {
                        return this.titles[this.currentTitleNumber].IsHidden;
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    // NOTE: Sometimes the ComboBox.SelectedIndex is not -1, but the list of
                    // TitleComboBox.Items has not loaded yet, therefore the
                    // TitleComboBox.SelectedItem is null instead.
                    // This usually happens when a CD playback is stopped and
                    // another CD playback is started.
                }
                return false;
            }
        }

        private int currentChapterNumber = -1;

        /// <summary>
        /// -1 means no chapter; OnTitleChanged sets 0 for a valid title and OnChapterStart copies
        /// the player value.
        /// </summary>
        public int CurrentChapterNumber
        {
            get
            {
                return this.currentChapterNumber;
            }
            private set
            {
                if (this.currentChapterNumber != value)
                {
                    this.currentChapterNumber = value;
                    BeginReportPropertyChanged("CurrentChapterNumber");
                }
            }
        }

        /// <summary>
        /// Needs both indexes valid and in range; otherwise null.
        /// </summary>
        public string CurrentChapterName
        {
            get
            {
                try
                {
                    if (this.currentTitleNumber < 0)
                    {
                        return null;
                    }
                    if (this.currentChapterNumber < 0)
                    {
                        return null;
                    }

                    // NOTE: The title may have 0 chapter.
                    // Load() method may be called between
                    // GoToTitleMenu() and OnTitleChanged().
                    if (this.currentTitleNumber < this.titles.Count
                        && this.currentChapterNumber < this.titles[this.currentTitleNumber].Chapters.Count)
                    {
                        return this.titles[this.currentTitleNumber].Chapters[this.currentChapterNumber];
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    // NOTE: Sometimes the ComboBox.SelectedIndex is not -1, but the list of
                    // TitleComboBox.Items has not loaded yet, therefore the
                    // TitleComboBox.SelectedItem is null instead.
                    // This usually happens when a CD playback is stopped and
                    // another CD playback is started.
                }
                return null;
            }
        }

        /// <summary>
        /// Reads chapter index 0 without checking the chapter count; if that index raises
        /// ArgumentOutOfRangeException, the catch below turns it into null.
        /// </summary>
        public string TheFirstChapterNameOfCurrentTitle
        {
            get
            {
                try
                {
                    if (currentTitleNumber < 0)
                    {
                        return null;
                    }

                    if (currentTitleNumber < this.titles.Count)
                    {
                        return this.titles[currentTitleNumber].Chapters[0];
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    // NOTE: Sometimes the ComboBox.SelectedIndex is not -1, but the list of
                    // TitleComboBox.Items has not loaded yet, therefore the
                    // TitleComboBox.SelectedItem is null instead.
                    // This usually happens when a CD playback is stopped and
                    // another CD playback is started.
                }
                return null;
            }
        }

        /// <summary>
        /// Determines whether this instance can select chapter by the specified title number and chapter number.
        /// </summary>
        /// <param name="titleNumber">The title number.</param>
        /// <param name="chapterNumber">The chapter number.</param>
        /// <returns>
        /// 	<c>true</c> if this instance can select chapter by the specified title number and chapter number; otherwise, <c>false</c>.
        /// </returns>
        public bool CanSelectChapter(int titleNumber, int chapterNumber)
        {
            // Waits for the answer from the playback side; false when there is no player.
            return this.Playback_Invoke<bool>(
                new Func<bool>(() =>
                {
                    InternalPlaybackBase player = this.CurrentPlayer;
                    return player != null
                        && player.CanSelectChapter(titleNumber, chapterNumber);
                }));
        }

        /// <summary>
        /// Determines whether this instance can select title by the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>
        /// 	<c>true</c> if this instance can select title by the specified index; otherwise, <c>false</c>.
        /// </returns>
        public bool CanSelectTitle(int index)
        {
            // The index must also fall inside the currently loaded Titles before the player is
            // asked; example: with two titles, index 2 returns false without calling the player.
            return this.Playback_Invoke<bool>(
                new Func<bool>(() =>
                {
                    InternalPlaybackBase player = this.CurrentPlayer;
                    return player != null
                        && (index >= 0 && index < this.Titles.Count)
                        && player.CanSelectTitle(index);
                }));
        }

        /// <summary>
        /// Loads the title list and current title from the player's view; with no player nothing
        /// changes, and with no view titles, title and chapter are cleared.
        /// </summary>
        private void LoadTitles()
        {
            InternalPlaybackBase player = this.CurrentPlayer;
            if (player != null)
            {
                ICollectionView v = player.GetTitles();
                if (v != null)
                {
                    // The view's source collection is read as a List of TitleInfo, and its current
                    // position becomes the current title number.
                    this.Titles = (v.SourceCollection as List<TitleInfo>).AsReadOnly();
                    this.CurrentTitleNumber = v.CurrentPosition;
                }
                else
                {
                    this.Titles = EmptyTitles;
                    this.CurrentTitleNumber = -1;
                    this.CurrentChapterNumber = -1;
                }
            }
        }
        #endregion

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override void ImplementPrevious()
        {
            // Invoked by the base class; with no player nothing happens and failures from the
            // player are traced, not rethrown.
            try
            {
                InternalPlaybackBase player = this.CurrentPlayer;
                if (player != null)
                {
                    player.Previous();
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override void ImplementNext()
        {
            // Same handling as ImplementPrevious for the forward direction.
            try
            {
                InternalPlaybackBase player = this.CurrentPlayer;
                if (player != null)
                {
                    player.Next();
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Bookmark COM streams are released before the base disposal runs.
            this.ClearAllBookmarks();

            base.Dispose(disposing);
        }
    }
}
