/*
 * Wraps a playback engine behind a UI-facing player. Most public commands copy the currently
 * attached engine into a local and forward to it, doing nothing or returning a default when none
 * is attached. The engine reports back through the internal Set* accessors, and each of these
 * takes effect only while the caller is still the attached engine. Starting playback creates a
 * background STA worker thread with its own dispatcher if needed, then queues a procedure on it
 * that builds or reuses an engine, resets the exposed state, raises Setup, configures the engine
 * and runs it. Property changes are raised asynchronously on the player's own dispatcher, failures
 * are logged and raised synchronously there, and rendered frames are handed to a D3DImage on that
 * dispatcher. Stop detaches the engine atomically and begins disposing it, so later commands are
 * ignored until the next start.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using Constants = DorleRex.Helper.Constants;
using DorleRex.Helper;
using DorleRex.Main;
using CaptureScreenLib.Helper;
using System.Windows.Media.Imaging;
using NeMF;

namespace DorleRex.Playback
{
    public sealed class Player : DispatcherObject, INotifyPropertyChanged, IDisposable, IPlayer
    {
        /// <summary>
        /// Single D3DImage exposed as RenderingSurfaceSource for the player's whole lifetime.
        /// RenderSurface and ClearSurface change its back buffer, and both do so through the
        /// player's dispatcher because a D3DImage may only be touched on the thread that owns it.
        /// </summary>
        private readonly D3DImage surface = new D3DImage();

        private Uri sourceUri;
        /// <summary>
        /// The attached engine, or null when stopped. It is swapped with Interlocked.Exchange or
        /// CompareExchange, and the Set* accessors compare their sender against it by reference so
        /// that callbacks from a replaced or disposed engine are dropped.
        /// </summary>
        private IPlaybackThread playbackThread;
        private MediaPlayerState state;
        private TimeSpan position;
        private int currentTrack;
        private bool canSeek;
        private bool canFrameStepForward;
        private bool canFrameStepBackward;
        private System.IntPtr targetWindow;
        private Size displayArea;
        
        /// <summary>
        /// Starts at one second, and PlaybackThreadProc writes this field back to one second
        /// directly before each setup, bypassing the Duration change notification.
        /// </summary>
        private TimeSpan duration = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Chosen in the constructor; StartPlayback reads it only to pick the WPF render mode on
        /// Windows 7.
        /// </summary>
        private readonly RenderingTargetType targetType = RenderingTargetType.WinHandle;
        private string renderingMode;
        private IEnumerable<string> renderingModes;
        private AudioOutputMode audioOutputMode;
        private bool isAudioPostProcessingDisabled;
        private bool isRepeatActive;
        private readonly PlaybackEventLog playbackLog = new PlaybackEventLog();
        /// <summary>
        /// Kept by SetRenderingMode even while no engine is attached, and copied into the setup
        /// arguments of every later start.
        /// </summary>
        private string sessionRenderingMode = string.Empty;
        /// <summary>
        /// Passed into the setup arguments of each start. SetDynamicRangeControl updates it only
        /// while an engine is attached.
        /// </summary>
        private int compressionLevel = 100;
        /// <summary>
        /// Stored by SetHardwareAcceleration whether or not an engine is attached, so the choice
        /// carries into the next start's setup arguments.
        /// </summary>
        private bool hardwareAcceleration = true;
        private IEnumerable<double> availableSpeeds;

        private double speed = 1;
        private double lastRequestedSpeed = 1;
        /// <summary>
        /// With a maximum of 1, IsBusy turns true as soon as one queued start is executing on the
        /// worker.
        /// </summary>
        private readonly int threadCountMaximum = 1;
        /// <summary>
        /// Changed only with Interlocked around PlaybackThreadProc on the worker thread; read by
        /// ThreadCount and IsBusy on other threads.
        /// </summary>
        private int threadCount;
        /// <summary>
        /// Together with volume, copied into the setup arguments at each start.
        /// </summary>
        private bool mute;
        private double volume;
        /// <summary>
        /// Both collections are handed out directly by their properties, so callers fill and clear
        /// them; the player itself only reads the subtitle count.
        /// </summary>
        private readonly ObservableCollection<PlayerSettingViewModel> videoLanguages = new ObservableCollection<PlayerSettingViewModel>();
        private readonly ObservableCollection<Object> videoSubtitles = new ObservableCollection<Object>();
        private double frameRate;
        private bool isVideoRotated;
        private int initialSubtitleIndex = -1;
        /// <summary>
        /// Shared by all players. When set, each queued start waits on it for at most 5000 ms
        /// before running.
        /// </summary>
        private static EventWaitHandle terminateHandle;
        /// <summary>
        /// Auto-reset, so each CreatePlaybackThread call consumes exactly one signal from the
        /// worker it just started.
        /// </summary>
        private EventWaitHandle workerThreadStarted = new EventWaitHandle(false, EventResetMode.AutoReset);
        /// <summary>
        /// Cleared at each start and set when engine setup throws.
        /// </summary>
        private bool isError;
        /// <summary>
        /// Worker thread hosting the engine's dispatcher; StartPlayback reuses it across plays
        /// while it is alive and an engine is attached.
        /// </summary>
        private Thread thread;
        private int videoStreamNum;
        private int audioStreamNum;

        private static string lastOpenFileDialogPath = string.Empty;

        /// <summary>
        /// HRESULT that SetupExceptionToError maps to PlaybackStartNoAudioDevice. It is compared
        /// after an unchecked cast to int because COMException.ErrorCode is an int.
        /// </summary>
        private const uint PTTErrorNoAudioDevice = 0x80040203;

        /// <summary>
        /// Raised synchronously on the player's dispatcher by ReportPlaybackFailed, so the
        /// reporting thread waits for the handlers.
        /// </summary>
        public event EventHandler<PlaybackFailedEventArgs> PlaybackFailed;

        /// <summary>
        /// Raised on the worker thread with the same argument object that is passed to the engine's
        /// Setup immediately afterwards.
        /// </summary>
        public event EventHandler<MediaPlayerSetupEventArgs> Setup;

        /// <summary>
        /// Raised on the worker thread with null arguments once the engine's Setup has returned
        /// without throwing.
        /// </summary>
        public event EventHandler<EventArgs> SetupFinished;

        /// <summary>
        /// Always raised through ReportPropertyChanged, which queues it on the player's dispatcher.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised with null arguments on the calling thread by SendOffsetSubtitleEvent.
        /// </summary>
        public event EventHandler<EventArgs> OffsetSubtitleEvent;

        /// <summary>
        /// Raised synchronously on whichever thread calls ReportTranscodeFinished; it is not
        /// marshalled to the dispatcher.
        /// </summary>
        public event EventHandler<ExportEventArgs> TranscodeFinished;

        public event EventHandler<ExportEventArgs> CreateFinished;

        /// <summary>
        /// Only records the rendering target; no worker thread or engine exists until a Play
        /// overload or Load is called.
        /// </summary>
        public Player(RenderingTargetType targetType)
        {
            this.targetType = targetType;
        }

        public Uri SourceUri
        {
            get { return this.sourceUri; }
        }

        public ImageSource RenderingSurfaceSource
        {
            get { return surface; }
        }

        /// <summary>
        /// Like the other notifying setters in this class, it raises PropertyChanged only when the
        /// value actually differs. The event is queued, so listeners see it after the setter has
        /// returned.
        /// </summary>
        public MediaPlayerState State
        {
            get { return state; }
            private set
            {
                if (state != value)
                {
                    state = value;
                    ReportPropertyChanged("State");
                }
            }
        }

        /// <summary>
        /// Reset to 1 by every Play overload and set by RequestSpeed, whereas Speed reflects only
        /// what the engine reports through SetSpeed.
        /// </summary>
        public double LastRequestedSpeed
        {
            get { return lastRequestedSpeed; }
            private set
            {
                if (lastRequestedSpeed != value)
                {
                    lastRequestedSpeed = value;
                    ReportPropertyChanged("LastRequestedSpeed");
                }
            }
        }

        public double Speed
        {
            get { return speed; }
            private set
            {
                if (speed != value)
                {
                    speed = value;
                    ReportPropertyChanged("Speed");
                }
            }
        }

        public IEnumerable<double> AvailableSpeeds
        {
            get { return availableSpeeds; }
            private set
            {
                if (availableSpeeds != value)
                {
                    availableSpeeds = value;
                    ReportPropertyChanged("AvailableSpeeds");
                }
            }
        }

        /// <summary>
        /// Only the two shorter Play(Uri, ...) overloads assign this; the longer Uri overload and
        /// the media-item overload leave the previous value in place.
        /// </summary>
        public TimeSpan StartPosition
        {
            get;
            private set;
        }

        public TimeSpan Duration
        {
            get { return duration; }
            private set
            {
                if (duration != value)
                {
                    duration = value;
                    ReportPropertyChanged("Duration");
                }
            }
        }

        /// <summary>
        /// These media-information properties have public setters and raise no notification
        /// themselves. StartPlayback zeroes or empties them, and the engine fills them through the
        /// Set* accessors, which raise the change explicitly.
        /// </summary>
        public double FileSize
        {
            get;
            set;
        }

        public int Width
        {
            get;
            set;
        }

        public int Height
        {
            get;
            set;
        }

        public uint PixelAspectratioDenominator
        {
            get;
            set;
        }

        public uint PixelAspectratioNumerator
        {
            get;
            set;
        }

        public string CurrentAudioCodec
        {
            get;
            set;
        }

        public string CurrentVideoCodec
        {
            get;
            set;
        }

        public string AudioChannel
        {
            get;
            set;
        }

        public double AudioBitRate
        {
            get;
            set;
        }

        public double AudioBitsPerSample
        {
            get;
            set;
        }

        public double VideoBitRate
        {
            get;
            set;
        }
       

        /// <summary>
        /// The newest entry in the attached engine's error log, or null when no engine is attached
        /// or nothing was logged. Because Stop detaches the engine, errors logged before a stop are
        /// no longer visible here afterwards.
        /// </summary>
        public EventArgs LastError
        {
            get
            {
                EventArgs result = null;
                if (playbackThread != null)
                {
                    result = playbackThread.EventsLog.PlaybackErrors.LastOrDefault();
                }
                return result;
            }
        }

        public TimeSpan Position
        {
            get { return position; }
            private set
            {
                if (position != value)
                {
                    position = value;
                    ReportPropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// Unlike most setters here, this one notifies even when the value is unchanged.
        /// SelectTrack writes the field directly, so a notification comes only when the engine
        /// confirms the track through SetCurrentTrack.
        /// </summary>
        public int CurrentTrack
        {
            get { return currentTrack; }
            private set
            {
                currentTrack = value;
                ReportPropertyChanged("CurrentTrack");
            }
        }

        public int ThreadCount
        {
            get { return threadCount; }
        }

        /// <summary>
        /// True from the moment a queued start begins on the worker until PlaybackThreadProc
        /// returns, and that span includes the engine's Run call.
        /// </summary>
        public bool IsBusy
        {
            get { return ThreadCount >= this.threadCountMaximum; }
        }

        public bool CanSeek
        {
            get { return canSeek; }
            private set
            {
                if (canSeek != value)
                {
                    canSeek = value;
                    ReportPropertyChanged("CanSeek");
                }
            }
        }

        /// <summary>
        /// Constant; the player never reports that seeking needs an explicit pause.
        /// </summary>
        public bool CanPauseForSeeking
        {
            get { return true; }
        }

        public bool CanFrameStepForward
        {
            get { return canFrameStepForward; }
            private set
            {
                if (canFrameStepForward != value)
                {
                    canFrameStepForward = value;
                    ReportPropertyChanged("CanFrameStepForward");
                }
            }
        }

        public bool CanFrameStepBackward
        {
            get { return canFrameStepBackward; }
            private set
            {
                if (canFrameStepBackward != value)
                {
                    canFrameStepBackward = value;
                    ReportPropertyChanged("CanFrameStepBackward");
                }
            }
        }

        /// <summary>
        /// Constant false, so callers use their own speed cycle instead of AvailableSpeeds.
        /// </summary>
        public bool ShallUsePlayerSpeedsAsSpeedCycle
        {
            get { return false; }
        }

        public IEnumerable<string> RenderingModes
        {
            get
            {
                return renderingModes;
            }
            private set
            {
                if (this.renderingModes != value)
                {
                    this.renderingModes = value;
                    this.ReportPropertyChanged("RenderingModes");
                }
            }
        }

        public string RenderingMode
        {
            get
            {
                return renderingMode;
            }
            private set
            {
                if (renderingMode != value)
                {
                    renderingMode = value;
                    this.ReportPropertyChanged("RenderingMode");
                }
            }
        }

        public ObservableCollection<PlayerSettingViewModel> VideoLanguages
        {
            get { return this.videoLanguages; }
        }

        public ObservableCollection<Object> Subtitles
        {
            get { return this.videoSubtitles; }
        }

        public RenderingTargetType TargetType
        {
            get
            {
                return targetType;
            }
        }

        /// <summary>
        /// Forwarded to the engine only when the handle changes and an engine is attached. A start
        /// takes its window handle from the main window's HwndSource, not from this value.
        /// </summary>
        public System.IntPtr TargetWindow
        {
            get
            {
                return targetWindow;
            }
            set
            {
                if (targetWindow != value)
                {
                    targetWindow = value;
                    SetVideoWindow(targetWindow);
                }
            }
        }

        /// <summary>
        /// Same pattern as TargetWindow: the size is stored, and it is pushed to the engine only on
        /// change and only while one is attached.
        /// </summary>
        public Size DisplayArea
        {
            get
            {
                return displayArea;
            }
            set
            {
                if (displayArea != value)
                {
                    displayArea = value;
                    SetDisplayArea(displayArea);
                }
            }
        }

        /// <summary>
        /// The getter refreshes the cached flag from the engine when one is attached. The setter
        /// always caches the flag, and PlaybackThreadProc applies the cached value to the engine
        /// after each setup, so a choice made while stopped survives into the next start.
        /// </summary>
        public bool IsRepeatActive
        {
            get
            {
                IPlaybackThread thread = playbackThread;
                if (thread != null)
                {
                    this.isRepeatActive = thread.IsRepeatActive;
                }
                return this.isRepeatActive;
            }
            set
            {
                IPlaybackThread thread = playbackThread;
                this.isRepeatActive = value;
                if (thread != null)
                {
                    thread.IsRepeatActive = value;
                }
            }
        }

        public double FrameRate
        {
            get
            {
                return frameRate;
            }
            private set
            {
                if (this.frameRate != value)
                {
                    this.frameRate = value;
                    this.ReportPropertyChanged("FrameRate");
                }
            }
        }

        /// <summary>
        /// Notifies on every assignment, including an unchanged value; the same holds for
        /// AudioStreamNum.
        /// </summary>
        public int VideoStreamNum
        {
            get
            {
                return this.videoStreamNum;
            }

            private set
            {
                this.videoStreamNum = value;
                this.ReportPropertyChanged("VideoStreamNum");
            }
        }

        public int AudioStreamNum
        {
            get
            {
                return this.audioStreamNum;
            }

            private set
            {
                this.audioStreamNum = value;
                this.ReportPropertyChanged("AudioStreamNum");
            }
        }

        /// <summary>
        /// Has no change notification; Reset sets it to false and the engine sets it through
        /// SetCanRotateVideo.
        /// </summary>
        public bool CanRotateVideo
        {
            get;
            private set;
        }

        public bool IsVideoRotated
        {
            get
            {
                return isVideoRotated;
            }
            private set
            {
                if (isVideoRotated != value)
                {
                    isVideoRotated = value;
                    ReportPropertyChanged("IsVideoRotated");
                }
            }
        }

        public bool IsSubtitlesChanged
        {
            get;
            set;
        }


        /// <summary>
        /// LastRequestedSpeed goes back to 1 even when no engine is attached; the resume request
        /// itself is dropped in that case.
        /// </summary>
        public void Play()
        {
            LastRequestedSpeed = 1;
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.BeginPlay();
            }
        }

        public void PlayPlaylist(IEnumerable<ViewModels.IUIMediaItem> mediaItems, int index)
        {
        }

        public void Pause()
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.BeginPause();
            }
        }

        public void CancelFrameStepping()
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.BeginCancelFrameStepping();
            }
        }

        public void FrameStepForward()
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.BeginFrameStepGoForward();
            }
        }

        public void FrameStepBackward()
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.BeginFrameStepGoBackward();
            }
        }

        /// <summary>
        /// The engine is detached before Reset runs, so Reset's null-sender guards match and the
        /// exposed state returns to Stop, while callbacks still arriving from the old engine are
        /// ignored. The returned handle comes from the engine's BeginDispose and lets a caller wait
        /// for teardown; it is null if nothing was attached.
        /// </summary>
        public EventWaitHandle Stop()
        {
            IPlaybackThread oldThread = Interlocked.Exchange(ref playbackThread, null);
            Reset(null, MediaPlayerState.Stop);
            return (oldThread != null) ? oldThread.BeginDispose() : null;

        }

        public void IncreasePositionBy(TimeSpan time)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.IncreasePositionBy(time);
            }
        }

        /// <summary>
        /// Both Seek overloads issue the same BeginSeek with only the position.
        /// </summary>
        public void Seek(TimeSpan newPosition)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.BeginSeek(newPosition);
            }
        }

        public void Seek(TimeSpan newPosition, bool paused)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.BeginSeek(newPosition);
            }
        }

        public void PlayPlaylistItem(int index)
        {
        }

        /// <summary>
        /// Records the source and start position, then starts with rotation 0, every enhancement
        /// off, default HDR metadata and no pause.
        /// </summary>
        public void Play(Uri mediaUri, TimeSpan startPosition)
        {
            this.sourceUri = mediaUri;
            LastRequestedSpeed = 1;

            StartPosition = startPosition;

            StartPlayback(mediaUri, startPosition, false, 0, false, false, false, new HDRMetaData(), false, false);
        }

        /// <summary>
        /// Same as the two-argument overload, except that the paused flag is passed through.
        /// </summary>
        public void Play(Uri mediaUri, TimeSpan startPosition, bool isPaused)
        {
            this.sourceUri = mediaUri;
            LastRequestedSpeed = 1;

            StartPosition = startPosition;

            StartPlayback(mediaUri, startPosition, isPaused, 0, false, false, false, new HDRMetaData(), false, false);
        }

        // ScreenRecorder Added
        public void Play(Uri mediaUri, TimeSpan startPosition, bool isPaused, int videoRotation,
            bool isHighDefinitionUpscaleEnabled, bool isFrameRateOptimizationEnabled, bool isAutoColorEnabled, HDRMetaData HDRMetadata, bool isHDR, bool isPlaybackWithSuperResolution)
        {
            // This overload leaves StartPosition unchanged and forwards every option as given.
            this.sourceUri = mediaUri;
            LastRequestedSpeed = 1;

            StartPlayback(mediaUri, startPosition, isPaused, videoRotation,
                isHighDefinitionUpscaleEnabled, isFrameRateOptimizationEnabled, isAutoColorEnabled, HDRMetadata, isHDR, isPlaybackWithSuperResolution);
        }

        /// <summary>
        /// Delegates to the full Uri overload with a zero start position, not paused and all
        /// options off.
        /// </summary>
        public void Play(Uri mediaUri)
        {
            this.sourceUri = mediaUri;

            Play(mediaUri, TimeSpan.Zero, false, 0, false, false, false, new HDRMetaData(), false, false);
        }

        /// <summary>
        /// The media item is passed on as the setup Source. SourceUri is not changed here, so it
        /// keeps whatever the last Uri start or Stop left in it.
        /// </summary>
        public void Play(ViewModels.IUIMediaItem mediaItem, System.TimeSpan startPosition, bool isPaused, int videoRotation, bool isHighDefinitionUpscaleEnabled, bool isFrameRateOptimizationEnabled, bool isAutoColorEnabled, HDRMetaData HDRMetadata, bool isHDR, bool isPlaybackWithSuperResolution)
        {
            LastRequestedSpeed = 1;

            StartPlayback(mediaItem, startPosition, isPaused, videoRotation,
                isHighDefinitionUpscaleEnabled, isFrameRateOptimizationEnabled, isAutoColorEnabled, HDRMetadata, isHDR, isPlaybackWithSuperResolution);
        }

        public void SetPlaylist(IEnumerable<ViewModels.IUIMediaItem> mediaItems, int index)
        {
        }

        public void Next()
        {
        }

        public void Previous()
        {
        }

        public void SetPlayMode(string playMode)
        {
        }

        /// <summary>
        /// Most settings calls from here on only forward to the attached engine and are dropped
        /// when none is attached; the exceptions below also keep a copy for the next start.
        /// </summary>
        public void SetReferenceResolution(Size size)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.SetReferenceResolution(size);
            }
        }

        /// <summary>
        /// The mode is kept in sessionRenderingMode before the engine check, so it also applies to
        /// the next start's setup.
        /// </summary>
        public void SetRenderingMode(string mode)
        {
            IPlaybackThread thread = playbackThread;
            this.sessionRenderingMode = mode;
            if (thread != null)
            {
                thread.SetRenderingMode(mode);
            }
        }

        /// <summary>
        /// The level is stored only while an engine is attached. A level given while stopped is not
        /// kept, and the next start uses the last level that was accepted.
        /// </summary>
        public void SetDynamicRangeControl(string mode, int level)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                this.compressionLevel = level;
                thread.SetDynamicRangeControl(mode, this.compressionLevel);
            }
        }

        /// <summary>
        /// Stored, like compressionLevel, only while an engine is attached, and passed to later
        /// starts.
        /// </summary>
        public void SetAudioOutputMode(AudioOutputMode mode)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                this.audioOutputMode = mode;
                thread.SetAudioOutputMode(mode);
            }
        }

        public void SetAudioPostProcessing(bool isDisabled)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                this.isAudioPostProcessingDisabled = isDisabled;
                thread.SetAudioPostProcessing(isDisabled);
            }
        }

        public void SetVideoRenderer(string renderer)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.SetVideoRenderer(renderer);
            }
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

        public void SetDeinterlacingMode(string mode)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.SetDeinterlacing(mode);
            }
        }

        /// <summary>
        /// Stored unconditionally, then forwarded when an engine is attached.
        /// </summary>
        public void SetHardwareAcceleration(bool mode)
        {
            IPlaybackThread thread = playbackThread;
            this.hardwareAcceleration = mode;
            if (thread != null)
            {
                thread.SetHardwareAcceleration(mode);
            }
        }

        /// <summary>
        /// The request is recorded and sent only with an engine attached. Speed itself changes
        /// later, when the engine reports the applied value through SetSpeed.
        /// </summary>
        public void RequestSpeed(double newSpeed)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                LastRequestedSpeed = newSpeed;
                thread.BeginSetSpeed(newSpeed);
            }
        }

        void SetDisplayArea(Size size)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.SetDisplayArea(size);
            }
        }

        void SetVideoWindow(System.IntPtr handle)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.SetVideoWindow(handle);
            }
        }

        /// <summary>
        /// The field is written without notification; CurrentTrack raises its change only when the
        /// engine calls SetCurrentTrack back.
        /// </summary>
        public void SelectTrack(int index)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                this.currentTrack = index;
                thread.SetCurrentTrack(index);
            }
        }

        public void RotateVideo(bool clockwise)
        {
            IPlaybackThread thread = playbackThread;
            if(thread != null)
            {
                thread.BeginRotateVideo(clockwise);
            }
        }

        public void SetAutoColor(bool enabled)
        {
            IPlaybackThread thread = playbackThread;
            if(thread != null)
            {
                thread.BeginSetAutoColor(enabled);
            }
        }

        public void SetHighDefinitionUpscale(bool enabled)
        {
            IPlaybackThread thread = playbackThread;
            if(thread != null)
            {
                thread.BeginSetHighDefinitionUpscale(enabled);
            }
        }

        #region Thread management

        /// <summary>
        /// The worker is STA, and it is a background thread so it cannot keep the process alive.
        /// Blocking until the worker signals guarantees that its dispatcher exists and is pumping
        /// before Dispatcher.FromThread is called on it; without the wait that call could return
        /// null. The field is overwritten, so the player tracks only the newest worker.
        /// </summary>
        private void CreatePlaybackThread()
        {
            thread = new Thread(WorkerThreadFunction);
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            workerThreadStarted.WaitOne();
        }

        private void WorkerThreadFunction()
        {
            // Dispatcher.CurrentDispatcher creates this thread's dispatcher. The signal is queued
            // at Send priority, so it runs as the first item once Dispatcher.Run starts pumping.
            Dispatcher.CurrentDispatcher.BeginInvoke((ThreadStart)delegate
            {
                if (workerThreadStarted != null)
                    workerThreadStarted.Set();
            },
           DispatcherPriority.Send);
            // Blocks for the worker's lifetime and processes the queued starts and loads one at a
            // time until the dispatcher is shut down.
            Dispatcher.Run();
        }

        #endregion

        /// <summary>
        /// Runs on the caller's thread and returns as soon as the start procedure is queued, so the
        /// engine is set up asynchronously. State becomes Starting immediately and the media
        /// information is cleared so no values from the previous file remain visible.
        /// </summary>
        private void StartPlayback(object source, TimeSpan startPosition, bool isPaused, int videoRotation, bool isHighDefinitionUpscaleEnabled, bool isFrameRateOptimizationEnabled, bool isAutoColorEnabled, HDRMetaData hDRMetaData, bool isHDR = false, bool isPlaybackWithSuperResolution = false)
        {
            // Without a main window there is no HwndSource to render into. Nothing is changed and
            // no start is queued.
            if (Application.Current.MainWindow == null)
            {
                Trace.Fail("Invalid application state for playback");
                return;
            }
            MHStackTrace.Instance.TraceMessage("StartPlayback");

            // Assigned directly rather than through the sender-guarded SetState, so it takes
            // effect whether or not an engine is attached.
            State = MediaPlayerState.Starting;
            CurrentAudioCodec = "";
            Width = 0;
            Height = 0;
            PixelAspectratioDenominator = 0;
            PixelAspectratioNumerator = 0;
            FileSize = 0;
            CurrentVideoCodec = "";
            FrameRate = 0;
            AudioChannel = "";
            AudioBitRate = 0;
            AudioBitsPerSample = 0;
            VideoBitRate = 0;
            isError = false;
            // This local shadows the TargetWindow field and does not change it; the handle sent to
            // the engine comes from here.
            HwndSource targetWindow = (HwndSource)PresentationSource.FromDependencyObject(Application.Current.MainWindow);

            // The win 7 osversion is 6.1
            if ((Environment.OSVersion.Version.Major == 6) && (Environment.OSVersion.Version.Minor == 1))
            {
                // Reached only on Windows 7 (6.1). For example, a Direct3D11 target keeps
                // RenderMode.Default there, while any other target forces WPF composition to
                // software; on version 10.0 neither assignment runs.
                if (targetType == RenderingTargetType.Direct3D11)
                {
                    targetWindow.CompositionTarget.RenderMode = RenderMode.Default;
                }
                else
                {
                    targetWindow.CompositionTarget.RenderMode = RenderMode.SoftwareOnly;
                }
            }

            System.IntPtr windowHandle = targetWindow.Handle;
            // Tells PlaybackThreadProc whether to build a fresh engine or to set up the attached
            // one again.
            bool isNewThread = false;
            // A worker thread is created once and reused; a new one is made if none exists, the
            // previous one has ended, or no playback object is attached: Stop disposes that object,
            // which shuts its worker's dispatcher down.
            if ((thread == null) || (!thread.IsAlive) || (playbackThread == null))
            {
                isNewThread = true;
                CreatePlaybackThread();
            }

            if (thread != null)
            {
                // Items queued on the worker run strictly in order, so a second start waits until
                // the previous queued item has returned.
                Dispatcher.FromThread(thread).BeginInvoke(
                    (Action)delegate {
                        if (terminateHandle != null)
                        {
                            // The wait result is ignored, so the start proceeds after at most five
                            // seconds whether or not the handle was signalled.
                            terminateHandle.WaitOne(5000);
                        }
                        try
                        {
                            // The increment happens before the procedure, and the decrement is in
                            // finally, so ThreadCount returns to its earlier value even when the
                            // procedure throws.
                            Interlocked.Increment(ref threadCount);
                            ReportPropertyChanged("ThreadCount");

                            PlaybackThreadProc(windowHandle, source, startPosition, isPaused, videoRotation,
                                isHighDefinitionUpscaleEnabled, isFrameRateOptimizationEnabled, isAutoColorEnabled, hDRMetaData, isHDR, isPlaybackWithSuperResolution, isNewThread);
                        }
                        finally
                        {
                            Interlocked.Decrement(ref threadCount);
                            ReportPropertyChanged("ThreadCount");
                        }
                    }
            );
            }
        }

        /// <summary>
        /// Runs on the worker thread. It attaches or reuses the engine, resets the exposed state,
        /// builds the setup arguments from the call and the stored session settings, configures the
        /// engine and then runs it. Any setup exception is mapped to a PlaybackError, reported, and
        /// followed by a stop.
        /// </summary>
        private void PlaybackThreadProc(System.IntPtr hwnd, object source, TimeSpan startPosition, bool isPaused, int videoRotation, bool isUpscaleEnabled, bool isFrameRateOptimizationEnabled, bool isAutoColorEnabled, HDRMetaData hDRMetaData, bool isHDR, bool isPlaybackWithSuperResolution,  bool isNewThread)
        {
            IPlaybackThread thread = null;
            IPlaybackThread oldThread = null;
            try
            {
                if (isNewThread)
                {
                    thread = new HDRPlaybackThread(this);
                    if (thread == null)
                    {
                        return;
                    }
                    var log = playbackLog; // this.playbackLog; stops mct eventsource from being unsubscribed if the player window closes
                    // The new engine is attached before Reset and SetPosition, because those calls
                    // take effect only for the attached engine. The previous one is disposed in
                    // finally only after setup has finished or failed.
                    oldThread = Interlocked.Exchange(ref playbackThread, thread);
                }
                else
                {
                    // A reused engine receives Setup again with the new source and options.
                    thread = this.playbackThread;
                }
                
                // Written to the field without notification. If the engine later reports exactly
                // one second through SetDuration, no change is raised.
                this.duration = TimeSpan.FromSeconds(1.0);
                Reset(thread, MediaPlayerState.Starting);
                // Reset has just zeroed Position, so this shows the requested start position while
                // the engine loads.
                SetPosition(thread, startPosition);

                MediaPlayerSetupEventArgs eventArgs = new MediaPlayerSetupEventArgs()
                {
                    WindowHandle = hwnd,
                    Source = source,
                    StartPosition = startPosition,
                    IsPaused = isPaused,
                    RenderingMode = sessionRenderingMode,
                    CompressionLevel = compressionLevel,
                    AudioOutputMode = audioOutputMode,
                    IsAudioPostProcessingDisabled = isAudioPostProcessingDisabled,
                    HardwareAcceleration = hardwareAcceleration,
                    Mute = mute,
                    Volume = volume,
                    VideoRotation = videoRotation,
                    IsHighDefinitionUpscaleEnabled = isUpscaleEnabled,
                    IsFrameRateOptimizationEnabled = isFrameRateOptimizationEnabled,
                    IsAutoColorEnabled = isAutoColorEnabled,
                    HDRMetadata = hDRMetaData,
                    IsPlaybackWithSuperResolution = isPlaybackWithSuperResolution
                };

                if (Setup != null)
                {
                    Setup(this, eventArgs);
                }
                // Any exception thrown here, including from the Setup handlers above, is mapped to
                // a playback error by the catch below.
                thread.Setup(eventArgs);

                if (thread != null && this.SetupFinished != null)
                {
                    SetupFinished(this, null);
                }
                // Applied after Setup so the cached repeat flag from IsRepeatActive reaches the
                // configured engine.
                thread.IsRepeatActive = this.isRepeatActive;
            }
            catch (Exception ex)
            {

                MHStackTrace.Instance.TraceMessage("Playback thread failed:{0}", ex.ToString());
                isError = true;
                // Reported before Stop so the error still lands in the attached engine's event
                // log; the Invoke blocks this worker until the PlaybackFailed handlers have
                // returned.
                ReportPlaybackFailed(SetupExceptionToError(ex));
                Stop();
                // Stop has just cleared the attached engine, so this guarded reset takes effect
                // only when thread is still null; otherwise the Stop state left by Stop remains.
                Reset(thread, MediaPlayerState.Error);
                return;
            }
            finally
            {
                if (oldThread != null)
                {
                    // Runs on both the success and the failure path, and always before Run, so the
                    // replaced engine is torn down before the new one starts.
                    oldThread.Dispose();
                }
            }
            // Reached only after a successful setup. ThreadCount stays raised until Run returns.
            thread.Run();
        }

        /// <summary>
        /// Each step is guarded by sender, so a null sender changes the exposed state only while no
        /// engine is attached, as in Stop after the exchange. Clearing the source URI on Stop is
        /// not guarded.
        /// </summary>
        private void Reset(IPlaybackThread sender, MediaPlayerState newState)
        {
            SetSpeed(sender, 1);
            SetPosition(sender, TimeSpan.Zero);
            SetAvailableSpeeds(sender, Enumerable.Empty<double>());
            SetCanFrameStepBackward(sender, false);
            SetCanFrameStepForward(sender, false);
            SetCanRotateVideo(sender, false);
            SetCanSeek(sender, false);
            SetState(sender, newState);
            SetIsVideoRotated(sender, false);
            if (newState == MediaPlayerState.Stop)
            {
                SetEmptyMediaItem();
            }
        }

        private void SetEmptyMediaItem()
        {
            this.sourceUri = null;
        }

        private static PlaybackError SetupExceptionToError(Exception ex)
        {
            // The order matters: FileNotFoundException and DirectoryNotFoundException derive from
            // IOException, so testing IOException first would report a missing file as locked.
            // Anything unmatched, including other COM errors, is reported as a corrupt file.
            if ((ex is FileNotFoundException) || (ex is DirectoryNotFoundException))
            {
                return PlaybackError.PlaybackStartFileNotFound;
            }
            if (ex is UnauthorizedAccessException)
            {
                return PlaybackError.PlaybackStartAccessDenied;
            }
            if ((ex is IOException) || (ex is TimeoutException))
            {
                return PlaybackError.PlaybackStartFileLocked;
            }
            COMException ce = ex as COMException;
            if ((ce != null) && (ce.ErrorCode == unchecked((int)PTTErrorNoAudioDevice)))
            {
                return PlaybackError.PlaybackStartNoAudioDevice;
            }
            return PlaybackError.PlaybackStartFileCorrupt;
        }

        #region PropertyChanged

        private void ReportPropertyChanged(string propertyName)
        {
            // BeginInvoke lets the worker thread report changes without waiting for the UI. The
            // handler list is read when the queued item runs, and notifications arrive in the
            // order they were queued.
            Dispatcher.BeginInvoke((Action)delegate
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            });
        }

        #endregion PropertyChanged

        #region PlaybackFailed

        internal void ReportPlaybackFailed(PlaybackFailedEventArgs eventArgs)
        {
            // Logging into the engine's EventsLog is what makes the error visible through
            // LastError; with no engine attached the error is only raised.
            if (playbackThread != null)
            {
                playbackThread.EventsLog.ErrorReported = DateTime.Now;
                playbackThread.EventsLog.PlaybackErrors.Add(eventArgs);
            }
            Dispatcher.Invoke((Action)delegate
            {
                if (PlaybackFailed != null)
                {
                    PlaybackFailed(this, eventArgs);
                }
            });
        }

        /// <summary>
        /// The overloads below only wrap their arguments in PlaybackFailedEventArgs and report
        /// through the main overload.
        /// </summary>
        internal void ReportPlaybackFailed(PlaybackError error, string fileName)
        {
            ReportPlaybackFailed(new PlaybackFailedEventArgs(error, fileName));
        }

        internal void ReportPlaybackFailed(PlaybackError error, Guid contentGuid)
        {
            ReportPlaybackFailed(new PlaybackFailedEventArgs(error, contentGuid));
        }

        /// <summary>
        /// Reports a playback failure occurred with the specified playback error.
        /// </summary>
        /// <param name="error">The specified playback error.</param>
        internal void ReportPlaybackFailed(PlaybackError error)
        {
            ReportPlaybackFailed(new PlaybackFailedEventArgs(error));
        }

        #endregion


        #region IPlaybackThread accessors

        internal void ClearSurface(IPlaybackThread sender)
        {
            // Also acts when no engine is attached, so a detached engine can still blank the
            // surface. A zero back-buffer pointer detaches the last frame from the D3DImage.
            if (sender == playbackThread || playbackThread == null)
            {
                try
                {
                    //the Dispatch Unhandled exception  Cross-thread operation not valid: Control 'main' accessed from a thread other than the thread it was created on.
                    //change from BeginInvoke to Invoke.
                    Dispatcher.Invoke((Action)delegate
                    {
                        surface.Lock();
                        playbackLog.SetLastClearSurface(DateTime.Now);
                        surface.SetBackBuffer(D3DResourceType.IDirect3DSurface9, System.IntPtr.Zero);
                        surface.Unlock();
                    });
                }
                catch (Exception ex)
                {
                    // Failures are traced and swallowed, so a failed clear never propagates to the
                    // engine.
                    MHStackTrace.Instance.TraceMessage(ex.Message);
                }
            }
        }

        /// <summary>
        /// Every accessor from here on compares the sender by reference with the field at call
        /// time. A callback from an engine that has been replaced or stopped is silently dropped,
        /// so it cannot overwrite the current session's state.
        /// </summary>
        internal void SetState(IPlaybackThread sender, MediaPlayerState value)
        {
            if (sender == playbackThread)
            {
                State = value;
            }
        }

        internal void SetSpeed(IPlaybackThread sender, double value)
        {
            if (sender == playbackThread)
            {
                Speed = value;
            }
        }

        internal void SetLastRequestedSpeed(IPlaybackThread sender, double value)
        {
            if (sender == playbackThread)
            {
                LastRequestedSpeed = value;
            }
        }

        internal void SetAvailableSpeeds(IPlaybackThread sender, IEnumerable<double> value)
        {
            if (sender == playbackThread)
            {
                AvailableSpeeds = value;
            }
        }

        private void SendOffsetSubtitleEvent()
        {
            if (OffsetSubtitleEvent != null)
            {
                OffsetSubtitleEvent(this, null);
            }
        }

        /// <summary>
        /// A negative index turns subtitles off. Other indices are shifted down by one for the
        /// engine: for example, 3 selects engine subtitle 2, and 0 is passed on as -1.
        /// </summary>
        public void SetSelectedSubtitle(int index)
        {
            var currentThread = playbackThread;
            if(currentThread == null)
                return;
            
            if(index < 0)
            {
                currentThread.SetNoSubtitle();
                return;
            }

            SelecSubtitle(currentThread, index);
            return;
        }

        public void OffsetSubtitle(int delayTime)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.OffsetSubtitle(delayTime);
            }
        }

        /// <summary>
        /// Subtracts one entry from Subtitles, matching the shift in SetSelectedSubtitle. For
        /// example, 5 entries with 3 main subtitles gives 4 &gt; 3, which is true, while 4 entries
        /// gives 3 &gt; 3, which is false. Without an engine the result is false.
        /// </summary>
        public bool HasExternalSubtitles()
        {
            IPlaybackThread thread = playbackThread;
            return thread != null && (Subtitles.Count - 1 > thread.MainSubtitleCount);
        }

        private void SelecSubtitle(IPlaybackThread sender, int index)
        {
            sender.SelectSubtitle(index - 1);
        }

        internal void SetDuration(IPlaybackThread sender, TimeSpan value)
        {
            if (sender == playbackThread)
            {
                Duration = value;
            }
        }

        internal void SetPosition(IPlaybackThread sender, TimeSpan value)
        {
            if (sender == playbackThread)
            {
                Position = value;
            }
        }

        /// <summary>
        /// This and the following media-information accessors notify explicitly because their
        /// properties are plain auto-properties, and they do so even when the value is unchanged.
        /// </summary>
        internal void SetFileSize(IPlaybackThread sender, double value)
        {
            if (sender == playbackThread)
            {
                this.FileSize = value;
                this.ReportPropertyChanged("FileSize");
            }
        }

        internal void SetWidth(IPlaybackThread sender, int value)
        {
            if (sender == playbackThread)
            {
                this.Width = value;
                this.ReportPropertyChanged("Width");
            }
        }
        internal void SetHeight(IPlaybackThread sender, int value)
        {
            if (sender == playbackThread)
            {
                this.Height = value;
                this.ReportPropertyChanged("Height");
            }
        }
        internal void SetPixelAspectratioDenominator(IPlaybackThread sender, uint value)
        {
            if (sender == playbackThread)
            {
                this.PixelAspectratioDenominator = value;
                this.ReportPropertyChanged("PixelAspectratioDenominator");
            }
        }

        internal void SetPixelAspectratioNumerator(IPlaybackThread sender, uint value)
        {
            if (sender == playbackThread)
            {
                this.PixelAspectratioNumerator = value;
                this.ReportPropertyChanged("PixelAspectratioNumerator");
            }
        }

        internal void SetCurrentVideoCodec(IPlaybackThread sender, string value)
        {
            if (sender == playbackThread)
            {
                this.CurrentVideoCodec = value;
                this.ReportPropertyChanged("CurrentVideoCodec");
            }
        }

        internal void SetAudioChannel(IPlaybackThread sender, string value)
        {
            if (sender == playbackThread)
            {
                this.AudioChannel = value;
                this.ReportPropertyChanged("AudioChannel");
            }
        }

        internal void SetAudioBitRate(IPlaybackThread sender, double value)
        {
            if (sender == playbackThread)
            {
                this.AudioBitRate = value;
                this.ReportPropertyChanged("AudioBitRate");
            }
        }

        internal void SetAudioBitsPerSample(IPlaybackThread sender, double value)
        {
            if (sender == playbackThread)
            {
                this.AudioBitsPerSample = value;
                this.ReportPropertyChanged("AudioBitsPerSample");
            }
        }

        internal void SetCurrentAudioCodec(IPlaybackThread sender, string value)
        {
            if (sender == playbackThread)
            {
                this.CurrentAudioCodec = value;
                this.ReportPropertyChanged("CurrentAudioCodec");
            }
        }

        internal void SetVideoBitRate(IPlaybackThread sender, double value)
        {
            if (sender == playbackThread)
            {
                this.VideoBitRate = value;
                this.ReportPropertyChanged("VideoBitRate");
            }
        }

        internal void SetCurrentTrack(IPlaybackThread sender, int value)
        {
            if (sender == playbackThread)
            {
                CurrentTrack = value;
            }
        }

        internal void SetCanSeek(IPlaybackThread sender, bool value)
        {
            if (sender == playbackThread)
            {
                CanSeek = value;
            }
        }

        internal void SetCanFrameStepForward(IPlaybackThread sender, bool value)
        {
            if (sender == playbackThread)
            {
                CanFrameStepForward = value;
            }
        }

        internal void SetCanFrameStepBackward(IPlaybackThread sender, bool value)
        {
            if (sender == playbackThread)
            {
                CanFrameStepBackward = value;
            }
        }

        internal void SetRenderingModes(IPlaybackThread sender, IEnumerable<string> available)
        {
            if (sender == playbackThread)
            {
                this.RenderingModes = available;
            }
        }

        /// <summary>
        /// When the mode is unchanged the setter stays silent, so a change is raised here instead.
        /// Either way exactly one notification goes out and listeners re-read the current mode.
        /// </summary>
        internal void SetRenderingMode(IPlaybackThread sender, string current)
        {
            if (sender == playbackThread)
            {
                if (this.RenderingMode == current)
                {
                    this.ReportPropertyChanged("RenderingMode");
                }
                this.RenderingMode = current;
            }
        }

        /// <summary>
        /// The uint is cast in the default unchecked context, so a value above int.MaxValue would
        /// become negative; AudioStreamNum behaves the same way.
        /// </summary>
        internal void SetVideoStreamNum(IPlaybackThread sender, uint value)
        {
            if (sender == playbackThread)
            {
                this.VideoStreamNum = (int)value;
            }
        }

        internal void SetAudioStreamNum(IPlaybackThread sender, uint value)
        {
            if (sender == playbackThread)
            {
                this.AudioStreamNum = (int)value;
            }
        }

        internal void SetCurrentFrameRate(IPlaybackThread sender, double value)
        {
            if (sender == playbackThread)
            {
                this.FrameRate = value;
            }
        }

        internal void SetCanRotateVideo(IPlaybackThread sender, bool value)
        {
            if(sender == playbackThread)
            {
                this.CanRotateVideo = value;
            }
        }

        internal void SetIsVideoRotated(IPlaybackThread sender, bool value)
        {
            if(sender == playbackThread)
            {
                this.IsVideoRotated = value;
            }
        }

        /// <summary>
        /// Has a public setter, but only SetSuperResolutionSupported raises its change
        /// notification.
        /// </summary>
        public bool IsSuperResolutionSupported { get; set; }

        internal void SetSuperResolutionSupported(IPlaybackThread sender, bool isSupported)
        {
            if(sender == playbackThread)
            {
                this.IsSuperResolutionSupported = isSupported;
                this.ReportPropertyChanged("IsSuperResolutionSupported");
            }
        }

        internal void Stop(IPlaybackThread sender)
        {
            // CompareExchange detaches the sender only if it is still attached, and it returns the
            // value held before the call whether or not that matched. oldThread is therefore
            // non-null whenever any engine was attached.
            IPlaybackThread oldThread = Interlocked.CompareExchange(ref playbackThread, null, sender);
            // The sender is disposed even when it had already been replaced.
            sender.Dispose();
            if ((oldThread != null) || (playbackThread == null))
            {
                // With a null sender the state setters apply only when no engine is attached
                // afterwards; SourceUri is cleared in any case.
                Reset(null, MediaPlayerState.Stop);
            }
        }
        /// <summary>
		/// when call present, other call to access this method... should under a mutex
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="pSurface"></param>
		internal void RenderSurface(IPlaybackThread sender, object pSurface)
        {
            // Frames from any engine other than the attached one are ignored and are not released
            // here.
            if (sender == playbackThread)
            {
                sender.EventsLog.LastRenderSurface = DateTime.Now;
                // GetIUnknownForObject adds a COM reference; the Release inside the delegate
                // balances it once the D3DImage holds the surface.
                System.IntPtr ppSurface = Marshal.GetIUnknownForObject(pSurface);
                // Invoke at Render priority blocks the engine until the frame has been handed
                // over. That keeps the surface alive for the D3DImage's use and releases it before
                // the engine continues.
                Dispatcher.Invoke((Action)delegate
                {
                    surface.Lock();
                    sender.EventsLog.UpdateLastSetBackBufferTo(DateTime.Now);
                    surface.SetBackBuffer(D3DResourceType.IDirect3DSurface9, ppSurface);
                    // The dirty rectangle covers the whole surface, so WPF presents the entire new
                    // frame. PixelWidth and PixelHeight are read after SetBackBuffer, so they
                    // describe the surface that was just set.
                    surface.AddDirtyRect(new Int32Rect(0, 0, surface.PixelWidth, surface.PixelHeight));
                    surface.Unlock();
                    Marshal.Release(ppSurface); //Release the object
                    // Drops the runtime wrapper's references at once instead of waiting for
                    // garbage collection to release the surface.
                    Marshal.FinalReleaseComObject(pSurface);
                    sender.EventsLog.LastReleasedSurface = DateTime.Now;
                }, DispatcherPriority.Render);
            }
        }

        #endregion

        #region IPlayer Implementation

        /// <summary>
        /// Returns false without an engine. The timeline, effect, export and sampling calls below
        /// likewise forward unchanged, and those that return a value give null, zero, false or
        /// IntPtr.Zero when no engine is attached.
        /// </summary>
        public bool LoadExternalSubpictures(string mediaPath)
        {
            IPlaybackThread thread = playbackThread;
            return thread != null && thread.LoadExternalSubpictures(mediaPath, false);
        }

        public void ParserSubtitles ()
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.ParserSubtitles(false);
            }
        }

        public void RestructureTimeline(IList<DorleRex.Timeline.ViewModels.TrimItem> clips, long position)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.RestructureTimeline(clips, position);
            }
        }

        public void RestructureAudio(IList<DorleRex.Timeline.ViewModels.AudioItem> clips, long pos)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.RestructureAudio(clips, pos);
            }
        }

        public void IsTriming(bool isTriming)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.IsTriming(isTriming);
            }
        }

        public VideoProfileInfo GetVideoProfileInfo(bool isAvcEncoder)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                return thread.GetVideoProfileInfo(isAvcEncoder);
            }

            return null;
        }

        public AudioProfileInfo GetAudioProfileInfo()
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                return thread.GetAudioProfileInfo();
            }

            return null;
        }

        public void Export(string file, ExportSetting exportSetting)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.Export(file, exportSetting);
            }
        }

        public void AddEffectItem(DorleRex.Timeline.ViewModels.VisualItem visualItem)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.AddEffectItem(visualItem);
            }
        }

        public void AddEffectItems(List<DorleRex.Timeline.ViewModels.VisualItem> visualItems)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.AddEffectItems(visualItems);
            }
        }

        public void UpdateEffect(List<DorleRex.Timeline.ViewModels.VisualItem> visualItem, List<EffectProperty> properties)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.UpdateEffect(visualItem, properties);
            }
        }

        public void RemoveEffectTrack(DorleRex.Timeline.ViewModels.EffectType effectType)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.RemoveEffectTrack(effectType);
            }
        }

        public void DeleteEffectItem(DorleRex.Timeline.ViewModels.VisualItem visualItem)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.DeleteEffectItem(visualItem);
            }
        }

        public void ChangeEffectItemPosition(DorleRex.Timeline.ViewModels.VisualItem visualItem)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.ChangeEffectItemPosition(visualItem);
            }
        }

        public System.IntPtr GetCharacterLayout(DorleRex.Timeline.SubtitleItem subtitleItem, out int datasize, out int count)
        {
            IPlaybackThread thread = playbackThread;
            // Zeroed first so the out values are defined when no engine is attached.
            datasize = 0;
            count = 0;
            if (thread != null)
            {
                return thread.GetCharacterLayout(subtitleItem, out datasize, out count);
            }

            return System.IntPtr.Zero;
        }

        /// <summary>
        /// Static and instance-free; it only asks the engine type about the file and reports any
        /// problem through errorCode.
        /// </summary>
        public static void GetMeidaInfo(string filePath, ref PlaybackError errorCode)
        {
            HDRPlaybackThread.GetMeidaInfo(filePath, ref errorCode);
        }

        /// <summary>
        /// Static, so setting it affects loading for every player in the process.
        /// </summary>
        public static bool IsLoadingCanceled
        {
            set
            {
                HDRPlaybackThread.IsLoadingCanceled = value;
            }
            get
            {
                return HDRPlaybackThread.IsLoadingCanceled;
            }
        }

        public void ShowSubtitleEffectTrack(bool isSubtitleShow, bool isTranslateShow)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.ShowSubtitleEffectTrack(isSubtitleShow, isTranslateShow);
            }
        }

        /// <summary>
        /// The player keeps no copy of the mouse and volume values sent from here on, so after a
        /// new engine is attached they must be sent again.
        /// </summary>
        public void SetMouseRecordData(byte[] mouseRecordData)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.SetMouseRecordData(mouseRecordData);
            }
        }

        public void AddMouseEffect(uint cursorStyle, int cursorScale, uint animationStyle)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.AddMouseEffect(cursorStyle, cursorScale, animationStyle);
            }
        }

        public void ShowMouseEffectTrack(bool isShow)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.ShowMouseEffectTrack(isShow);
            }
        }

        public void SetSystemVolume(int volume)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.SetSystemVolume(volume);
            }
        }

        public void SetMicrophoneVolume(int volume)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.SetMicrophoneVolume(volume);
            }
        }

        public void SetExtensionAudioTrackVolume(int volume)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.SetExtensionAudioTrackVolume(volume);
            }
        }

        public void ReadAudioLevel(out float left, out float right)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.ReadAudioLevel(out left, out right);
            }
            else
            {
                // Both levels read as silence when there is no engine.
                left = 0;
                right = 0;
            }
        }


        public BitmapSource GetVideoSample(long position)
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                return thread.GetVideoSample(position);
            }
            return null;
        }

        /// <summary>
        /// The limit that IsBusy compares ThreadCount with.
        /// </summary>
        public int ThreadCountMaximum {
            get
            {
                return this.threadCountMaximum;
            }
        }

        public byte[] Save()
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                return thread.Save();
            }
            return null;
        }

        /// <summary>
        /// Always starts a new worker and creates a fresh engine on it. Invoke is synchronous, so
        /// isSuccess has its final value before it is returned. The engine is attached and loaded
        /// but not set up or run here, and ThreadCount is not changed.
        /// </summary>
        public bool Load(byte[] timelineData, string newPath)
        {
            bool isSuccess = false;
            CreatePlaybackThread();
            if (thread != null)
            {
                Dispatcher.FromThread(thread).Invoke(
                    (Action)delegate {
                        IPlaybackThread thread = null;
                        IPlaybackThread oldThread = null;
                        try
                        {
                            thread = new HDRPlaybackThread(this);
                            if (thread == null)
                            {
                                isSuccess = false;
                            }
                            var log = playbackLog; // this.playbackLog; stops mct eventsource from being unsubscribed if the player window closes
                            // Attached before loading, so callbacks raised during Load pass the
                            // sender guard. Load is then called through the field, which by now
                            // holds the new engine.
                            oldThread = Interlocked.Exchange(ref playbackThread, thread);
                            isSuccess = playbackThread.Load(timelineData, newPath);
                        }
                        catch (Exception ex)
                        {
                            MHStackTrace.Instance.TraceMessage(ex.Message);
                            // On failure the new engine stays attached; only the engine it
                            // replaced is disposed.
                            isSuccess = false;
                        }
                        finally
                        {
                            if (oldThread != null)
                            {
                                oldThread.Dispose();
                            }
                        }
                    }
                );
            }

            return isSuccess;
        }

        public TimelineEffects LoadTimeline()
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                return thread.LoadTimeline();
            }
            return null;
        }

        /// <summary>
        /// Static; reads the path from the timeline data without needing an attached engine.
        /// </summary>
        public static string GetUsedVideoPath(byte[] timelineData)
        {
            return HDRPlaybackThread.GetUsedVideoPath(timelineData);
        }

        public double GetProgressPercentage()
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                return thread.GetProgressPercentage();
            }
            return 0;
        }
        public void CancelExpot()
        {
            IPlaybackThread thread = playbackThread;
            if (thread != null)
            {
                thread.CancelExpot();
            }
        }

        /// <summary>
        /// This handler, and the one raised by ReportCreateFinished, runs on the calling thread,
        /// unlike property changes, which are queued on the dispatcher.
        /// </summary>
        public void ReportTranscodeFinished(int hr, string msg)
        {
            if (TranscodeFinished != null)
            {
                TranscodeFinished(this, new ExportEventArgs(hr, msg));
            }
        }

        public void ReportCreateFinished(int hr, string msg)
        {
            if (CreateFinished != null)
            {
                CreateFinished(this, new ExportEventArgs(hr, msg));
            }
        }

        #endregion

        /// <summary>
        /// The state is traced before stopping. The wait handle that Stop returns is discarded, so
        /// Dispose does not wait for engine teardown.
        /// </summary>
        public void Dispose()
        {
            Trace.TraceInformation(string.Format(CultureInfo.CurrentCulture, "Player.Dispose() - state was={0}", State));
            Stop();
        }
    }
}
