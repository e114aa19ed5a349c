/*
 * Drives local file playback for one Player while a worker thread shared by all players hosts the
 * engine. StartPlayback resets the reported values, lets Setup handlers adjust the arguments and
 * queues PlaybackThreadProc on the worker dispatcher from EnsureWorkerThread. There the engine's
 * playback thread gets this player as owner and becomes the current thread. Commands such as
 * Pause, Seek or SetVolume go straight to that thread and do nothing while none is current. Each
 * internal report method takes effect only while its sender is still current, so Stop, which
 * clears the field first, silences late reports from an ended playback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Elnolin.Helper;
using NeMF;
using PlaybackLibrary;
using CurrentUriChangedEventArgs = MediaController.PlayTo.DLNACurrentUriChangedEventArgs;

namespace Elnolin.Features.Playback
{
    /// <summary>
    /// The local player: plays a file on this computer through the playback thread
    /// (HDRPlaybackThread), which the engine renders into the target window. A playback runs on a
    /// worker thread that hosts the playback thread's dispatcher; the playback thread reports state,
    /// position and failures back through the internal Set* methods, and every property change is
    /// reported through PropertyChanged.
    /// </summary>
    public sealed class Player : DispatcherObject, INotifyPropertyChanged, IPlayer
    {
        /// <summary>
        /// The worker state is static, so every Player shares one worker thread and one dispatcher;
        /// workerGuard serialises creating the worker and reading or writing the running flag.
        /// </summary>
        private static readonly object workerGuard = new object();
        private static Thread workerThread;
        private static Dispatcher workerDispatcher;
        /// <summary>
        /// True once a setup on the current worker has called Run; cleared when a new worker is
        /// made and when the worker's dispatcher loop returns.
        /// </summary>
        private static bool isPlaybackThreadRunning;

        private readonly RenderingTargetType targetType;
        private readonly ObservableCollection<object> subtitles = new ObservableCollection<object>();
        private readonly ObservableCollection<PlayerSettingViewModel> videoLanguages = new ObservableCollection<PlayerSettingViewModel>();
        /// <summary>
        /// The current playback thread: written on the worker thread by PlaybackThreadProc and
        /// cleared by Stop. The internal report methods compare their sender against it.
        /// </summary>
        private IPlaybackThread playbackThread;
        private string renderingMode;
        private IEnumerable<string> renderingModes = new string[0];
        private IEnumerable<double> availableSpeeds = new[] { 1.0 };
        private MediaPlayerState state = MediaPlayerState.Idle;
        private TimeSpan duration;
        private TimeSpan position;
        private double speed = 1.0;
        /// <summary>
        /// The speed last asked of RequestSpeed; speed holds what the playback thread last
        /// reported, so the two differ until the thread confirms.
        /// </summary>
        private double lastRequestedSpeed = 1.0;
        private bool canSeek;
        private int currentTrack;
        private bool isRepeatActive;
        private Size displayArea;
        private IntPtr targetWindow;
        private ImageSource renderingSurfaceSource;
        /// <summary>
        /// Volume and mute start from the saved settings and go to every new playback through the
        /// setup arguments.
        /// </summary>
        private double volume = Elnolin.Properties.Settings.Default.Volume;
        private bool mute = Elnolin.Properties.Settings.Default.Mute;
        private AudioOutputMode audioOutputMode;
        private Uri sourceUri;
        private IList<IUIMediaItem> playlist = new List<IUIMediaItem>();
        /// <summary>
        /// Minus one means no item is chosen, so Next from there plays index 0.
        /// </summary>
        private int playlistIndex = -1;

        public Player(RenderingTargetType targetType, string renderingMode)
        {
            this.targetType = targetType;
            this.renderingMode = renderingMode;
        }

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<PlaybackFailedEventArgs> PlaybackFailed;

        /// <summary>
        /// A play-to device reports the file it plays; the local player plays the file it was given,
        /// so it never raises this.
        /// </summary>
        public event EventHandler<CurrentUriChangedEventArgs> CurrentUriChanged
        {
            // Subscriptions are accepted and dropped; no handler is stored.
            add { }
            remove { }
        }

        public event EventHandler<EventArgs> OffsetSubtitleEvent;

        /// <summary>
        /// Raised before a playback is set up; handlers may change the setup.
        /// </summary>
        public event EventHandler<MediaPlayerSetupEventArgs> Setup;

        #endregion

        #region Properties

        public IEnumerable<double> AvailableSpeeds
        {
            get { return this.availableSpeeds; }
        }

        public double LastRequestedSpeed
        {
            get { return this.lastRequestedSpeed; }
        }

        public double Speed
        {
            get { return this.speed; }
        }

        public bool CanSeek
        {
            get { return this.canSeek; }
        }

        public bool IsBusy
        {
            get { return false; }
        }

        public Size DisplayArea
        {
            get
            {
                return this.displayArea;
            }
            // The area is stored and forwarded only to a running playback thread. No
            // PropertyChanged is raised, and the setup arguments don't carry it.
            set
            {
                this.displayArea = value;
                var thread = this.playbackThread;
                if (thread != null)
                {
                    thread.SetDisplayArea(value);
                }
            }
        }

        public TimeSpan Duration
        {
            get { return this.duration; }
        }

        public TimeSpan Position
        {
            get { return this.position; }
        }

        public MediaPlayerState State
        {
            get { return this.state; }
        }

        public RenderingTargetType TargetType
        {
            get { return this.targetType; }
        }

        /// <summary>
        /// The window the engine renders into; the application's main window unless set.
        /// </summary>
        public IntPtr TargetWindow
        {
            get
            {
                // The handle is looked up lazily. While there is no application or main window,
                // the field stays zero and the lookup is tried again on the next read.
                if (this.targetWindow == IntPtr.Zero)
                {
                    var application = Application.Current;
                    if (application != null)
                    {
                        // Invoke waits for the UI thread, where the main window is read. Called
                        // from the UI thread itself, it runs at once. A window whose handle isn't
                        // created yet gives zero, so the lookup is repeated later.
                        application.Dispatcher.Invoke(new Action(() =>
                        {
                            if (application.MainWindow != null)
                            {
                                this.targetWindow = new WindowInteropHelper(application.MainWindow).Handle;
                            }
                        }));
                    }
                }

                return this.targetWindow;
            }
            set
            {
                this.targetWindow = value;
            }
        }

        public string RenderingMode
        {
            get { return this.renderingMode; }
        }

        public IEnumerable<string> RenderingModes
        {
            get { return this.renderingModes; }
        }

        /// <summary>
        /// The engine renders into the target window, so there is no picture source.
        /// </summary>
        public ImageSource RenderingSurfaceSource
        {
            get { return this.renderingSurfaceSource; }
        }

        public ObservableCollection<object> Subtitles
        {
            get { return this.subtitles; }
        }

        public ObservableCollection<PlayerSettingViewModel> VideoLanguages
        {
            get { return this.videoLanguages; }
        }

        public bool IsRepeatActive
        {
            get
            {
                return this.isRepeatActive;
            }
            set
            {
                this.isRepeatActive = value;
                // The value is copied into the running thread now, and PlaybackThreadProc copies
                // the stored value into every new one, so repeat survives a new playback.
                var thread = this.playbackThread;
                if (thread != null)
                {
                    thread.IsRepeatActive = value;
                }

                this.ReportPropertyChanged(nameof(IsRepeatActive));
            }
        }

        public double Volume
        {
            get { return this.volume; }
        }

        public bool Mute
        {
            get { return this.mute; }
        }

        public bool CanSetVolume
        {
            get { return true; }
        }

        public bool HasVolume
        {
            get { return true; }
        }

        public bool CanMute
        {
            get { return true; }
        }

        public bool HasMute
        {
            get { return true; }
        }

        #endregion

        #region Start and state methods

        public void Play()
        {
            // Playback resumes only when a thread exists and is paused or pausing. In any other
            // state with a known source, including while playing, the source is opened again from
            // the start with default options. Without a source nothing happens.
            if (this.playbackThread != null && (this.state == MediaPlayerState.Paused || this.state == MediaPlayerState.Pausing))
            {
                this.playbackThread.BeginPlay();
            }
            else if (this.sourceUri != null)
            {
                this.StartPlayback(this.sourceUri, TimeSpan.Zero, false, 0, false, false, false, default(HDRMetaData), false, false);
            }
        }

        public void Play(Uri mediaUri)
        {
            this.Play(mediaUri, TimeSpan.Zero, false);
        }

        public void Play(Uri mediaUri, TimeSpan startPosition)
        {
            this.Play(mediaUri, startPosition, false);
        }

        public void Play(Uri mediaUri, TimeSpan startPosition, bool isPaused)
        {
            this.Play(mediaUri, startPosition, isPaused, 0, false, false, false, default(HDRMetaData));
        }

        public void Play(Uri mediaUri, TimeSpan startPosition, bool isPaused, int videoRotation, bool isHighDefinitionUpscaleEnabled,
            bool isFrameRateOptimizationEnabled, bool isAutoColorEnabled, HDRMetaData hDRMetaData, bool isHDR = false, bool isPlaybackWithSuperResolution = false)
        {
            if (mediaUri == null)
            {
                throw new ArgumentNullException(nameof(mediaUri));
            }

            this.StartPlayback(mediaUri, startPosition, isPaused, videoRotation, isHighDefinitionUpscaleEnabled,
                isFrameRateOptimizationEnabled, isAutoColorEnabled, hDRMetaData, isHDR, isPlaybackWithSuperResolution);
        }

        public void PlayPlaylist(IEnumerable<IUIMediaItem> mediaItems, int index)
        {
            this.SetPlaylist(mediaItems, index);
            this.PlayPlaylistItem(index);
        }

        public void PlayPlaylistItem(int index)
        {
            // Out-of-range indexes are ignored and leave playlistIndex as it was: with three items
            // at index 2, Next asks for 3 and nothing plays; Previous at index 0 likewise.
            if (index < 0 || index >= this.playlist.Count)
            {
                return;
            }

            // Only the item's Uri is played, with the defaults of the short Play overload.
            this.playlistIndex = index;
            this.Play(this.playlist[index].Uri);
        }

        public void SetPlaylist(IEnumerable<IUIMediaItem> mediaItems, int index)
        {
            // The items are copied, so later changes to the caller's sequence don't reach the
            // playlist. The index is stored without a range check; it is checked only when an item
            // is played.
            this.playlist = mediaItems != null ? mediaItems.ToList() : new List<IUIMediaItem>();
            this.playlistIndex = index;
        }

        public void Pause()
        {
            var thread = this.playbackThread;
            if (thread != null)
            {
                thread.BeginPause();
            }
        }

        public EventWaitHandle Stop()
        {
            // The thread is taken out of the field first, so every later report from it fails the
            // sender check and can't overwrite Stopped and zero.
            var thread = Interlocked.Exchange(ref this.playbackThread, null);
            this.SetStateInner(MediaPlayerState.Stopped);
            this.SetPositionInner(TimeSpan.Zero);

            // Reset's handle signals when the thread has wound down. Without a thread, or when
            // Reset gives null, an already signalled event is returned, so callers can always wait
            // on the result.
            var handle = thread != null ? thread.Reset() : null;
            return handle ?? new ManualResetEvent(true);
        }

        public void Next()
        {
            this.PlayPlaylistItem(this.playlistIndex + 1);
        }

        public void Previous()
        {
            this.PlayPlaylistItem(this.playlistIndex - 1);
        }

        /// <summary>
        /// Play modes belong to play-to devices' playlists; the local player has none.
        /// </summary>
        public void SetPlayMode(string playMode)
        {
        }

        public void Seek(TimeSpan newPosition)
        {
            var thread = this.playbackThread;
            // Seeks are dropped until the playback thread reports that the source can seek;
            // StartPlayback clears canSeek for each new source.
            if (thread != null && this.canSeek)
            {
                thread.BeginSeek(newPosition);
            }
        }

        public void SelectTrack(int index)
        {
            var thread = this.playbackThread;
            if (thread != null)
            {
                thread.SelectVideoLanguage(index);
            }

            // The index is stored even without a thread; SetVideoLanguages reads it to tick the
            // matching entry.
            this.currentTrack = index;
        }

        public void RequestSpeed(double newSpeed)
        {
            // The request is recorded and reported at once. Speed changes only when the thread
            // reports, through SetSpeed, the speed it set.
            this.lastRequestedSpeed = newSpeed;
            this.ReportPropertyChanged(nameof(LastRequestedSpeed));
            var thread = this.playbackThread;
            if (thread != null)
            {
                thread.BeginSetSpeed(newSpeed);
            }
        }

        #endregion

        #region Settings

        public void SetVolume(double value)
        {
            // A stored value reaches a running thread now and every later playback through the
            // setup arguments; the same holds for mute and audio output mode below.
            this.volume = value;
            this.WithThread(thread => thread.SetVolume(value));
            this.ReportPropertyChanged(nameof(Volume));
        }

        public void SetMute(bool value)
        {
            this.mute = value;
            this.WithThread(thread => thread.SetMute(value));
            this.ReportPropertyChanged(nameof(Mute));
        }

        public void SetAudioOutputMode(AudioOutputMode mode)
        {
            this.audioOutputMode = mode;
            this.WithThread(thread => thread.SetAudioOutputMode(mode));
        }

        public void OffsetSubtitle(int delayTime)
        {
            this.WithThread(thread => thread.OffsetSubtitle(delayTime));
            // The event is raised even when no playback runs and the offset reached no thread.
            if (this.OffsetSubtitleEvent != null)
            {
                this.OffsetSubtitleEvent(this, EventArgs.Empty);
            }
        }

        #endregion

        public void Dispose()
        {
            // A running playback is stopped, but the returned handle is not waited on.
            if (this.playbackThread != null)
            {
                this.Stop();
            }
        }

        #region Reported by the playback thread

        internal void ReportPlaybackFailed(PlaybackError error)
        {
            // The sender is not checked here. State turns to Error on the calling thread.
            // PlaybackFailed is posted to this player's dispatcher, so handlers run on the thread
            // that created the player, never during this call.
            this.SetStateInner(MediaPlayerState.Error);
            var handler = this.PlaybackFailed;
            if (handler != null)
            {
                // The failed file's local path, or an empty string when no source was set.
                var args = new PlaybackFailedEventArgs(error, this.sourceUri != null ? this.sourceUri.LocalPath : string.Empty);
                this.Dispatcher.BeginInvoke(new Action(() => handler(this, args)));
            }
        }

        internal void Stop(IPlaybackThread sender)
        {
            // Reports from a thread that is no longer current are ignored.
            if (sender != this.playbackThread)
            {
                return;
            }

            // Subscribers see Finished and then, from Stop, Stopped with position zero.
            this.SetStateInner(MediaPlayerState.Finished);
            this.Stop();
        }

        internal void SetState(IPlaybackThread sender, MediaPlayerState value)
        {
            if (sender == this.playbackThread)
            {
                this.SetStateInner(value);
            }
        }

        internal void ClearSurface(IPlaybackThread sender)
        {
            // Unlike the other reports, the sender is not compared. PropertyChanged is raised only
            // when a source was set.
            if (this.renderingSurfaceSource != null)
            {
                this.renderingSurfaceSource = null;
                this.ReportPropertyChanged(nameof(RenderingSurfaceSource));
            }
        }

        internal void SetSpeed(IPlaybackThread sender, double value)
        {
            // PropertyChanged is raised only on a real change, here and in the checks below that
            // compare with the old value.
            if (sender == this.playbackThread && this.speed != value)
            {
                this.speed = value;
                this.ReportPropertyChanged(nameof(Speed));
            }
        }

        internal void SetAvailableSpeeds(IPlaybackThread sender, IEnumerable<double> value)
        {
            if (sender == this.playbackThread)
            {
                // A null list becomes an empty one, replacing the initial single speed of 1.0.
                // Copying keeps later changes to the sender's list out.
                this.availableSpeeds = value != null ? value.ToList() : new List<double>();
                this.ReportPropertyChanged(nameof(AvailableSpeeds));
            }
        }

        internal void SetCanSeek(IPlaybackThread sender, bool value)
        {
            if (sender == this.playbackThread && this.canSeek != value)
            {
                this.canSeek = value;
                this.ReportPropertyChanged(nameof(CanSeek));
            }
        }

        internal void SetDuration(IPlaybackThread sender, TimeSpan value)
        {
            if (sender == this.playbackThread && this.duration != value)
            {
                this.duration = value;
                this.ReportPropertyChanged(nameof(Duration));
            }
        }

        internal void SetPosition(IPlaybackThread sender, TimeSpan value)
        {
            if (sender == this.playbackThread)
            {
                this.SetPositionInner(value);
            }
        }

        internal void SetRenderingModes(IPlaybackThread sender, IEnumerable<string> available)
        {
            if (sender == this.playbackThread)
            {
                this.renderingModes = available != null ? available.ToList() : new List<string>();
                this.ReportPropertyChanged(nameof(RenderingModes));
            }
        }

        internal void SetSubtitles(IPlaybackThread sender, List<string> names, int selectedIndex, bool isInit)
        {
            if (sender != this.playbackThread)
            {
                return;
            }

            // The names are copied on the calling thread, and the bound collection is refilled on
            // the player's dispatcher. ObservableCollection raises its change events on the thread
            // that changes it.
            var copy = names != null ? names.ToList() : new List<string>();
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.subtitles.Clear();
                foreach (var name in copy)
                {
                    this.subtitles.Add(name);
                }
            }));
        }

        internal void SetVideoLanguages(IPlaybackThread sender, List<AudioStreamInformation> languages)
        {
            if (sender != this.playbackThread)
            {
                return;
            }

            var copy = languages != null ? languages.ToList() : new List<AudioStreamInformation>();
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.videoLanguages.Clear();
                for (int index = 0; index < copy.Count; index++)
                {
                    // A fresh variable on each pass. Otherwise every command below would capture
                    // the one loop variable and select copy.Count once the loop has ended.
                    int track = index;
                    this.videoLanguages.Add(new PlayerSettingViewModel
                    {
                        Title = copy[index].AudioLanguage,
                        ToolTip = copy[index].AudioLanguage,
                        IsChecked = index == this.currentTrack,
                        Command = new GenericCommand
                        {
                            CanExecuteCallback = (a) => true,
                            ExecuteCallback = (a) => this.SelectTrack(track)
                        }
                    });
                }
            }));
        }

        #endregion

        #region Private

        private void StartPlayback(Uri source, TimeSpan startPosition, bool isPaused, int videoRotation, bool isHighDefinitionUpscaleEnabled,
            bool isFrameRateOptimizationEnabled, bool isAutoColorEnabled, HDRMetaData hDRMetaData, bool isHDR, bool isPlaybackWithSuperResolution)
        {
            // The reported values are reset for the new source. canSeek and duration are written
            // without PropertyChanged, while position and state raise it, so listeners see Opening
            // before the engine is set up.
            this.sourceUri = source;
            this.canSeek = false;
            this.duration = TimeSpan.Zero;
            this.SetPositionInner(startPosition);
            this.SetStateInner(MediaPlayerState.Opening);

            // Reading TargetWindow may block on the UI thread here when the window handle isn't
            // known yet.
            var args = new MediaPlayerSetupEventArgs
            {
                WindowHandle = this.TargetWindow,
                Source = source,
                SourceType = "File",
                StartPosition = startPosition,
                IsPaused = isPaused,
                RenderingMode = this.renderingMode,
                AudioOutputMode = this.audioOutputMode,
                Mute = this.mute,
                Volume = this.volume,
                VideoRotation = videoRotation,
                Name = source.ToString(),
                IsHighDefinitionUpscaleEnabled = isHighDefinitionUpscaleEnabled,
                IsFrameRateOptimizationEnabled = isFrameRateOptimizationEnabled,
                IsAutoColorEnabled = isAutoColorEnabled,
                HDRMetadata = hDRMetaData,
                IsPlaybackWithSuperResolution = isPlaybackWithSuperResolution
            };

            // Setup handlers run synchronously on the caller's thread and may change any argument
            // before it is handed to the worker.
            if (this.Setup != null)
            {
                this.Setup(this, args);
            }

            // The engine is set up on the worker; this call returns at once.
            EnsureWorkerThread().BeginInvoke(new Action(() => this.PlaybackThreadProc(args)));
        }

        /// <summary>
        /// Runs on the worker thread: the playback thread is taken over and set up; its dispatcher
        /// then runs until playback is reset (the first setup on a worker runs it, later setups are
        /// handled inside that loop).
        /// </summary>
        private void PlaybackThreadProc(MediaPlayerSetupEventArgs args)
        {
            // The thread object comes from HDRPlaybackThread.Instance. SetOwner points its reports
            // at this player before it becomes the current thread.
            var thread = HDRPlaybackThread.Instance;
            try
            {
                thread.SetOwner(this);
                // The field is set before Setup, so reports sent during Setup already pass the
                // sender check.
                this.playbackThread = thread;
                thread.IsRepeatActive = this.isRepeatActive;
                thread.Setup(args);
            }
            catch (Exception ex)
            {
                // On failure the player reports Error and raises PlaybackFailed, and Run is not
                // reached.
                MHStackTrace.Instance.Trace(ex);
                this.ReportPlaybackFailed(SetupExceptionToError(ex));
                return;
            }

            bool isFirst;
            // Under the lock, two setups on one worker agree which of them is first. Only that one
            // calls Run; later setups on the same worker return after Setup.
            lock (workerGuard)
            {
                isFirst = !isPlaybackThreadRunning;
                isPlaybackThreadRunning = true;
            }

            if (isFirst)
            {
                thread.Run();
            }
        }

        /// <summary>
        /// UnauthorizedAccessException is tested before IOException. Every IOException subclass
        /// maps to the file-locked error, and any other exception to the unknown start error.
        /// </summary>
        private static PlaybackError SetupExceptionToError(Exception ex)
        {
            if (ex is UnauthorizedAccessException)
            {
                return PlaybackError.PlaybackStartAccessDenied;
            }

            if (ex is System.IO.IOException)
            {
                return PlaybackError.PlaybackStartFileLocked;
            }

            return PlaybackError.PlaybackStartUnknown;
        }

        /// <summary>
        /// The worker thread (STA) whose dispatcher hosts the playback thread; made again after the
        /// playback thread shut it down.
        /// </summary>
        private static Dispatcher EnsureWorkerThread()
        {
            lock (workerGuard)
            {
                // A new worker is made when none exists, the old one has ended, or its dispatcher
                // has begun shutting down; otherwise the existing dispatcher is reused.
                if (workerThread == null || !workerThread.IsAlive || workerDispatcher == null || workerDispatcher.HasShutdownStarted)
                {
                    // The event holds the creating thread until the new thread has read its own
                    // dispatcher, so the captured variable is set before it is stored.
                    var started = new ManualResetEvent(false);
                    Dispatcher dispatcher = null;
                    var thread = new Thread(() =>
                    {
                        dispatcher = Dispatcher.CurrentDispatcher;
                        started.Set();
                        Dispatcher.Run();
                        // When the dispatcher loop ends, the running flag is cleared, so the first
                        // setup on the next worker calls Run again.
                        lock (workerGuard)
                        {
                            isPlaybackThreadRunning = false;
                        }
                    });
                    thread.Name = "Elnolin.Features.Playback.Player";
                    // The worker is a background thread, so it doesn't keep the process alive. It
                    // is STA, as WPF dispatchers expect.
                    thread.IsBackground = true;
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                    started.WaitOne();
                    workerThread = thread;
                    workerDispatcher = dispatcher;
                    // A new worker has run no playback yet.
                    isPlaybackThreadRunning = false;
                }

                return workerDispatcher;
            }
        }

        /// <summary>
        /// The action runs only while a playback thread is current.
        /// </summary>
        private void WithThread(Action<IPlaybackThread> action)
        {
            var thread = this.playbackThread;
            if (thread != null)
            {
                action(thread);
            }
        }

        /// <summary>
        /// PropertyChanged is raised only when the state changes; SetPositionInner below works the
        /// same way.
        /// </summary>
        private void SetStateInner(MediaPlayerState value)
        {
            if (this.state != value)
            {
                this.state = value;
                this.ReportPropertyChanged(nameof(State));
            }
        }

        private void SetPositionInner(TimeSpan value)
        {
            if (this.position != value)
            {
                this.position = value;
                this.ReportPropertyChanged(nameof(Position));
            }
        }

        private void ReportPropertyChanged(params string[] propertyNames)
        {
            // Handlers run synchronously on whatever thread reports the change, which need not be
            // the player's dispatcher.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                foreach (var name in propertyNames)
                {
                    handler(this, new PropertyChangedEventArgs(name));
                }
            }
        }

        #endregion
    }
}
