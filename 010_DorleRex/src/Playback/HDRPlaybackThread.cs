/*
 * Plays, edits and exports one recorded media file through the MFEditing timeline engine, keeping
 * all engine work on the dispatcher of the thread that constructed the instance. Setup opens the
 * file with an NeMF source, reads its stream details, builds a timeline with one video track and
 * up to two audio tracks, each carrying a volume effect, and creates a timeline player bound to
 * the owner's window; Load and LoadTimeline rebuild the same state from a serialized timeline
 * instead. Public members marshal onto that dispatcher with Invoke or BeginInvoke, and a 100 ms
 * DispatcherTimer applies pending seeks, resizes and export progress. Subtitle, translation, zoom,
 * mouse and extension-audio effect tracks are found by name and created lazily. Player and
 * exporter callbacks update the state and pause flags and report to the owning Player, while
 * BeginDispose or Reset stops playback, deletes the track objects and shuts the dispatcher down.
 */
using MFEditing;
using Microsoft.Toolkit.Uwp.Notifications;
using NeMF;
using DorleRex.Properties;
using DorleRex.Timeline;
using DorleRex.Timeline.ViewModels;
using DorleRex.ViewModels;
using NEEPro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DorleRex.Helper;

namespace DorleRex.Playback
{
    /// <summary>
    /// The instance registers itself as the event sink for the engine objects it creates. The
    /// timeline player gets it in Initialize and BindWindow, the exporter gets it through
    /// SetEventObject, and the audio level meter gets it through SetAudioLevelEvent. Callbacks such
    /// as OnReady, OnSeeked, OnPresent, OnTranscodeFinished and OnAudioLevel therefore arrive on
    /// this class and drive its state.
    /// </summary>
    class HDRPlaybackThread : IPlaybackThread, IDisposable, IRenderEvent, IPlayerEvent, NeMFTimelineExporterEvent, INeMFTimelineExporterEvent, IAudioLevelEvent
    {
        /// <summary>
        /// Created and opened only when null, so a second Setup on the same instance reuses the
        /// file opened the first time. It supplies the stream details and the file duration, and it
        /// is shut down and released in ReleaseMediaPlayback.
        /// </summary>
        private INeMFSource neMFSource;
        private ITimelinePlayer timelinePlayer;
        private IEditingEngine editingEngine;
        private ITimeline timeline;
        /// <summary>
        /// A new exporter is created at the start of every Export. It is released when a create or
        /// transcode callback reports a failure, and it is stopped and released on disposal.
        /// UpdateProgressPercentage polls it while isExporting is set.
        /// </summary>
        private ITimelineExporter _neTimelineExporter;
        private ITimelineAudioStream astream = null;
        private ITimelineVideoStream vstream = null;
        /// <summary>
        /// Layer 0 of the video composition. Its effect set holds the subtitle, translation, zoom
        /// and mouse effect tracks, so any method that adds one of those needs Setup, LoadTimeline
        /// or Load to have set it first.
        /// </summary>
        private ITimelineTrack vtrack = null;
        /// <summary>
        /// Extra audio layer for audio files the user adds. DoAddAudio creates it lazily at layer
        /// index currentAudioIndex, and LoadTimeline takes it from the last audio layer when the
        /// project reports extension audio.
        /// </summary>
        private ITimelineTrack extensionAudioTrack = null;
        /// <summary>
        /// Each effect track is recognised by its Name, the text form of one of the track-name
        /// GUIDs below. A null field means the track does not exist yet, and the matching DoAdd
        /// method, SetMouseRecordData or AddMouseEffect creates it.
        /// </summary>
        private ITimelineEffectTrack subtitleEffectTrack;
        private ITimelineEffectTrack translateEffectTrack;
        private ITimelineEffectTrack zoomEffectTrack;
        private ITimelineEffectTrack mouseEffectTrack;
        private ITimelineEffectTrack audioEffectTrack;
        /// <summary>
        /// The single mouse-cursor effect, spanning the whole duration. SetMouseRecordData and
        /// AddMouseEffect create it on first use and reuse it after that.
        /// </summary>
        private ITimelineEffect mouseEffect;


        /// <summary>
        /// Index-paired with AudioTrackObjects. Entry i here and entry i in each audio track's list
        /// come from the same clip, because Setup and RestructureTimeline add one video object and
        /// one object per audio track for each clip. RestructureTimeline and PlaybackStop delete
        /// the objects by that shared index.
        /// </summary>
        private IList<ITimelineObject> VideoTrackObjectList = new List<ITimelineObject>();
        /// <summary>
        /// Keyed by the audio track itself, and each list keeps that track's objects in the order
        /// they were added.
        /// </summary>
        private Dictionary<ITimelineTrack, IList<ITimelineObject>> AudioTrackObjects = new Dictionary<ITimelineTrack, IList<ITimelineObject>>();

        /// <summary>
        /// Kept in timeline order. DoAddAudio places each new file right after the last entry's
        /// start plus its duration.
        /// </summary>
        private IList<ITimelineObject> ExtersionAudioTrackObjectList = new List<ITimelineObject>();

        /// <summary>
        /// Recorded audio tracks only, not the extension track. Setup adds up to two, and
        /// LoadTimeline appends the layers it reads.
        /// </summary>
        private IList<ITimelineTrack> atracks = new List<ITimelineTrack>();

        /// <summary>
        /// Desired visibility of the subtitle, translation and mouse tracks. The flags are kept
        /// apart from the tracks so that a track created later starts with the chosen state, and so
        /// that export can hide the subtitles and then restore them.
        /// </summary>
        private bool isSubtitleEffectTrackShow = true;
        private bool isTranslateEffectTrackShow = true;
        private bool isMouseEffectTrackShow = true;

        /// <summary>
        /// Property sets of the volume effects on the first and second recorded audio tracks, where
        /// property 0 is the volume value. The cached volumes beside them let RestructureTimeline
        /// apply the same levels again after it clears and recreates the effects.
        /// </summary>
        private IPropertySet m_FirstAudioStream_props;
        private int firstAudioStreamVolume = 100;
        private IPropertySet m_SecondAudioStream_props;
        private int secondAudioStreamVolume = 100;
        private const string HEVCExtensionName = "Microsoft.HEVCVideoExtensions_8wekyb3d8bbwe";
        /// <summary>
        /// The output of this PowerShell query is compared with the value cached in EncodingConfig.
        /// Any change forces InitializeProfileInfo to probe the encoder limits again.
        /// </summary>
        private const string PowerShellHEVCExtensionCommand = "get-apppackage \"*Microsoft.HEVCVideoExtension*\"  | select -expandproperty PackageFullName";
        /// <summary>
        /// Indices into the mouse-cursor effect's property set, used by LoadTimeline.
        /// AddMouseEffect reads and writes the same three slots, 0, 1 and 2, directly.
        /// </summary>
        private const uint MouseCursorPropertyScale = 0;
        private const uint MouseCursorPropertyStyle = 1;
        private const uint MouseCursorPropertyClickAnimationStyle = 2;
        /// <summary>
        /// Number of audio layers Setup added. It becomes the layer index DoAddAudio uses for the
        /// extension audio track, so that track lands after the recorded ones; for example, a file
        /// with two audio streams puts it at index 2.
        /// </summary>
        private uint currentAudioIndex = 0;
        /// <summary>
        /// Rebuilt in each Setup from stream 0 of the video and audio. Its width, height and frame
        /// rate are the source values Export uses for Auto resolution and for frame-rate matching.
        /// </summary>
        private TLFormat format;
        private double videoBitRate;
        private double audioBitsPerSample;
        private double audioAvgBitrate;
        /// <summary>
        /// Encoder capabilities filled by InitializeProfileInfo. GetVideoProfileInfo and
        /// GetAudioProfileInfo hand out these same instances, so callers see any later change.
        /// </summary>
        private VideoProfileInfo avcProfileInfo = new VideoProfileInfo();
        private VideoProfileInfo hevcProfileInfo = new VideoProfileInfo();
        private AudioProfileInfo aacProfileInfo = new AudioProfileInfo();
        private double frameRate = 30;
        private PlaybackThreadEvents threadEventsLog = new PlaybackThreadEvents();
        private IEnumerable<string> renderingModes = new List<string>();
        private string videoCodecId;
        private string audioCodecId;
        /// <summary>
        /// Static, so every instance and the static GetMeidaInfo share and overwrite the same pair.
        /// Subtitle offsets, the text source size and zoom focus points are divided by or
        /// multiplied with these values, so they must describe the file being edited.
        /// </summary>
        private static int videoWidth = 0;
        private static int videoHeight = 0;
        private uint sourcePixelAspectratioDenominator;
        private uint sourcePixelAspectratioNumerator;

        /// <summary>
        /// Set by the player callbacks OnReady, OnStarted, OnPaused and OnStopped. The effect
        /// editing methods read it to decide whether to send a seek after a change.
        /// </summary>
        private MediaPlayerState state = MediaPlayerState.Close;
        /// <summary>
        /// Captured in Setup and consumed by OnReady once the player reports it is ready.
        /// </summary>
        private bool isStartedAsPause;
        private TimeSpan startPosition;
        private string defaultAudioTrackName = string.Empty;
        private string defaultSubtitleName = string.Empty;

        /// <summary>
        /// Local path of the opened file. RestructureTimeline places every clip from it, and
        /// InitializeProfileInfo checks hardware decoding against it.
        /// </summary>
        private string filePath;

        /// <summary>
        /// Last export percentage read by the timer tick. Export resets it to 0 before posting its
        /// work.
        /// </summary>
        private double progress = 0.0;
        private bool isExporting;
        private bool isHardwareDecodeSupported = false;

        /// <summary>
        /// Only operations posted through BeginInvoke with a TaskKind are recorded here, so that
        /// BeginCancelFrameStepping can find and abort them.
        /// </summary>
        private readonly List<DispatcherTask> tasks = new List<DispatcherTask>();
        /// <summary>
        /// Actions queued by AddPostUpdatePositionAction. They run on the next timer tick, after
        /// any pending seek has been sent.
        /// </summary>
        private readonly Queue<Action> postUpdatePositionActionQueue = new Queue<Action>();

        private IList<FileInfo> subtitleFiles = new List<FileInfo>();
        private int externalSubtitleIndex = -1;

        private uint videoNum = 0;
        private uint audioNum = 0;

        private bool isStopping;
        /// <summary>
        /// Dispatcher of the thread that called SetOwner. BeginDispose and Reset swap it to null,
        /// and from then on Invoke and BeginInvoke drop their delegates without running them.
        /// </summary>
        private Dispatcher threadDispatcher;
        private Player owner;
        private bool isInitializing;
        private string mediaFilePath = string.Empty;
        /// <summary>
        /// Released by ReleaseSource: disposed when it implements IDisposable, otherwise released
        /// as a COM object.
        /// </summary>
        private object sourceToCleanup;
        /// <summary>
        /// Latest seek request. A newer BeginSeek before the next tick overwrites it, so only the
        /// last request in each 100 ms window reaches the player.
        /// </summary>
        private TimeSpan? seekingPosition;
        private double? requestedSpeed;
        private DispatcherTimer updateTimer;
        /// <summary>
        /// Pending resize. The timer tick applies it to the player and clears it, so several
        /// SetDisplayArea calls between ticks end in a single Resize with the last size.
        /// </summary>
        private Size? displayArea;
        //Thread lifetime
        private EventWaitHandle stopEvent = new ManualResetEvent(true);

        //Playback
        private TimeSpan duration;

        public bool? IsHDRSupported { get; set; } = null;
        /// <summary>
        /// isPauseBeforeSeek decides what OnSeeked does: when true the player stays paused after a
        /// seek, and when false OnSeeked calls Play. isManualPaused marks a pause asked for through
        /// BeginPause so that OnPaused reports the Pause state. isPauseFinished is false from that
        /// request until OnPaused arrives.
        /// </summary>
        private bool isPauseBeforeSeek = false;
        private bool isManualPaused = false;
        private bool isPauseFinished = true;

        private static HDRPlaybackThread instance = null;

        /// <summary>
        /// Last presentation time from OnPresent, in the same units as the timeline spans. Refresh
        /// seeks and the in-span checks in DeleteEffectItem and ChangeEffectItemPosition use it.
        /// </summary>
        private ulong position = 0;
        /// <summary>
        /// While trimming is on, refresh seeks go to newPosition, the position RestructureTimeline
        /// last sought to, instead of the last presented position.
        /// </summary>
        private bool isTriming = false;
        private long newPosition = 0;
        /// <summary>
        /// Used only by DoAddZoom, on differences between mouse-move keys. It is the least gap
        /// between two edge hits before the view pans, and three times its value is the lead time
        /// of the hold keyframe placed before that pan.
        /// </summary>
        private const int MOVE_DELAY_MS = 1000000;
        /// <summary>
        /// Static and volatile, so a cancel set from any thread is seen by every instance's Setup
        /// and by GetMeidaInfo at their next checkpoint. The class only reads it, so it stays set
        /// until the setter is called with false.
        /// </summary>
        private static volatile bool isLoadingCanceled = false;
        private uint channels = 0;
        private uint samplingRate = 0;
        /// <summary>
        /// Set while an export runs with the audio stream switched for VAD cutting. channels and
        /// samplingRate keep the previous format so that the callbacks or the Export catch block
        /// can switch it back.
        /// </summary>
        private bool isVadAudioCut = false;
        /// <summary>
        /// Highest left and right peaks seen since the last ReadAudioLevel, guarded by m_meterLock.
        /// </summary>
        private float m_meterAccumL = 0f;
        private float m_meterAccumR = 0f;
        private readonly object m_meterLock = new object();
        private int offsetSubtitleCount;
        private bool disposed;

        /// <summary>
        /// URI kept by MediaPlaybackInitialize for TryGetLocalPath.
        /// </summary>
        Uri sourceUri;

        /// <summary>
        /// Effect IDs are passed to AddEffect as ToString("D").ToUpper() of these GUIDs.
        /// SetExtensionAudioTrackVolume compares effect UUIDs against the same form.
        /// </summary>
        static readonly Guid TextEffect = new Guid("{C84DC9CB-9E01-48B8-B28D-C880BCB719E5}");
        static readonly Guid ZoomEffect = new Guid("{51D47825-C232-45CD-AF57-313BA5116B83}");
        static readonly Guid MouseEffect = new Guid("{2F7E9A1D-2D8B-4F9D-9D33-2C7F0B7F1A01}");
        /// <summary>
        /// GUID of the audio volume effect plugin
        /// </summary>
        static readonly Guid AudioVolumeEffect = new Guid("8F20BD44-9CC5-4610-82A0-3A0395C0D0E7");
        /// <summary>
        /// Track names use Guid.ToString() with no format, which gives lower-case hyphenated text.
        /// LoadTimeline matches names with the same call, so the writing and reading code must keep
        /// the same formatting for saved projects to be recognised.
        /// </summary>
        public static readonly Guid SubtitleEffectTrackName = new Guid("{EFCF5460-E3D8-4AE8-807D-04B73BDD13FC}");
        public static readonly Guid TranslateEffectTrackName = new Guid("{DCA8442A-6C78-4E3F-ABD7-09B96DDB0687}");
        public static readonly Guid ZoomEffectTrackName = new Guid("{75AD46CA-060F-4A23-B2AE-4DEA047C323B}");
        public static readonly Guid MouseEffectTrackName = new Guid("{12C38668-6E9B-456F-9F61-A930019ADFAB}");
        public static readonly Guid AudioEffectTrackName = new Guid("{BDF7CCD8-9E50-4DD6-87AE-76EF04430A29}");

        /// <summary>
        /// Must run on the thread that will host playback, since SetOwner captures that thread's
        /// current dispatcher.
        /// </summary>
        internal HDRPlaybackThread(Player owner)
        {
            SetOwner(owner);
        }

        /// <summary>
        /// Every later Invoke or BeginInvoke targets the dispatcher captured here. Its
        /// ShutdownFinished event makes the owner clear the rendering surface.
        /// </summary>
        public void SetOwner(Player playOwner)
        {
            owner = playOwner;

            threadDispatcher = Dispatcher.CurrentDispatcher;
            threadDispatcher.ShutdownFinished += this.threadDispatcher_ShutdownFinished;
        }

        public bool IsRepeatActive { get; set; }

        /// <summary>
        /// Fires once the dispatcher loop started by Run has shut down, which DisposePlayback and
        /// Reset request. The owner then clears the surface this instance drew on.
        /// </summary>
        private void threadDispatcher_ShutdownFinished(object sender, EventArgs e)
        {
            threadEventsLog.DispatcherShutdownFinished = DateTime.Now;
            owner.ClearSurface(this);
        }

        /// <summary>
        /// Updates the shown resolution and size of the rendering.
        /// </summary>
        /// <param name="size"></param>
        public void SetReferenceResolution(Size size)
        {
            this.BeginInvoke(new Action(() =>
            {
                // COM errors from Resize are swallowed, so a size the engine rejects leaves the
                // previous size in place. Convert.ToInt32 rounds half to even: 1279.5 becomes
                // 1280, and 1280.5 also becomes 1280.
                try
                {
                    if (timelinePlayer != null && size.Width >= 0 && size.Height > 0)
                    {
                        timelinePlayer.Resize(Convert.ToInt32(size.Width), Convert.ToInt32(size.Height));
                    }
                }
                catch (COMException)
                {

                }
            }));
        }

        /// <summary>
        /// Updates the display size of the rendering.
        /// </summary>
        /// <param name="size"></param>
        public void SetDisplayArea(Size size)
        {
            this.BeginInvoke(new Action(() =>
            {
                // Only stored. updateTimer_Tick applies it on the next tick.
                this.displayArea = size;
            }));
        }

        public void SetRenderingMode(string mode)
        {
        }

        public void SetVolume(double volume)
        {
        }

        public void SetMute(bool mute)
        {
        }

        public void SetDynamicRangeControl(string mode, int compressionLevel)
        {
        }

        public void SetAudioOutputMode(AudioOutputMode mode)
        {
        }

        public void SetAudioPostProcessing(bool isDisabled)
        {
        }

        public void SetVideoRenderer(string renderer)
        {
        }

        public void SetVideoWindow(IntPtr handle)
        {
            // Runs on the dispatcher thread. Before Setup has created the player, the call does
            // nothing.
            this.BeginInvoke(new Action(() =>
            {
                if (timelinePlayer != null)
                {
                    int handle1 = handle.ToInt32();
                    timelinePlayer.BindWindow(handle1, this);
                }
            }));
        }

        public void BeginPlay()
        {
            // Play is posted to the dispatcher, but SetSpeed(1) is reported to the owner right
            // away on the caller's thread. The owner can therefore see the new speed before
            // playback actually starts.
            BeginInvoke(new Action(Play));
            owner.SetSpeed(this, 1);
        }

        public void Play()
        {
            threadDispatcher?.CheckAccess();
            // Runs on the dispatcher thread, whether it was posted by BeginPlay or by OnSeeked
            // after a seek that should resume playback.
            timelinePlayer.Play();
        }

        public void BeginPause()
        {
            this.BeginInvoke(new Action(() =>
            {
                // isManualPaused is raised before Pause so that OnPaused reports the Pause state
                // only for pauses requested here. isPauseFinished then stays false until OnPaused,
                // and the refresh seeks treat that window as paused.
                try
                {
                    this.isManualPaused = true;
                    timelinePlayer.Pause();
                    this.isPauseFinished = false;
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                }
            }));
        }

        public void BeginSetSpeed(double speed)
        {
            this.BeginInvoke(new Action(() =>
            {
                this.requestedSpeed = speed;
            }));
        }

        public void BeginSeek(TimeSpan position)
        {
            // Only stored. The next timer tick sends the seek, clamps it to the duration and
            // decides from the pause state whether playback resumes.
            BeginInvoke(new Action(() =>
            {
                seekingPosition = position;
            }));
        }

        public void AddPostUpdatePositionAction(Action action)
        {
            // Queued on the dispatcher thread, so the queue is touched only there and needs no
            // lock. UpdatePosition runs and removes each action on the next tick.
            BeginInvoke(new Action(
                () =>
                {
                    postUpdatePositionActionQueue.Enqueue(action);
                }));
        }

        public void IncreasePositionBy(TimeSpan delta)
        {
        }

        public void BeginCancelFrameStepping()
        {
            // Send is the highest dispatcher priority, so this step runs ahead of queued
            // Normal-priority work, including the frame-step operations it then aborts. Abort
            // returns false for an operation that has already run, and every matching entry is
            // removed from the list either way.
            BeginInvoke(DispatcherPriority.Send,
                new Action(() =>
                {
                    var isExpired = new Predicate<DispatcherTask>((task) => task.TaskKind == TaskKind.FrameStepping);
                    foreach (var task in tasks.Where((task) => isExpired(task)))
                    {
                        task.Operation.Abort();
                    }
                    tasks.RemoveAll(isExpired);
                }));
        }

        public void BeginFrameStepGoForward()
        {
        }

        public void BeginFrameStepGoBackward()
        {
        }

        public void BeginRotateVideo(bool clockwise)
        {
        }

        public void BeginSetAutoColor(bool enabled)
        {
        }

        public void BeginSetHighDefinitionUpscale(bool enabled)
        {
        }

        public void SelectVideoLanguage(int index)
        {
        }

        private static readonly IEnumerable<double> predefinedSpeeds = new[] { 1.0, 2.0, 3.0, 18.0, 60.0 };

        public void Run()
        {
            // Background is below Normal priority, so posted commands run before a tick. Ticks
            // come every 100 ms on the calling thread's dispatcher, which must be the one SetOwner
            // captured.
            updateTimer = new DispatcherTimer(TimeSpan.FromSeconds(0.1), DispatcherPriority.Background, updateTimer_Tick, Dispatcher.CurrentDispatcher);
            updateTimer.Start();
            threadEventsLog.DispatcherRunCalled = DateTime.Now;
            // Blocks in the dispatcher loop until BeginInvokeShutdown from DisposePlayback or
            // Reset ends it. If shutdown has already finished, the call returns at once.
            if (!Dispatcher.CurrentDispatcher.HasShutdownFinished)
            {
                Dispatcher.Run();
            }
        }

        public static bool IsLoadingCanceled
        {
            get { return isLoadingCanceled; }
            set { isLoadingCanceled = value; }
        }

        /// <summary>
        /// Check if loading has been canceled at a specific phase and log it
        /// </summary>
        /// <param name="phase">Description of the current loading phase for logging</param>
        /// <returns>True if loading has been canceled and should stop</returns>
        private static bool IsLoadingCanceledAt(string phase)
        {
            // Each Setup and GetMeidaInfo phase checks this flag and logs the phase name, so the
            // trace shows how far loading got before the cancel.
            if (isLoadingCanceled)
            {
                MHStackTrace.Instance.TraceMessage($"Loading canceled: {phase}");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Steps run in a fixed order: reset the flags, name the thread, wait for any stop, open
        /// the file, create the engine, read the stream details, build the timeline, create and
        /// bind the player, then run MediaPlaybackInitialize and report the size. A cancel
        /// checkpoint between phases returns early and leaves whatever was already built in the
        /// fields.
        /// </summary>
        public void Setup(MediaPlayerSetupEventArgs e)
        {
            MHStackTrace.Instance.TraceMessage("Setup");
            threadEventsLog.SetupStarted = DateTime.Now;
            isInitializing = true;
            isPauseBeforeSeek = false;
            isManualPaused = false;
            isPauseFinished = true;
            disposed = false;
            // isFaied and disposed are cleared for the new run, so the stop and dispose logic
            // looks only at the outcome of this Setup.
            isFaied = false;
            this.isSubtitleEffectTrackShow = true;
            this.isTranslateEffectTrackShow = true;

            TrySetThreadIdentifier(e);

            // Check for cancellation early
            if (IsLoadingCanceledAt("Setup begin"))
            {
                isInitializing = false;
                return;
            }

            if (e.Source == null)
            {
                isInitializing = false; // Reset flag before throwing
                throw new InvalidOperationException("Playback needs source.");
            }

            // Store default track names from DetectLanguage for later use
            defaultAudioTrackName = e.DefaultAudioTrackName;
            defaultSubtitleName = e.DefaultSubtitleName;

            // Only Uri sources are opened. Any other type leaves uri null, so the open block is
            // skipped; if no source exists from an earlier run, the first GetFileInfo call throws
            // and the outer catch reports PlaybackStartFileCorrupt.
            Uri uri = e.Source as Uri;

            MHStackTrace.Instance.TraceMessage("before wait stop");
            // stopEvent starts signalled. PlaybackStop resets it while it deletes the track
            // objects and sets it again afterwards, so waiting here keeps a new Setup from
            // building on a timeline that a stop is still tearing down.
            stopEvent.WaitOne();
            MHStackTrace.Instance.TraceMessage("after wait stop");

            // Check for cancellation after potentially waiting
            if (IsLoadingCanceledAt("Setup after wait stop"))
            {
                isInitializing = false;
                return;
            }

            // Taken from the owner so that the first timer tick resizes the player to the current
            // display area.
            displayArea = owner.DisplayArea;

            try
            {
                try
                {
                    if (uri != null)
                    {
                        MHStackTrace.Instance.TraceMessage("open source");
                        filePath = uri.LocalPath;
                        if (neMFSource == null)
                        {
                            MHStackTrace.Instance.TraceMessage("new NeMFSourceClass");
                            neMFSource = new NeMFSourceClass();
                            MHStackTrace.Instance.TraceMessage("after new NeMFSourceClass");

                            neMFSource.OpenURL(uri.LocalPath);
                            MHStackTrace.Instance.TraceMessage("OpenURL");
                        }
                    }
                }
                catch (Exception ex)
                {
                    isFaied = true;
                    MHStackTrace.Instance.Trace(ex);
                    // An open failure is reported as a corrupt file, whatever the exception was.
                    PlaybackError exitCode = PlaybackError.PlaybackStartFileCorrupt;
                    owner.ReportPlaybackFailed(exitCode);
                    return;
                }

                // Check for cancellation after opening source
                if (IsLoadingCanceledAt("Setup after open source"))
                {
                    isInitializing = false;
                    return;
                }

                if (editingEngine == null)
                {
                    editingEngine = new EditingEngineClass();
                    MHStackTrace.Instance.TraceMessage("Create EditingEngine");

                    // Plugins are loaded once per engine, from the plugins folder under the
                    // application base directory, before any effect is added by ID.
                    editingEngine.GetEffectManager().LoadPlugins(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins"));
                }

                // Check for cancellation after creating editing engine
                if (IsLoadingCanceledAt("Setup after create EditingEngine"))
                {
                    isInitializing = false;
                    return;
                }

                format = new TLFormat();

                // Video details are read from stream 0 only, even when the file holds more
                // streams. The full count is still reported through SetVideoStreamNum.
                videoNum = Convert.ToUInt32(neMFSource.GetFileInfo(NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_VIDEO_TRACK_COUNT));
                if (videoNum > 0)
                {
                    MHStackTrace.Instance.TraceMessage("Get video stream info");
                    uint width = Convert.ToUInt32(neMFSource.GetVideoStreamInfo(0, NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_WIDTH));
                    format.videoFmt.width = width;
                    videoWidth = (int)width;
                    uint height = Convert.ToUInt32(neMFSource.GetVideoStreamInfo(0, NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_HEIGHT));
                    format.videoFmt.height = height;

                    videoHeight = (int)height;

                    avcProfileInfo.Width = hevcProfileInfo.Width = width;
                    avcProfileInfo.Height = hevcProfileInfo.Height = height;
                    format.videoFmt.frameRateDenominator = Convert.ToUInt32(neMFSource.GetVideoStreamInfo(0, NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_FRAMERATE_DEN));
                    format.videoFmt.frameRateNumerator = Convert.ToUInt32(neMFSource.GetVideoStreamInfo(0, NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_FRAMERATE_NUM));
                    // The frame rate is numerator over denominator; for example, 30000/1001 gives
                    // about 29.97. The division is done in double, so a zero denominator gives
                    // Infinity or NaN rather than an exception.
                    frameRate = Convert.ToDouble(format.videoFmt.frameRateNumerator) / Convert.ToDouble(format.videoFmt.frameRateDenominator);
                    owner.SetCurrentFrameRate(this, frameRate);

                    string vcodec = Convert.ToString(neMFSource.GetVideoStreamInfo(0, NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_VIDEO_CODEC), CultureInfo.InvariantCulture);
                    owner.SetCurrentVideoCodec(this, vcodec);

                    object bitrate = neMFSource.GetVideoStreamInfo(0, NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_BITRATE);

                    videoBitRate = Convert.ToDouble(bitrate);
                    videoCodecId = Convert.ToString(neMFSource.GetVideoStreamInfo(0, NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_VIDEO_CODEC));
                    owner.SetVideoBitRate(this, videoBitRate);

                    // The pixel aspect ratio is stored here and reported to the owner only after
                    // MediaPlaybackInitialize, at the end of Setup.
                    sourcePixelAspectratioNumerator = Convert.ToUInt32(neMFSource.GetVideoStreamInfo(0, NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_PIXEL_X));
                    sourcePixelAspectratioDenominator = Convert.ToUInt32(neMFSource.GetVideoStreamInfo(0, NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_PIXEL_Y));
                }
                owner.SetVideoStreamNum(this, videoNum);

                audioNum = Convert.ToUInt32(neMFSource.GetFileInfo(NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_AUDIO_TRACK_COUNT));

                if (audioNum > 0)
                {
                    MHStackTrace.Instance.TraceMessage("Get audio stream info");
                    format.audioFmt.channels = Convert.ToUInt32(neMFSource.GetAudioStreamInfo(0, NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_CHANNEL_COUNT));
                    format.audioFmt.samplingRate = Convert.ToUInt32(neMFSource.GetAudioStreamInfo(0, NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_SAMPLE_RATE));
                    // The byte rate of stream 0 is stored in the format and, multiplied by eight,
                    // reported as the bit rate; for example, 24000 bytes per second gives 192000.
                    format.audioFmt.avgBytesPreSec = Convert.ToUInt32(neMFSource.GetAudioStreamInfo(0, NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_AUDIO_BYTERATE));

                    audioBitsPerSample = Convert.ToUInt32(neMFSource.GetAudioStreamInfo(0, NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_BITS_PER_SAMPLE));
                    audioAvgBitrate = Convert.ToUInt32(neMFSource.GetAudioStreamInfo(0, NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_AUDIO_BYTERATE)) * 8u;
                    owner.SetAudioBitRate(this, audioAvgBitrate);
                    owner.SetAudioBitsPerSample(this, audioBitsPerSample);
                }
                owner.SetAudioStreamNum(this, audioNum);

                // The timeline is built only once per instance. A later Setup keeps the existing
                // timeline with its tracks and objects.
                if (timeline == null)
                {
                    MHStackTrace.Instance.TraceMessage("CreateTimeline");
                    timeline = editingEngine.CreateTimeline(format);

                    ulong start = 0;

                    currentAudioIndex = 0;

                    if (videoNum > 0u)
                    {
                        vstream = timeline.GetVideoStream();
                        ITimelineComposition videocomposition = vstream.GetComposition();

                        // One video object covers the whole file: media span 0 to the file's
                        // duration, placed at timeline position 0.
                        vtrack = videocomposition.AddTrack(0, TLLayerType.TL_LAYER_VIDEO);
                        var span = new TLTimeSpan();
                        span.start = start;
                        span.end = Convert.ToUInt64(neMFSource.GetFileInfo(NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_DURATION));
                        TLObjectProperty prop1 = new TLObjectProperty() { mediaSpan = span, type = TLObjectType.TL_VIDEO_STREAM_OBJECT };
                        ITimelineObject vitem = vtrack.Add(0, ref prop1, uri.LocalPath);
                        if (vitem != null)
                        {
                            VideoTrackObjectList.Add(vitem);
                        }
                    }

                    if (audioNum > 0)
                    {
                        astream = timeline.GetAudioStream();
                        ITimelineComposition audioComposition = astream.GetComposition();
                        // At most two recorded audio tracks are built; for example, a file with
                        // three audio streams gets tracks for streams 0 and 1 only. Each track
                        // holds the whole file again, and SrcStreamIndex i picks which of its
                        // audio streams the track plays.
                        uint audioStreamCount = audioNum > 2 ? 2 : audioNum;
                        for (uint i = 0; i < audioStreamCount; i++)
                        {
                            ITimelineTrack atrack = audioComposition.AddTrack(i, TLLayerType.TL_LAYER_AUDIO);
                            atracks.Add(atrack);

                            TLObjectProperty prop2 = new TLObjectProperty() { type = TLObjectType.TL_AUDIO_STREAM_OBJECT };
                            prop2.mediaSpan.start = start;
                            prop2.mediaSpan.end = Convert.ToUInt64(neMFSource.GetFileInfo(NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_DURATION));
                            ITimelineObject aitem = atrack.Add(0, ref prop2, uri.LocalPath);
                            if (aitem != null)
                            {
                                aitem.SrcStreamIndex = i;
                                // In Setup each track is new, so the else branch runs and starts a
                                // one-entry list. RestructureTimeline uses the same pattern to
                                // append.
                                List<ITimelineObject> aItems = new List<ITimelineObject>();
                                if (AudioTrackObjects.ContainsKey(atrack))
                                {
                                    AudioTrackObjects[atrack].Add(aitem);
                                }
                                else
                                {
                                    aItems.Add(aitem);
                                    AudioTrackObjects.Add(atrack, aItems);
                                }
                            }

                            if (i < 2)
                            {
                                // A new effect track is added below the others on this audio
                                // track, holding one volume effect over the same media span.
                                // Property 0 of its property set is the volume, starting at 100.
                                // The set is kept so that SetMicrophoneVolume and SetSystemVolume
                                // can change it later.
                                ITimelineEffect audioEffect = atrack.GetEffectSet().AddBelow(null).AddEffect(prop2.mediaSpan, AudioVolumeEffect.ToString("D").ToUpper());
                                if (i == 0)
                                {
                                    firstAudioStreamVolume = 100;
                                    m_FirstAudioStream_props = audioEffect.GetPropertySet();
                                    m_FirstAudioStream_props.GetProperty(0).Value.FromInt32(firstAudioStreamVolume);
                                }
                                else
                                {
                                    secondAudioStreamVolume = 100;
                                    m_SecondAudioStream_props = audioEffect.GetPropertySet();
                                    m_SecondAudioStream_props.GetProperty(0).Value.FromInt32(secondAudioStreamVolume);
                                }

                            }
                            // Ends equal to the number of audio tracks built, for example 2, which
                            // DoAddAudio uses as its layer index.
                            currentAudioIndex++;
                        }
                    }
                }

                // Check for cancellation after creating timeline
                if (IsLoadingCanceledAt("Setup before initialize TimelinePlayer"))
                {
                    isInitializing = false;
                    return;
                }

                // OnReady reads these once the player reports it is ready.
                isStartedAsPause = e.IsPaused;
                startPosition = e.StartPosition;
                timelinePlayer = new TimelinePlayerClass();
                // The player is initialised on this timeline with this instance as its event sink,
                // so OnReady, OnSeeked, OnPresent and the other callbacks arrive here. It is then
                // bound to the owner's target window with the same sink.
                timelinePlayer.Initialize(timeline, TimelinePlayerType.TIMELINE_PLAYER_VIDEO, this);
                MHStackTrace.Instance.TraceMessage("Initialize TimelinePlayer");

                int handle = owner.TargetWindow.ToInt32();
                timelinePlayer.BindWindow(handle, this);
                timelinePlayer.ChangeDecodingMode(true);
                // A second timeline, created with the same format and with nothing added to it, is
                // handed to the player for thumbnails and kept only as a local here.
                ITimeline capturetimeline = editingEngine.CreateTimeline(format);
                timelinePlayer.SetThumbnailTimeline(capturetimeline);
            }
            catch (Exception ex)
            {
                // As on the open failure above, isInitializing stays set, so a later stop skips
                // timelinePlayer.Stop on the player that failed here.
                isFaied = true;
                MHStackTrace.Instance.Trace(ex);
                owner.ReportPlaybackFailed(PlaybackError.PlaybackStartFileCorrupt);
                return;
            }

            // Check for cancellation before final initialization
            if (IsLoadingCanceledAt("Setup before MediaPlaybackInitialize"))
            {
                isInitializing = false;
                return;
            }

            // Runs only after the player exists, since it reads the duration from the timeline's
            // video stream and probes the encoders with the source size held in format.
            MediaPlaybackInitialize(e);
            threadEventsLog.SetupFinished = DateTime.Now;
            isInitializing = false;

            // Width and height come from the static fields, so they are the values that the last
            // Setup or GetMeidaInfo on any instance wrote.
            owner.SetPixelAspectratioDenominator(this, sourcePixelAspectratioDenominator);
            owner.SetPixelAspectratioNumerator(this, sourcePixelAspectratioNumerator);
            owner.SetWidth(this, videoWidth);
            owner.SetHeight(this, videoHeight);
            MHStackTrace.Instance.TraceMessage("Setup Finished");
        }

        /// <summary>
        /// Gathers the values the owner shows once the media is open, then probes the encoders. Its
        /// only try block covers the duration and file size, so a failure there is logged and the
        /// remaining steps still run.
        /// </summary>
        private void MediaPlaybackInitialize(MediaPlayerSetupEventArgs e)
        {
            try
            {
                // The duration comes from the timeline's video stream, not from the file info, and
                // is taken as ticks. Without a video stream vstream is null, the call throws, and
                // the logged exception leaves the previous duration in place.
                ulong videoDuration = vstream.GetDuration();
                duration = new TimeSpan((long)videoDuration);
                owner.SetDuration(this, duration);
                double fileSize = Convert.ToDouble(neMFSource.GetFileInfo(NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_FILE_SIZE), CultureInfo.InvariantCulture);
                owner.SetFileSize(this, fileSize);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }

            owner.SetRenderingModes(this, renderingModes);
            InitializeVideoLanguages();
            sourceUri = e.Source as Uri;
            InitializeSubtitles();
            InitializeSpeeds();
            // InitializeProfileInfo builds a temporary exporter, may run a PowerShell query and
            // may probe the encoder limits of every GPU again before Setup returns.
            InitializeProfileInfo();
        }

        /// <summary>
        /// Runs synchronously on the dispatcher thread and returns a plain description of the
        /// loaded timeline for the UI. The returned object is empty if the dispatcher is gone or
        /// loading was cancelled. It expects timeline to be set already, normally by Load, and it
        /// appends to the object lists rather than replacing them.
        /// </summary>
        public TimelineEffects LoadTimeline()
        {
            TimelineEffects timelineEffects = new TimelineEffects();
            Invoke(new Action(() =>
            {
                if (IsLoadingCanceledAt("LoadTimeline"))
                {
                    return;
                }

                MHStackTrace.Instance.TraceMessage("LoadTimeline");
                vstream = timeline.GetVideoStream();
                ITimelineComposition videocomposition = vstream.GetComposition();
                // Only video layer 0 is read. Its objects are kept for RestructureTimeline, and
                // each one is copied into the result as a start time plus a media span.
                vtrack = videocomposition.GetTimelineLayer(0) as ITimelineTrack;
                if (vtrack != null)
                {
                    uint vSize = vtrack.ObjectSize;
                    if (vSize > 0)
                    {
                        List<VideoObject> videoObjects = new List<VideoObject>();
                        for (uint i = 0; i < vSize; i++)
                        {
                            ITimelineObject vObject = vtrack.GetObject(i);
                            if (vObject != null)
                            {
                                VideoObject videoObject = new VideoObject();
                                VideoTrackObjectList.Add(vObject);
                                videoObject.StartTime = vObject.StartTime;
                                videoObject.MediaSpan = vObject.Property.mediaSpan;
                                videoObjects.Add(videoObject);
                            }
                        }
                        timelineEffects.VideoObjects = videoObjects;
                    }
                }

                astream = timeline.GetAudioStream();
                ITimelineComposition audioComposition = astream.GetComposition();
                // The project's audio mix setting decides how many layers count as recorded audio.
                // Speaker plus microphone allows up to two, and any other defined value allows up
                // to one. For example, a speaker-and-microphone project with three audio layers
                // reads layers 0 and 1 here and leaves layer 2 for the extension-audio step
                // further down.
                int audioMixInfo = ProjectManager.Instance.NSRProject.AudioMixInfo;
                var isDefined = Enum.IsDefined(typeof(_NSR_AUDIO_MIXINFO), audioMixInfo);
                uint aLayerSize = audioComposition.Size;
                uint aLayerCount = aLayerSize;
                if (isDefined)
                {
                    if (audioMixInfo == (int)_NSR_AUDIO_MIXINFO.NSR_SPEAKER_AND_MIC)
                    {
                        aLayerCount = (aLayerSize > 2) ? (uint)2 : aLayerSize;
                    }
                    else
                    {
                        aLayerCount = (aLayerSize > 1) ? (uint)1 : aLayerSize;
                    }
                }
                else
                {
                    aLayerSize = 1;
                }

                for (uint audioLayerIndex = 0; audioLayerIndex < aLayerCount; audioLayerIndex++)
                {
                    ITimelineTrack atrack = audioComposition.GetTimelineLayer(audioLayerIndex) as ITimelineTrack;
                    if (atrack != null)
                    {
                        atracks.Add(atrack);
                        uint aSize = atrack.ObjectSize;
                        if (aSize > 0)
                        {
                            for (uint j = 0; j < aSize; j++)
                            {
                                ITimelineObject aObject = atrack.GetObject(j);
                                if (aObject != null)
                                {
                                    List<ITimelineObject> aItems = new List<ITimelineObject>();
                                    if (AudioTrackObjects.ContainsKey(atrack))
                                    {
                                        AudioTrackObjects[atrack].Add(aObject);
                                    }
                                    else
                                    {
                                        aItems.Add(aObject);
                                        AudioTrackObjects.Add(atrack, aItems);
                                    }
                                }
                            }
                        }

                        // The first effect of the first effect track is taken as the volume
                        // effect, which is how Setup and RestructureTimeline build them.
                        ITimelineEffectSet audioEffectSet = atrack.GetEffectSet();
                        if (audioEffectSet != null && audioEffectSet.TrackSize > 0)
                        {
                            ITimelineEffectTrack volumeTrack = audioEffectSet.GetEffectTrack(0);
                            if (volumeTrack != null && volumeTrack.EffectSize > 0)
                            {
                                IPropertySet volumeProps = volumeTrack.GetEffect(0).GetPropertySet();
                                int volume = volumeProps.GetProperty(0).Value.ToInt32();
                                // Layer 0 becomes the system volume when it is the only recorded
                                // layer, and the microphone volume when there are two. Layer 1 is
                                // always the system volume. SetSystemVolume and
                                // SetMicrophoneVolume follow the same mapping through the stored
                                // property sets.
                                if (audioLayerIndex == 0)
                                {
                                    m_FirstAudioStream_props = volumeProps;
                                    firstAudioStreamVolume = volume;
                                    if (aLayerCount == 1)
                                    {
                                        timelineEffects.SystemAudioVolume = volume;
                                    }
                                    else
                                    {
                                        timelineEffects.MicrophoneAudioVolume = volume;
                                    }
                                }
                                else
                                {
                                    m_SecondAudioStream_props = volumeProps;
                                    timelineEffects.SystemAudioVolume = volume;
                                    secondAudioStreamVolume = volume;
                                }
                            }
                        }
                    }
                }

                ITimelineEffectSet videoEffectSet = vtrack.GetEffectSet();
                if (videoEffectSet != null)
                {
                    uint trackSize = videoEffectSet.TrackSize;
                    for (uint trackIndex = 0; trackIndex < trackSize; trackIndex++)
                    {
                        ITimelineEffectTrack effectTrack = videoEffectSet.GetEffectTrack(trackIndex);
                        if (effectTrack == null)
                        {
                            continue;
                        }

                        string trackName = effectTrack.Name;
                        // Subtitle and translation tracks share one parser. Only the track name
                        // decides which result field and which visibility flag receive the parsed
                        // effects.
                        if (trackName == SubtitleEffectTrackName.ToString() || trackName == TranslateEffectTrackName.ToString())
                        {
                            List<SubtitleEffect> subtitleEffects = new List<SubtitleEffect>();
                            uint effectSize = effectTrack.EffectSize;
                            for (uint effectIndex = 0; effectIndex < effectSize; effectIndex++)
                            {
                                ITimelineEffect effect = effectTrack.GetEffect(effectIndex);
                                if (effect != null)
                                {
                                    SubtitleEffect subtitleEffect = new SubtitleEffect();
                                    TLTimeSpan span = effect.TimeSpan;
                                    subtitleEffect.StartTime = span.start;
                                    subtitleEffect.EndTime = span.end;

                                    // Auto-wrap and the source size, taken from the static video
                                    // size, are set on every loaded text effect before its text
                                    // and style are read back.
                                    ITextEffect textEffect = effect.AsTextEffect();
                                    textEffect.SetAutoWrap(true);
                                    textEffect.SetSourceSize((uint)videoWidth, (uint)videoHeight);
                                    subtitleEffect.Text = textEffect.GetText();
                                    subtitleEffect.Font = textEffect.GetFont();

                                    var _param = textEffect.Params;
                                    subtitleEffect.TextColor = _param.Color;
                                    subtitleEffect.FontSize = _param.FontSize;
                                    subtitleEffect.FontStyle = _param.FontStyle;
                                    subtitleEffect.Alignment = _param.Alignment;
                                    subtitleEffect.OutlineColor = _param.OutlineColor;
                                    subtitleEffect.ShadowColor = _param.ShadowColor;
                                    subtitleEffect.BackgroundColor = _param.BackgroundColor;
                                    subtitleEffect.OutlineThickness = _param.OutlineThickness;
                                    subtitleEffect.ShadowX = _param.ShadowX;
                                    subtitleEffect.ShadowY = _param.ShadowY;
                                    subtitleEffect.LetterSpacing = _param.LetterSpacing;
                                    subtitleEffect.LineSpacing = _param.RowSpacing;

                                    IPropertySet propertySet = effect.GetPropertySet();
                                    if (propertySet != null)
                                    {
                                        uint propertyCount = propertySet.Count;
                                        for (uint propertyIndex = 0; propertyIndex < propertyCount; propertyIndex++)
                                        {
                                            IProperty property = propertySet.GetProperty(propertyIndex);
                                            // Only ScaleX is read, and it is turned into a
                                            // percentage; for example, 1.25 becomes 125.
                                            // DoUpdateSubtitle writes the same value to both
                                            // ScaleX and ScaleY.
                                            if (property.Name == "BasicVFX.ScaleX")
                                            {
                                                subtitleEffect.Scale = property.Value.ToDouble() * 100;
                                                break;
                                            }
                                        }

                                        // Property 3 holds the position as fractions of the frame,
                                        // so it is multiplied back to pixels. For example, x 0.5
                                        // on a 1920-wide video gives an offset of 960, and
                                        // DoUpdateSubtitle performs the inverse division.
                                        TLPoint2D point = propertySet.GetProperty(3).Value.ToPoint2D();
                                        subtitleEffect.OffsetX = point.x * videoWidth;
                                        subtitleEffect.OffsetY = point.y * videoHeight;

                                        // The scope stays an empty rectangle when the effect is
                                        // not a video effect.
                                        TLRect mScropRect = new TLRect();
                                        IVideoEffect videoEffect = effect.AsVideoEffect();
                                        if (videoEffect != null)
                                        {
                                            mScropRect = videoEffect.GetEffectScope();
                                        }
                                        subtitleEffect.EffectScope = mScropRect;
                                    }

                                    subtitleEffect.TimelineEffect = effect;
                                    subtitleEffects.Add(subtitleEffect);
                                }
                            }

                            if (trackName == SubtitleEffectTrackName.ToString())
                            {
                                subtitleEffectTrack = effectTrack;
                                isSubtitleEffectTrackShow = effectTrack.Visible;
                                timelineEffects.SubtitleEffects = subtitleEffects;
                            }
                            else
                            {
                                translateEffectTrack = effectTrack;
                                isTranslateEffectTrackShow = effectTrack.Visible;
                                timelineEffects.TranslateEffects = subtitleEffects;
                            }
                        }
                        else if (trackName == ZoomEffectTrackName.ToString())
                        {
                            uint effectSize = effectTrack.EffectSize;
                            List<ZoomEffect> zoomEffects = new List<ZoomEffect>();
                            for (uint effectIndex = 0; effectIndex < effectSize; effectIndex++)
                            {
                                ITimelineEffect effect = effectTrack.GetEffect(effectIndex);
                                if (effect != null)
                                {
                                    ZoomEffect zoomEffect = new ZoomEffect();
                                    zoomEffect.StartTime = effect.TimeSpan.start;
                                    zoomEffect.EndTime = effect.TimeSpan.end;
                                    zoomEffect.TimelineEffect = effect;
                                    zoomEffects.Add(zoomEffect);
                                }
                            }
                            // Zoom effects are listed only by span and effect object. Their
                            // keyframes stay in the engine, and DoUpdateZoom rebuilds them from
                            // the zoom item when the item changes.
                            zoomEffectTrack = effectTrack;
                            timelineEffects.ZoomEffects = zoomEffects;
                        }
                        else if (trackName == MouseEffectTrackName.ToString())
                        {
                            mouseEffectTrack = effectTrack;
                            // Only the first effect on the mouse track is used, which matches the
                            // single full-length effect SetMouseRecordData creates. Cursor
                            // visibility is taken from the track, not from the effect.
                            if (effectTrack.EffectSize > 0)
                            {
                                mouseEffect = effectTrack.GetEffect(0);
                                MouseEffect mouseEffectInfo = new MouseEffect();
                                IPropertySet properties = mouseEffect.GetPropertySet();
                                mouseEffectInfo.IsShowCursor = mouseEffectTrack.Visible;
                                mouseEffectInfo.CursorStyle = (int)properties.GetProperty(MouseCursorPropertyStyle).Value.ToUint32();
                                mouseEffectInfo.CursorSize = properties.GetProperty(MouseCursorPropertyScale).Value.ToDouble();
                                mouseEffectInfo.AnimationStyle = properties.GetProperty(MouseCursorPropertyClickAnimationStyle).Value.ToUint32();
                                timelineEffects.MouseEffect = mouseEffectInfo;
                            }
                        }
                    }
                }

                // The extension audio layer is taken to be the last audio layer. Each of its
                // objects is read with its source path, start time and media span.
                if (ProjectManager.Instance.NSRProject.HasExtensionAudio)
                {
                    List<AudioObject> audioObjects = new List<AudioObject>();
                    extensionAudioTrack = audioComposition.GetTimelineLayer(aLayerSize - 1) as ITimelineTrack;
                    uint extensionSize = extensionAudioTrack.ObjectSize;
                    for (uint i = 0; i < extensionSize; i++)
                    {
                        ITimelineObject aObject = extensionAudioTrack.GetObject(i);
                        ExtersionAudioTrackObjectList.Add(aObject);
                        AudioObject audioObject = new AudioObject();
                        audioObject.StartTime = aObject.StartTime;
                        audioObject.MediaSpan = aObject.Property.mediaSpan;
                        audioObject.FilePath = aObject.Path;
                        audioObjects.Add(audioObject);
                    }
                    timelineEffects.AudioObjects = audioObjects;

                    ITimelineEffectSet extensionEffectSet = extensionAudioTrack.GetEffectSet();
                    if (extensionEffectSet != null)
                    {
                        uint extensionTrackSize = extensionEffectSet.TrackSize;
                        for (uint i = 0; i < extensionTrackSize; i++)
                        {
                            ITimelineEffectTrack effectTrack = extensionEffectSet.GetEffectTrack(i);
                            if (effectTrack != null && effectTrack.Name == AudioEffectTrackName.ToString())
                            {
                                audioEffectTrack = effectTrack;
                                if (effectTrack.EffectSize > 0)
                                {
                                    // A single volume value, taken from the first volume effect,
                                    // is copied onto every extension audio object.
                                    // SetExtensionAudioTrackVolume and RestructureAudio likewise
                                    // keep one level for the whole track.
                                    int volume = audioEffectTrack.GetEffect(0).GetPropertySet().GetProperty(0).Value.ToInt32();
                                    foreach (AudioObject audioObject in timelineEffects.AudioObjects)
                                    {
                                        audioObject.Volume = volume;
                                    }
                                }
                                break;
                            }
                        }
                    }
                }

                MHStackTrace.Instance.TraceMessage("LoadTimeline Finished");
            }));
            return timelineEffects;
        }

        private void InitializeSpeeds()
        {
        }

        /// <summary>
        /// Probes a file without touching any instance state except the static video size. It opens
        /// its own source, reports an unplayable file through errorCode, and writes the static
        /// width and height when a video stream exists. The source is shut down and released in the
        /// finally block whenever it was created. A cancel detected after the open resets errorCode
        /// to NoError, even if the open failed.
        /// </summary>
        public static void GetMeidaInfo(string filePath, ref PlaybackError errorCode)
        {
            MHStackTrace.Instance.TraceMessage("GetMeidaInfo");
            INeMFSource neMFSource = null;

            try
            {
                // Check for cancellation at the beginning
                if (IsLoadingCanceledAt("GetMeidaInfo begin"))
                {
                    return;
                }

                MHStackTrace.Instance.TraceMessage("begin create NeMFSourceClass");
                neMFSource = new NeMFSourceClass();
                MHStackTrace.Instance.TraceMessage("end create NeMFSourceClass");
                bool isError = false;
                try
                {
                    if (!filePath.IsNullOrEmpty())
                    {
                        MHStackTrace.Instance.TraceMessage("begin OpenURL");
                        neMFSource.OpenURL(filePath);
                        MHStackTrace.Instance.TraceMessage("end OpenURL");
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                    errorCode = PlaybackError.PlaybackStartFileCorrupt;
                    isError = true;
                }

                // Check for cancellation after opening source
                if (IsLoadingCanceledAt("GetMeidaInfo after OpenURL"))
                {
                    errorCode = PlaybackError.NoError; // Reset error code
                    return;
                }

                if (!isError)
                {

                    uint vstreamNum = Convert.ToUInt32(neMFSource.GetFileInfo(NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_VIDEO_TRACK_COUNT));
                    MHStackTrace.Instance.TraceMessage("GetFileInfo streamNum: " + vstreamNum);

                    // Check for cancellation after getting file info
                    if (IsLoadingCanceledAt("GetMeidaInfo after GetFileInfo"))
                    {
                        return;
                    }

                    // When no video stream is found, VideoDecodeCheck gives the reason. Each
                    // unsupported-format code maps to the matching extension-not-found error, OK
                    // and MEDIASOURCE_SHUTDOWN leave errorCode as it was, and any other code
                    // counts as a corrupt file.
                    if (vstreamNum <= 0)
                    {
                        NeMFErrorCode error = neMFSource.VideoDecodeCheck(filePath);

                        // Check for cancellation after decode check
                        if (IsLoadingCanceledAt("GetMeidaInfo after VideoDecodeCheck"))
                        {
                            return;
                        }

                        MHStackTrace.Instance.TraceMessage("GetMeidaInfo error: " + error);
                        switch (error)
                        {
                            case NeMFErrorCode.NEMF_ERROR_CODE_UNSUPPORTED_VIDEO_FORMAT_MPEG2:
                                errorCode = PlaybackError.MPEG2VideoExtensionNotFound;
                                break;
                            case NeMFErrorCode.NEMF_ERROR_CODE_VIDEO_FORMAT_NOT_HEVC:
                                errorCode = PlaybackError.HEVCVideoExtensionNotFound;
                                break;
                            case NeMFErrorCode.NEMF_ERROR_CODE_UNSUPPORTED_VIDEO_FORMAT_VP9:
                                errorCode = PlaybackError.VP9VideoExtensionNotFound;
                                break;
                            case NeMFErrorCode.NEMF_ERROR_CODE_UNSUPPORTED_VIDEO_FORMAT_AV1:
                                errorCode = PlaybackError.AV1VideoExtensionNotFound;
                                break;
                            case NeMFErrorCode.NEMF_ERROR_CODE_OK:
                            case NeMFErrorCode.NEMF_ERROR_CODE_MEDIASOURCE_SHUTDOWN:
                                break;
                            default:
                                errorCode = PlaybackError.PlaybackStartFileCorrupt;
                                break;
                        }

                        MHStackTrace.Instance.TraceMessage("end GetFileInfo error");
                    }
                    else
                    {
                        // Written to the static fields shared with every instance.
                        videoWidth = (int)Convert.ToUInt32(neMFSource.GetVideoStreamInfo(0, NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_WIDTH));
                        videoHeight = (int)Convert.ToUInt32(neMFSource.GetVideoStreamInfo(0, NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_HEIGHT));
                        MHStackTrace.Instance.TraceMessage("GetFileInfo resolution: " + videoWidth + "," + videoHeight);
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.TraceMessage("GetMeidaInfo failed");
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
            finally
            {
                if (neMFSource != null)
                {
                    neMFSource.Shutdown();
                    if (Marshal.IsComObject(neMFSource)) Marshal.ReleaseComObject(neMFSource);
                    neMFSource = null;
                }
                MHStackTrace.Instance.TraceMessage("GetMeidaInfo finished");
            }
        }

        public void SetHardwareAcceleration(bool mode)
        {
        }

        public void SetFrameRateOptimization(bool enabled)
        {
        }

        public void SetDeinterlacing(string mode)
        {
        }

        /*************************************/
        private bool TrySetThreadIdentifier(MediaPlayerSetupEventArgs e)
        {
            // The identifier goes into the events log and names the dispatcher thread, so the
            // thread can be told apart in traces and in a debugger.
            string identifier = CreateThreadIdentifier(e);
            threadEventsLog.Identifier = identifier;
            threadEventsLog.SourceType = e.SourceType;

            if (threadDispatcher != null)
            {
                threadDispatcher.Thread.Name = identifier;
                return true;
            }
            return false;
        }

        private void InitializeVideoLanguages()
        {
        }

        private void InitializeSubtitles()
        {
        }

        private bool TryGetLocalPath(out string mediaPath)
        {
            mediaPath = string.Empty;
            if (sourceUri != null && sourceUri.IsFile)
            {
                mediaPath = sourceUri.LocalPath;
            }

            return string.IsNullOrEmpty(mediaPath);
        }

        public int MainSubtitleCount { get { return mainSubtitleCount; } }

        /*************************************/

        public PlaybackThreadEvents EventsLog
        {
            get { return threadEventsLog; }
        }

        private int mainSubtitleCount;

        /*************************************/
        public void IsTriming(bool isTriming)
        {
            this.isTriming = isTriming;

        }

        /// <summary>
        /// Replaces the recorded video and audio content with the given trim clips laid end to end,
        /// then recomputes the duration and seeks. The clip times are copied on the caller's
        /// thread, and the rebuild runs synchronously on the dispatcher thread. For each video
        /// object index, every audio track must hold an object at the same index, or the lookup
        /// throws.
        /// </summary>
        public void RestructureTimeline(IList<TrimItem> clips, long pos)
        {
            var timelineClips = new List<Tuple<long, long>>();

            foreach (var clip in clips)
            {
                timelineClips.Add(new Tuple<long, long>(clip.StartTimeInFile, clip.EndTimeInFile));
            }

            Invoke(new Action(() =>
            {
                for (int i = 0; i < VideoTrackObjectList.Count; i++)
                {
                    ITimelineObject vItem = VideoTrackObjectList[i];
                    vtrack.Delete(vItem);

                    if (atracks != null)
                    {
                        foreach (var atrack in atracks)
                        {
                            atrack.Delete(AudioTrackObjects[atrack][i]);
                            // Clearing each audio track's effect set removes its volume effect.
                            // New volume effects are added after all clips are placed, spanning
                            // the new total length.
                            atrack.GetEffectSet().Clear();
                        }
                    }
                }
                VideoTrackObjectList.Clear();
                AudioTrackObjects.Clear();

                long restructurePostion = pos;

                ulong start = 0;

                // Each clip is placed at the running total of the clip lengths before it. For
                // example, clips 20–50 and 80–100 go to timeline positions 0 and 30, each audio
                // track gets matching objects, and start ends at 50, the new length.
                for (int i = 0; i < timelineClips.Count; i++)
                {
                    TLTimeSpan span = new TLTimeSpan();
                    span.start = (ulong)timelineClips[i].Item1;
                    span.end = (ulong)timelineClips[i].Item2;

                    TLObjectProperty prop1 = new TLObjectProperty() { mediaSpan = span, type = TLObjectType.TL_VIDEO_STREAM_OBJECT };
                    ITimelineObject vItem = vtrack.Add(start, ref prop1, filePath);
                    if (vItem != null)
                    {
                        VideoTrackObjectList.Add(vItem);
                    }

                    if (atracks != null)
                    {
                        uint j = 0;
                        TLObjectProperty prop2 = new TLObjectProperty() { mediaSpan = span, type = TLObjectType.TL_AUDIO_STREAM_OBJECT };

                        foreach (var atrack in atracks)
                        {
                            // Audio objects use the same span and position as the video object. j
                            // numbers the tracks in atracks order, so each track keeps the source
                            // audio stream it had.
                            ITimelineObject aItem = atrack.Add(start, ref prop2, filePath);
                            if (aItem != null)
                            {
                                aItem.SrcStreamIndex = j;
                                List<ITimelineObject> aItems = new List<ITimelineObject>();
                                if (AudioTrackObjects.ContainsKey(atrack))
                                {
                                    AudioTrackObjects[atrack].Add(aItem);
                                }
                                else
                                {
                                    aItems.Add(aItem);
                                    AudioTrackObjects.Add(atrack, aItems);
                                }
                            }
                            j++;

                        }
                    }
                    start += span.end - span.start;
                }

                var i2 = 0;
                if (start > 0)
                {
                    var span = new TLTimeSpan() { start = 0, end = start };
                    foreach (var atrack in atracks)
                    {
                        // Volume effects are rebuilt only on the first two tracks, and only where
                        // a property set existed before. Each uses the volume cached in
                        // firstAudioStreamVolume or secondAudioStreamVolume, so the user's levels
                        // carry over the rebuild.
                        if (i2 < 2)
                        {
                            var audioEffect = atrack.GetEffectSet().AddBelow(null).AddEffect(span, AudioVolumeEffect.ToString("D").ToUpper());
                            if (i2 == 0)
                            {
                                if (m_FirstAudioStream_props != null)
                                {
                                    int firstVolume = firstAudioStreamVolume;
                                    m_FirstAudioStream_props = audioEffect.GetPropertySet();
                                    m_FirstAudioStream_props.GetProperty(0).Value.FromInt32(firstVolume);
                                }
                            }
                            else
                            {
                                if (m_SecondAudioStream_props != null)
                                {
                                    int secondVolume = secondAudioStreamVolume;
                                    m_SecondAudioStream_props = audioEffect.GetPropertySet();
                                    m_SecondAudioStream_props.GetProperty(0).Value.FromInt32(secondVolume);
                                }
                            }
                        }
                        i2++;
                    }
                }
                ulong duration = vstream.GetDuration();
                this.duration = new TimeSpan((long)duration);
                owner.SetDuration(this, this.duration);

                // The requested position is clamped to the new duration; for example, 70 on a
                // timeline that is now 50 long becomes 50.
                if (restructurePostion > (long)duration)
                {
                    restructurePostion = (long)duration;
                }

                // Staying paused needs isPauseBeforeSeek, because OnSeeked calls Play whenever
                // that flag is false.
                if (state == MediaPlayerState.Pause || !isPauseFinished)
                {
                    isPauseBeforeSeek = true;
                }

                newPosition = restructurePostion;
                timelinePlayer.Seek(restructurePostion);
                // Clearing the pending timer seek keeps an older BeginSeek from overriding this
                // position on the next tick.
                seekingPosition = null;
            }));
        }

        /// <summary>
        /// Returns the shared instance filled by InitializeProfileInfo, not a copy.
        /// </summary>
        public VideoProfileInfo GetVideoProfileInfo(bool isAvcEncoder)
        {
            if (isAvcEncoder)
                return avcProfileInfo;
            else
                return hevcProfileInfo;
        }

        public AudioProfileInfo GetAudioProfileInfo()
        {
            return aacProfileInfo;
        }

        /// <summary>
        /// Works out which encoders and resolutions export can use. Encoder limits are cached in
        /// EncodingConfig and are probed again only when the cache fails to load, has no entries,
        /// or its stored GPU names or HEVC extension query result differ from the current ones. The
        /// limits then fill the AVC and HEVC profile info through a probe profile at the source
        /// size. After that the AAC bitrates are listed and hardware decoding of the current file
        /// is checked.
        /// </summary>
        public void InitializeProfileInfo()
        {
            try
            {
                ITimelineExporter timelineExporter = new TimelineExporterClass();
                var gpuCount = timelineExporter.GetGPUDeviceCount();

                // GPU names are joined without separators and only compared for equality with the
                // cached string, so any change in the adapters or their order forces a new probe.
                string allGpuName = "";
                for (uint i = 0; i < gpuCount; i++)
                {
                    allGpuName += timelineExporter.GetGPUName(i);

                }

                var aVCCodecID = timelineExporter.GetCodecID("H264");
                var hEVCCodecID = timelineExporter.GetCodecID("HEVC");

                var hevcExtensionString = NativeMethods.RunPowershellScript(PowerShellHEVCExtensionCommand);

                EncodingConfig.Instance.H264CodecString = aVCCodecID.ToString();
                EncodingConfig.Instance.H265CodecString = hEVCCodecID.ToString();

                var loadResult = EncodingConfig.Instance.LoadConfig();

                if (loadResult)
                {
                    if (EncodingConfig.Instance.AllGPUNameString != allGpuName || EncodingConfig.Instance.HEVCExtensionString!=hevcExtensionString)
                    {
                        loadResult = false;
                    }
                }

                if (loadResult == false || EncodingConfig.Instance.GetCount() == 0)
                {
                    EncodingConfig.Instance.AllGPUNameString = allGpuName;
                    EncodingConfig.Instance.HEVCExtensionString = hevcExtensionString;
                    // A new probe replaces the whole cache. Software limits are stored under the
                    // name SOFTWARE with device 0, then each GPU's limits are stored under its
                    // name, looked up by its LUID.
                    timelineExporter.CheckAllEncLimits(aVCCodecID);
                    timelineExporter.CheckAllEncLimits(hEVCCodecID);

                    EncodingConfig.Instance.ClearAll();
                    EncLimits AVCCpu = timelineExporter.GetEncLimits(0, aVCCodecID, 0);
                    EncLimits HEVCCpu = timelineExporter.GetEncLimits(0, hEVCCodecID, 0);

                    EncodingConfig.Instance.AddLimit(AVCCpu, "SOFTWARE");
                    EncodingConfig.Instance.AddLimit(HEVCCpu, "SOFTWARE");

                    for (uint i = 0; i < gpuCount; i++)
                    {
                        ulong gpuLUID = timelineExporter.GetGPULUID(i);
                        EncLimits AVCGpu = timelineExporter.GetEncLimits(gpuLUID, aVCCodecID, 0);
                        EncLimits HEVCGpu = timelineExporter.GetEncLimits(gpuLUID, hEVCCodecID, 0);

                        string gpuName = timelineExporter.GetGPUName(i);
                        EncodingConfig.Instance.AddLimit(AVCGpu, gpuName);
                        EncodingConfig.Instance.AddLimit(HEVCGpu, gpuName);
                    }
                    // The cache is saved only when every probe produced an entry: two codecs for
                    // software plus two per GPU. One GPU gives 4 entries and two GPUs give 6. An
                    // incomplete set stays in memory for this run but is not written.
                    if (EncodingConfig.Instance.GetCount() == (2 * gpuCount + 2))
                    {
                        EncodingConfig.Instance.Save();
                    }
                }

                // The probe profile uses the source width and height with a fixed 30 fps,
                // progressive scan, square pixels and the high AVC profile. Only the codec ID
                // changes between the AVC check and the HEVC check.
                VideoProfile _vProfile = new VideoProfile();
                _vProfile.quality = 100;
                _vProfile.InterlaceMode = InterlaceMode.TL_INTERLACE_MODE_Progressive;
                _vProfile.pixelAspectRatio_numerator = 1;
                _vProfile.pixelAspectRatio_denomerator = 1;
                _vProfile.frameRate_numerator = 30;
                _vProfile.frameRate_denomerator = 1;
                _vProfile.width = format.videoFmt.width;
                _vProfile.height = format.videoFmt.height;
                _vProfile.rateControlMode = VideoRateControlMode.TL_VIDEO_RC_HIGH;
                _vProfile.avc_profile = AVCEncoderProfile.kAVProfile_H264_High;

                _vProfile.codecID = timelineExporter.GetCodecID("H264");
                MHStackTrace.Instance.TraceMessage("Get AVC profile");
                GetExportInfoByProfile(timelineExporter, _vProfile, avcProfileInfo);

                _vProfile.codecID = timelineExporter.GetCodecID("HEVC");
                MHStackTrace.Instance.TraceMessage("Get HEVC profile");
                GetExportInfoByProfile(timelineExporter, _vProfile, hevcProfileInfo);

                GetAudioProfile(timelineExporter, "aac", aacProfileInfo);

                IMFCodecDetect neMFCodecDetect = new MFCodecDetectClass();
                try
                {
                    // Hardware decode support is checked for the current file, and the result
                    // later decides EnableHardwareDecoding in Export. A failed check leaves the
                    // previous value, which is false unless an earlier check succeeded.
                    isHardwareDecodeSupported = neMFCodecDetect.HardwareDecodeCheck(filePath);
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.TraceMessage(ex.Message);
                }
                MHStackTrace.Instance.TraceMessage("HardwareDecodeSupported " + isHardwareDecodeSupported);

                if (Marshal.IsComObject(timelineExporter)) Marshal.ReleaseComObject(timelineExporter);
                timelineExporter = null;
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
        }

        /// <summary>
        /// Fills one VideoProfileInfo from the cached EncodingConfig limits. Hardware is considered
        /// only for GPU 0: when that GPU accepts the probe profile, IsHWEncode is set and the
        /// hardware limits are looked up by its name and LUID. Software limits are always looked
        /// up. A limit with ResolutionStep 0 is ignored, and its fields keep their previous values.
        /// </summary>
        private void GetExportInfoByProfile(ITimelineExporter timelineExporter, VideoProfile _vProfile, VideoProfileInfo exportInfo)
        {
            try
            {
                bool isHardwareEncodeSupported = false;

                uint gpuCount = timelineExporter.GetGPUDeviceCount();
                MHStackTrace.Instance.TraceMessage("gpuCount: " + gpuCount);
                if (gpuCount > 0)
                {
                    ulong gpuLUID1 = timelineExporter.GetGPULUID(0);

                    isHardwareEncodeSupported = timelineExporter.EncodeCapsCheck(0, ref _vProfile);
                    if (isHardwareEncodeSupported)
                    {
                        timelineExporter.EnableHardwareEncoding(1);
                        exportInfo.IsHWEncode = true;
                        MHStackTrace.Instance.TraceMessage("enable Hardware Encoding true");
                    }
                    else
                    {
                        timelineExporter.EnableHardwareEncoding(0);
                        exportInfo.IsHWEncode = false;
                        MHStackTrace.Instance.TraceMessage("enable Hardware Encoding false on GPU");
                    }

                }
                else
                {   //软编不校验分辨率
                    timelineExporter.EnableHardwareEncoding(0);
                    exportInfo.IsHWEncode = false;
                    MHStackTrace.Instance.TraceMessage("enable Hardware Encoding false: no GPU");
                }
                EncLimit value1_AVC = null;
                EncLimit value2_AVC = null;

                value1_AVC = EncodingConfig.Instance.GetSoftwareResolutionLimit(_vProfile.codecID.ToString(), "SOFTWARE");
                if (isHardwareEncodeSupported)
                {
                    value2_AVC = EncodingConfig.Instance.GetHardwareResolutionLimit(_vProfile.codecID.ToString(), timelineExporter.GetGPUName(0), timelineExporter.GetGPULUID(0).ToString());
                }

                if (value1_AVC != null && value1_AVC.ResolutionStep > 0)
                {
                    exportInfo.SoftMaxWidth = value1_AVC.MaxWidth;
                    exportInfo.SoftMaxHeight = value1_AVC.MaxHeight;
                    exportInfo.SoftMinWidth = value1_AVC.MinWidth;
                    exportInfo.SoftMinHeight = value1_AVC.MinHeight;
                    exportInfo.SoftResolutionStep = value1_AVC.ResolutionStep;
                    exportInfo.SoftFrameRate_numerator = value1_AVC.MaxFrameRateNumerator;
                    exportInfo.SoftFrameRate_denomerator = value1_AVC.MaxFrameRateDenomerator;
                }

                if (value2_AVC != null && value2_AVC.ResolutionStep > 0)
                {
                    exportInfo.HardMaxWidth = value2_AVC.MaxWidth;
                    exportInfo.HardMaxHeight = value2_AVC.MaxHeight;
                    exportInfo.HardMinWidth = value2_AVC.MinWidth;
                    exportInfo.HardMinHeight = value2_AVC.MinHeight;
                    exportInfo.HardResolutionStep = value2_AVC.ResolutionStep;
                    exportInfo.HardFrameRate_numerator = value2_AVC.MaxFrameRateNumerator;
                    exportInfo.HardFrameRate_denomerator = value2_AVC.MaxFrameRateDenomerator;
                }

                if (value1_AVC == null || exportInfo.SoftMaxWidth <= 0 || exportInfo.SoftMaxWidth <= 0)//无软编限制->报错
                {
                    // IsSupported is set to false only when neither a software nor a hardware
                    // maximum is known. Otherwise it keeps whatever value it already had.
                    if (value2_AVC == null || exportInfo.HardMaxWidth <= 0 || exportInfo.HardMaxHeight <= 0)//无软编限制,无硬编限制->通路均不支持
                    {
                        exportInfo.IsSupported = false;
                    }
                }


            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
        }

        /// <summary>
        /// Lists the encoder's stereo 48 kHz bitrates of at least 64000, without duplicates. The
        /// lookup runs once per info object, because a non-empty list skips it. For example, stereo
        /// 48 kHz profiles at 48000, 96000, 96000 and 128000 give 96000 and 128000. If none
        /// qualify, the first profile's bitrate is used, so the list is not left empty when the
        /// codec has profiles.
        /// </summary>
        private void GetAudioProfile(ITimelineExporter timelineExporter, string codec, AudioProfileInfo audioProfile)
        {
            try
            {
                if (audioProfile.SupportedBitrate.Count() == 0)
                {
                    string emcodec = codec;
                    Guid gid = timelineExporter.GetCodecID(emcodec);
                    uint count = timelineExporter.EnumAudioProfile(gid);

                    for (uint i = 0; i < count; i++)
                    {
                        AudioProfile audio_profile = timelineExporter.GetAudioProfile(gid, i);
                        if (audio_profile.channel == 2 && audio_profile.samplesPerSec == 48000)
                        {
                            int bit_rate = (int)audio_profile.avgBitrate;
                            if (!audioProfile.SupportedBitrate.Contains(bit_rate))
                            {
                                if (bit_rate >= 64000)
                                {
                                    audioProfile.SupportedBitrate.Add(bit_rate);
                                }
                            }
                        }
                    }
                    if (audioProfile.SupportedBitrate.Count() == 0 && count > 0)
                    {
                        int bit_rate1 = (int)timelineExporter.GetAudioProfile(gid, 0).avgBitrate;
                        audioProfile.SupportedBitrate.Add(bit_rate1);
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
        }

        /// <summary>
        /// Builds and starts one export of the current timeline on the dispatcher thread. The
        /// cancel flag and progress are reset on the caller's thread before the work is posted. The
        /// posted work checks the flag at several points and reports a finished transcode with code
        /// 0 when it sees a cancel. Video and audio profiles are chosen from the export settings
        /// and the probed encoder limits, subtitle tracks are hidden unless burned in, and the
        /// exporter's callbacks finish the job.
        /// </summary>
        public void Export(string file, ExportSetting exportSetting)
        {
            isExpotCanceled = false;
            progress = 0;
            BeginInvoke(new Action(() =>
            {
                try
                {
                    if (isExpotCanceled)
                    {
                        owner.ReportTranscodeFinished(0, "");
                        return;
                    }
                    // Any exporter from an earlier export is released first, so each export starts
                    // from a fresh exporter bound to the current timeline with this instance as
                    // its event sink.
                    if (_neTimelineExporter != null)
                    {
                        if (Marshal.IsComObject(_neTimelineExporter)) Marshal.ReleaseComObject(_neTimelineExporter);
                        _neTimelineExporter = null;
                    }
                    _neTimelineExporter = new TimelineExporterClass();
                    _neTimelineExporter.SetTimeline(timeline, (int)TranscodeSourceType.TS_TYPE_TIMELINE);
                    _neTimelineExporter.SetEventObject(this);
                    AudioProfile audioProfile = new AudioProfile();
                    VideoProfile videoProfile = new VideoProfile();

                    // Any encoder name other than "H264" uses the HEVC capability info.
                    bool isHardwareEncodeSupported = exportSetting.VideoEncoder == "H264" ? avcProfileInfo.IsHWEncode : hevcProfileInfo.IsHWEncode;
                    MHStackTrace.Instance.TraceMessage("export " + exportSetting.VideoEncoder + " HardwareDecodeSupported " + isHardwareEncodeSupported);

                    if (exportSetting.ExportType != ExportType.AudioOnly)
                    {
                        if (isExpotCanceled)
                        {
                            owner.ReportTranscodeFinished(0, "");
                            return;
                        }

                        uint vBitRate = (uint)videoBitRate;
                        videoProfile.quality = 100;
                        videoProfile.InterlaceMode = InterlaceMode.TL_INTERLACE_MODE_Progressive;
                        videoProfile.pixelAspectRatio_numerator = 1;
                        videoProfile.pixelAspectRatio_denomerator = 1;
                        videoProfile.frameRate_numerator = 30;
                        videoProfile.frameRate_denomerator = 1;

                        videoProfile.rateControlMode = VideoRateControlMode.TL_VIDEO_RC_HIGH;

                        videoProfile.codecID = _neTimelineExporter.GetCodecID(exportSetting.VideoEncoder);
                        videoProfile.avc_profile = AVCEncoderProfile.kAVProfile_H264_High;

                        var videoProfileInfo = exportSetting.VideoEncoder == "H264" ? avcProfileInfo : hevcProfileInfo;

                        // Auto keeps the source size. The fixed presets set 16:9 sizes, except
                        // 480p at 720×480. An unknown value leaves width and height as a new
                        // VideoProfile has them.
                        switch (exportSetting.VideoResolution)
                        {
                            case ExportVideoResolution.Auto:
                                {
                                    videoProfile.width = format.videoFmt.width;
                                    videoProfile.height = format.videoFmt.height;
                                    break;
                                }
                            case ExportVideoResolution._4K:
                                {
                                    videoProfile.width = 3840;
                                    videoProfile.height = 2160;
                                    break;
                                }
                            case ExportVideoResolution._2K:
                                {
                                    videoProfile.width = 2560;
                                    videoProfile.height = 1440;
                                    break;
                                }
                            case ExportVideoResolution.FullHD:
                                {
                                    videoProfile.width = 1920;
                                    videoProfile.height = 1080;
                                    break;
                                }

                            case ExportVideoResolution.HD:
                                {
                                    videoProfile.width = 1280;
                                    videoProfile.height = 720;
                                    break;
                                }
                            case ExportVideoResolution._480p:
                                {
                                    videoProfile.width = 720;
                                    videoProfile.height = 480;
                                    break;
                                }
                            default:
                                break;
                        }

                        bool isHardware = false;

                        // Hardware encoding is used only when the device supports the codec and
                        // the target size fits within its maximum with a known resolution step.
                        // Otherwise the software limits apply.
                        if (isHardwareEncodeSupported)
                        {
                            if (videoProfileInfo.HardMaxWidth >= videoProfile.width &&
                                videoProfileInfo.HardMaxHeight >= videoProfile.height &&
                                videoProfileInfo.HardResolutionStep > 0)
                            {
                                _neTimelineExporter.EnableHardwareEncoding(1);

                                isHardware = true;
                            }
                            else
                            {
                                _neTimelineExporter.EnableHardwareEncoding(0);
                            }
                        }
                        else
                        {
                            _neTimelineExporter.EnableHardwareEncoding(0);
                        }

                        if (isHardware)
                        {
                            // Width and height are rounded down onto the encoder's grid of the
                            // minimum plus a multiple of the step. For example, width 1918 with
                            // minimum 128 and step 16 gives 1918 − 128 = 1790 and 1790 mod 16 =
                            // 14, so the width becomes 1904.
                            if ((videoProfile.width - videoProfileInfo.HardMinWidth) % videoProfileInfo.HardResolutionStep != 0)
                            {
                                videoProfile.width -= (videoProfile.width - videoProfileInfo.HardMinWidth) % videoProfileInfo.HardResolutionStep;
                            }
                            if ((videoProfile.height - videoProfileInfo.HardMinHeight) % videoProfileInfo.HardResolutionStep != 0)
                            {
                                videoProfile.height -= (videoProfile.height - videoProfileInfo.HardMinHeight) % videoProfileInfo.HardResolutionStep;
                            }
                            double srcFrameRate = Convert.ToDouble(format.videoFmt.frameRateNumerator) / Convert.ToDouble(format.videoFmt.frameRateDenominator);
                            double desHardwareFrameRate = Convert.ToDouble(videoProfileInfo.HardFrameRate_numerator) / Convert.ToDouble(videoProfileInfo.HardFrameRate_denomerator);
                            // When the encoder's top frame rate is below the source's, the export
                            // is set to 60/1. Otherwise the source's exact numerator and
                            // denominator are kept. For example, a 120 fps source under a 60 fps
                            // limit exports at 60, while 30000/1001 under that limit stays
                            // 30000/1001.
                            if (desHardwareFrameRate < srcFrameRate)
                            {
                                videoProfile.frameRate_numerator = 60;
                                videoProfile.frameRate_denomerator = 1;
                            }
                            else
                            {
                                videoProfile.frameRate_numerator = format.videoFmt.frameRateNumerator;
                                videoProfile.frameRate_denomerator = format.videoFmt.frameRateDenominator;
                            }
                        }
                        else//软件限制
                        {
                            // The software limits follow the same grid and frame-rate rules as the
                            // hardware branch.
                            if ((videoProfile.width - videoProfileInfo.SoftMinWidth) % videoProfileInfo.SoftResolutionStep != 0)
                            {
                                videoProfile.width -= (videoProfile.width - videoProfileInfo.SoftMinWidth) % videoProfileInfo.SoftResolutionStep;
                            }
                            if ((videoProfile.height - videoProfileInfo.SoftMinHeight) % videoProfileInfo.SoftResolutionStep != 0)
                            {
                                videoProfile.height -= (videoProfile.height - videoProfileInfo.SoftMinHeight) % videoProfileInfo.SoftResolutionStep;
                            }
                            double srcFrameRate = Convert.ToDouble(format.videoFmt.frameRateNumerator) / Convert.ToDouble(format.videoFmt.frameRateDenominator);
                            double desSoftFrameRate = Convert.ToDouble(videoProfileInfo.SoftFrameRate_numerator) / Convert.ToDouble(videoProfileInfo.SoftFrameRate_denomerator);
                            if (desSoftFrameRate < srcFrameRate)
                            {
                                videoProfile.frameRate_numerator = 60;
                                videoProfile.frameRate_denomerator = 1;
                            }
                            else
                            {
                                videoProfile.frameRate_numerator = format.videoFmt.frameRateNumerator;
                                videoProfile.frameRate_denomerator = format.videoFmt.frameRateDenominator;
                            }
                        }
                        uint max = 0;
                        uint min = 0;
                        // The exporter's default maximum for this profile is used when it can give
                        // one. Otherwise the maximum equals the chosen average bitrate.
                        try
                        {
                            _neTimelineExporter.GetDefaultProfileBitrate(ref videoProfile, ref min, ref max);

                        }
                        catch (Exception)
                        {
                            max = exportSetting.VideoBitrate > 0 ? exportSetting.VideoBitrate : vBitRate;
                        }
                        // A positive bitrate from the settings wins; otherwise the source file's
                        // video bitrate is used.
                        videoProfile.averageBitrate = exportSetting.VideoBitrate > 0 ? exportSetting.VideoBitrate : vBitRate;
                        videoProfile.maxBitrate = max;
                    }


                    if (isExpotCanceled)
                    {
                        owner.ReportTranscodeFinished(0, "");
                        return;
                    }

                    if (exportSetting.ExportType != ExportType.VideoOnly)
                    {
                        audioProfile.channel = 2;
                        audioProfile.bitsPerSample = (uint)audioBitsPerSample;
                        audioProfile.samplesPerSec = 48000;
                        // For AAC the bitrate comes from the settings. Any other encoder gets
                        // channels × rate × bits, for example 2 × 48000 × 16 = 1536000. Bytes per
                        // second is that value divided by eight.
                        audioProfile.avgBitrate = exportSetting.AudioEncoder == "aac" ? exportSetting.AudioBitrate : audioProfile.channel * audioProfile.samplesPerSec * audioProfile.bitsPerSample;
                        audioProfile.avgBytesPerSec = audioProfile.avgBitrate / 8;
                        audioProfile.blockAlignment = 1;

                        string codec = exportSetting.AudioEncoder;
                        audioProfile.codecID = _neTimelineExporter.GetCodecID(codec);
                        uint count = _neTimelineExporter.EnumAudioProfile(audioProfile.codecID);
                        int audioprofile_count = 0;
                        for (uint i = 0; i < count; i++)
                        {
                            if (isExpotCanceled)
                            {
                                owner.ReportTranscodeFinished(0, "");
                                return;
                            }

                            var audio_profile = _neTimelineExporter.GetAudioProfile(audioProfile.codecID, i);
                            // A profile matches when its bitrate equals the requested value times
                            // 1000; for example, a requested 128 matches a profile of 128000. With
                            // no match, the codec's first profile is used.
                            if (audio_profile.channel == audioProfile.channel && audio_profile.samplesPerSec == audioProfile.samplesPerSec && audio_profile.avgBitrate == audioProfile.avgBitrate * 1000)
                            {
                                audioProfile = audio_profile;
                                audioprofile_count = 1;
                                break;
                            }
                        }
                        if (count > 0 && audioprofile_count == 0)
                        {
                            audioProfile = _neTimelineExporter.GetAudioProfile(audioProfile.codecID, 0);
                        }
                    }

                    // Audio-only exports switch hardware encoding on or off from the chosen video
                    // encoder's capability. For video exports, the choice was already made above
                    // from the size check.
                    if (exportSetting.ExportType == ExportType.AudioOnly)
                    {
                        if (isHardwareEncodeSupported)
                        {
                            _neTimelineExporter.EnableHardwareEncoding(1);
                        }
                        else
                        {
                            _neTimelineExporter.EnableHardwareEncoding(0);
                        }
                    }
                    if (isHardwareDecodeSupported == true)
                    {
                        _neTimelineExporter.EnableHardwareDecoding(1);
                    }
                    else
                    {
                        _neTimelineExporter.EnableHardwareDecoding(0);
                    }

                    _neTimelineExporter.SetTranscodePreviewSettings(0, 6);

                    if (isExpotCanceled)
                    {
                        owner.ReportTranscodeFinished(0, "");
                        return;
                    }

                    if (exportSetting.ExportType != ExportType.AudioOnly)
                    {
                        _neTimelineExporter.AddVideoStream(0, ref videoProfile);
                    }
                    else
                    {
                        // AAC goes into an MP4 container and any other audio encoder into MP3. A
                        // zero result from SetTranscodeContainer is reported as a failed create
                        // with -1.
                        TranscodeContainerType containerType = exportSetting.AudioEncoder == "aac" ? TranscodeContainerType.TS_CONTAINER_MP4 : TranscodeContainerType.TS_CONTAINER_MP3;

                        int check = _neTimelineExporter.SetTranscodeContainer(containerType);

                        if (check == 0)
                        {
                            MHStackTrace.Instance.TraceMessage("Transcode container type is not support!");
                            owner.ReportCreateFinished(-1, "");
                            return;
                        }
                    }

                    if (exportSetting.ExportType != ExportType.VideoOnly)
                    {
                        _neTimelineExporter.AddAudioStream(0, ref audioProfile);
                    }

                    // For subtitle creation on a timeline longer than 3600 seconds, the audio
                    // stream is switched to mono 16 kHz and VAD cutting is enabled with 3600. The
                    // previous channel count and sample rate are kept, so that
                    // OnTranscodeFinished, a failed OnCreateFinished or the catch below can
                    // restore them.
                    if (exportSetting.IsCreateSubtitle && duration.TotalSeconds > 3600)
                    {
                        isVadAudioCut = true;
                        ITimelineAudioStream audioStream = timeline.GetAudioStream();
                        TLAudioFormat format = audioStream.GetMediaType();
                        channels = format.channels;
                        samplingRate = format.samplingRate;
                        format.channels = 1;
                        format.samplingRate = 16000;
                        audioStream.SetMediaType(format);
                        _neTimelineExporter.SetAudioVADCut(true, 3600);
                    }

                    // Without burn-in, the subtitle and translation tracks are hidden for the
                    // export. Their intended visibility stays in the show flags, which the cancel,
                    // failure and finish paths use to restore the tracks.
                    if (exportSetting.IsBurnInSubtitle == false)
                    {
                        if (subtitleEffectTrack != null)
                        {
                            subtitleEffectTrack.Visible = false;
                        }
                        if (translateEffectTrack != null)
                        {
                            translateEffectTrack.Visible = false;
                        }
                    }

                    _neTimelineExporter.Create(file);

                    if (isExpotCanceled)
                    {
                        owner.ReportTranscodeFinished(0, "");
                        if (exportSetting.IsBurnInSubtitle == false)
                        {
                            if (subtitleEffectTrack != null)
                            {
                                subtitleEffectTrack.Visible = isSubtitleEffectTrackShow;
                            }
                            if (translateEffectTrack != null)
                            {
                                translateEffectTrack.Visible = isTranslateEffectTrackShow;
                            }
                        }
                        return;
                    }

                    // isExporting turns on progress polling in updateTimer_Tick.
                    // OnTranscodeFinished and a failed OnCreateFinished turn it off.
                    isExporting = true;

                    _neTimelineExporter.Start();
                }
                catch (Exception ex)
                {
                    // A failure anywhere in the setup undoes the audio format change and the
                    // subtitle hiding, then reports a failed create with -1.
                    if (isVadAudioCut)
                    {
                        isVadAudioCut = false;
                        if (channels > 0 && samplingRate > 0)
                        {
                            ITimelineAudioStream _audioStream = timeline.GetAudioStream();
                            TLAudioFormat format = _audioStream.GetMediaType();
                            format.channels = channels;
                            format.samplingRate = samplingRate;
                            _audioStream.SetMediaType(format);
                        }
                    }
                    MHStackTrace.Instance.TraceMessage(ex.Message);
                    owner.ReportCreateFinished(-1, "");

                    if (exportSetting.IsBurnInSubtitle == false)
                    {
                        if (subtitleEffectTrack != null)
                        {
                            subtitleEffectTrack.Visible = isSubtitleEffectTrackShow;
                        }
                        if (translateEffectTrack != null)
                        {
                            translateEffectTrack.Visible = isTranslateEffectTrackShow;
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Runs synchronously on the dispatcher thread. A subtitle item is added twice: once to the
        /// subtitle track with its own text, and once to the translation track with its
        /// TranslateItem text, so both tracks always hold a pair. Items whose runtime type does not
        /// match their EffectType are skipped.
        /// </summary>
        public void AddEffectItem(VisualItem visualItem)
        {
            this.Invoke(new Action(() =>
            {
                switch (visualItem.EffectType)
                {
                    case EffectType.Subtitle:
                        var subtitleItem = visualItem as SubtitleItem;
                        if (subtitleItem != null)
                        {
                            DoAddSubtitle(subtitleItem, false);
                            DoAddSubtitle(subtitleItem, true);
                        }
                        break;
                    case EffectType.Zoom:
                        var zoomItem = visualItem as ZoomItem;
                        if (zoomItem != null)
                        {
                            DoAddZoom(zoomItem);
                        }
                        break;
                    case EffectType.Audio:
                        var audioItem = visualItem as AudioItem;
                        if (audioItem != null)
                        {
                            DoAddAudio(audioItem);
                        }
                        break;
                }

            }));
        }

        /// <summary>
        /// Batch form of AddEffectItem that handles subtitle and zoom items; audio items are not
        /// handled in this loop.
        /// </summary>
        public void AddEffectItems(List<VisualItem> visualItems)
        {
            this.Invoke(new Action(() =>
            {
                foreach (var visualItem in visualItems)
                {
                    switch (visualItem.EffectType)
                    {
                        case EffectType.Subtitle:
                            var subtitleItem = visualItem as SubtitleItem;
                            if (subtitleItem != null)
                            {
                                DoAddSubtitle(subtitleItem, false);
                                DoAddSubtitle(subtitleItem, true);
                            }
                            break;
                        case EffectType.Zoom:
                            var zoomItem = visualItem as ZoomItem;
                            if (zoomItem != null)
                            {
                                DoAddZoom(zoomItem);
                            }
                            break;
                    }
                }
            }));
        }

        /// <summary>
        /// Applies the listed property changes to each subtitle, or rebuilds the keyframes of each
        /// zoom. Then, if the player is paused or starting, it seeks to the current position with
        /// isPauseBeforeSeek set, so OnSeeked does not resume playback.
        /// </summary>
        public void UpdateEffect(List<VisualItem> visualItem, List<EffectProperty> properties)
        {
            Invoke(new Action(() =>
            {
                foreach (var item in visualItem)
                {
                    switch (item.EffectType)
                    {
                        case EffectType.Subtitle:
                            var subItem = item as SubtitleItem;
                            if (subItem != null)
                            {
                                DoUpdateSubtitle(subItem, properties);
                            }
                            break;
                        case EffectType.Zoom:
                            var zoomItem = item as ZoomItem;
                            if (zoomItem != null)
                            {
                                DoUpdateZoom(zoomItem);
                            }
                            break;
                    }
                }
                if (this.state == MediaPlayerState.Pause || this.state == MediaPlayerState.Starting)
                {
                    if (state == MediaPlayerState.Pause || !isPauseFinished)
                    {
                        isPauseBeforeSeek = true;
                    }

                    if (!isTriming)
                    {
                        timelinePlayer.Seek((long)position);
                    }
                    else
                    {
                        timelinePlayer.Seek(newPosition);
                    }

                }
            }));

        }

        /// <summary>
        /// Posted rather than run synchronously. Nulling the fields lets the next DoAddSubtitle,
        /// DoAddZoom or mouse call create a fresh track.
        /// </summary>
        public void RemoveEffectTrack(EffectType effectType)
        {
            this.BeginInvoke(new Action(() =>
            {
                switch (effectType)
                {
                    case EffectType.Subtitle:
                        vtrack.GetEffectSet().Remove(subtitleEffectTrack);
                        vtrack.GetEffectSet().Remove(translateEffectTrack);
                        subtitleEffectTrack = null;
                        translateEffectTrack = null;
                        break;
                    case EffectType.Zoom:
                        vtrack.GetEffectSet().Remove(zoomEffectTrack);
                        zoomEffectTrack = null;
                        break;
                    case EffectType.Mouse:
                        vtrack.GetEffectSet().Remove(mouseEffectTrack);
                        mouseEffectTrack = null;
                        break;
                }
                if (state == MediaPlayerState.Pause || this.state == MediaPlayerState.Starting)
                {
                    if (state == MediaPlayerState.Pause || !isPauseFinished)
                    {
                        isPauseBeforeSeek = true;
                    }
                    timelinePlayer.Seek((long)position);
                }
            }));
        }

        public void DeleteEffectItem(VisualItem visualItem)
        {
            Invoke(new Action(() =>
            {
                try
                {
                    // The effect's span is read before deletion, because the refresh below seeks
                    // only when the current position lies inside the removed span. For example,
                    // position 40 with span 30–60 triggers a seek, and position 70 does not.
                    ITimelineEffect itemEffect = visualItem.TimelineEffect;
                    ulong start = itemEffect.TimeSpan.start;
                    ulong end = itemEffect.TimeSpan.end;
                    switch (visualItem.EffectType)
                    {
                        case EffectType.Subtitle:
                            if (subtitleEffectTrack != null)
                            {
                                SubtitleItem subtitleItem = visualItem as SubtitleItem;
                                subtitleEffectTrack.DeleteEffect(itemEffect);
                                if (translateEffectTrack != null)
                                {
                                    // The translation effect is removed together with its
                                    // subtitle, since DoAddSubtitle always creates the pair.
                                    ITimelineEffect translateEffect = subtitleItem.TranslateItem.TimelineEffect;
                                    translateEffectTrack.DeleteEffect(translateEffect);
                                }
                            }

                            break;
                        case EffectType.Zoom:
                            if (zoomEffectTrack != null)
                            {
                                zoomEffectTrack.DeleteEffect(itemEffect);
                                visualItem.TimelineEffect = null;
                            }
                            break;
                    }

                    if (state == MediaPlayerState.Pause || this.state == MediaPlayerState.Starting)
                    {
                        if (position >= start && position <= end)
                        {
                            if (state == MediaPlayerState.Pause || !isPauseFinished)
                            {
                                isPauseBeforeSeek = true;
                            }


                            if (!isTriming)
                            {
                                timelinePlayer.Seek((long)position);
                            }
                            else
                            {
                                timelinePlayer.Seek(newPosition);
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.TraceMessage(ex.Message);
                }
            }));
        }

        public void ChangeEffectItemPosition(VisualItem visualItem)
        {
            Invoke(new Action(() =>
            {
                try
                {
                    ITimelineEffect effect = visualItem.TimelineEffect;
                    TLTimeSpan newSpan = new TLTimeSpan();
                    newSpan.start = (ulong)visualItem.StartTime;
                    newSpan.end = (ulong)visualItem.EndTime;
                    switch (visualItem.EffectType)
                    {
                        case EffectType.Subtitle:
                            SubtitleItem subItem = visualItem as SubtitleItem;
                            if (subtitleEffectTrack != null)
                            {
                                // Subtitles keep their effect objects and are only detached and
                                // reinserted at the new span, so their text and style carry over.
                                subtitleEffectTrack.Detach(effect);
                                subtitleEffectTrack.Insert(effect, newSpan);

                            }
                            if (translateEffectTrack != null)
                            {
                                ITimelineEffect translateEffect = subItem.TranslateItem.TimelineEffect;
                                translateEffectTrack.Detach(translateEffect);
                                translateEffectTrack.Insert(translateEffect, newSpan);
                            }

                            break;
                        case EffectType.Zoom:
                            if (zoomEffectTrack != null)
                            {
                                // A zoom is deleted and rebuilt instead, because DoAddZoom places
                                // its keyframe times as fractions of the span, and they would no
                                // longer fit a new one.
                                zoomEffectTrack.DeleteEffect(effect);
                                visualItem.TimelineEffect = null;
                                DoAddZoom(visualItem as ZoomItem);
                            }
                            break;
                    }

                    if (this.state == MediaPlayerState.Pause || this.state == MediaPlayerState.Starting)
                    {
                        if (position >= newSpan.start && position <= newSpan.end)
                        {
                            if (state == MediaPlayerState.Pause || !isPauseFinished)
                            {
                                isPauseBeforeSeek = true;
                            }
                            timelinePlayer.Seek((long)position);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.TraceMessage(ex.Message);
                }
            }));
        }

        public void ShowSubtitleEffectTrack(bool isSubtitleShow, bool isTranslateShow)
        {
            Invoke(new Action(() =>
            {
                try
                {
                    // The flags are stored even when a track does not exist yet, so a track that
                    // DoAddSubtitle creates later starts with this visibility.
                    this.isSubtitleEffectTrackShow = isSubtitleShow;
                    this.isTranslateEffectTrackShow = isTranslateShow;
                    if (subtitleEffectTrack != null)
                    {
                        subtitleEffectTrack.Visible = isSubtitleShow;
                    }
                    if (translateEffectTrack != null)
                    {
                        translateEffectTrack.Visible = isTranslateShow;
                    }

                    if (this.state == MediaPlayerState.Pause || this.state == MediaPlayerState.Starting)
                    {
                        if (state == MediaPlayerState.Pause || !isPauseFinished)
                        {
                            isPauseBeforeSeek = true;
                        }


                        if (!isTriming)
                        {
                            timelinePlayer.Seek((long)position);
                        }
                        else
                        {
                            timelinePlayer.Seek(newPosition);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.TraceMessage(ex.Message);
                }
            }));
        }

        /// <summary>
        /// Runs on the dispatcher thread and returns the engine's layout pointer with its data size
        /// and count. A deleted item or a failure returns IntPtr.Zero with both counts at 0.
        /// </summary>
        public IntPtr GetCharacterLayout(SubtitleItem subtitleItem, out int datasize, out int count)
        {
            IntPtr p = IntPtr.Zero;
            int data = 0;
            int size = 0;
            Invoke(new Action(() =>
            {
                if (subtitleItem.IsDeleted)
                {
                    return;
                }

                try
                {
                    ITextEffect itextEffect = subtitleItem.TimelineEffect.AsTextEffect();
                    p = itextEffect.GetCharacterLayout(ref data, ref size);
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.TraceMessage(ex.Message);
                }
            }));
            datasize = data;
            count = size;
            return p;
        }

        /// <summary>
        /// Adds one text effect for the item on either the subtitle or the translation track. The
        /// track is created and named on first use, with the stored visibility. If the engine
        /// rejects the span, the times and text are logged and the item keeps no effect for that
        /// track.
        /// </summary>
        private void DoAddSubtitle(SubtitleItem subtitleItem, bool isTranslate)
        {
            try
            {
                ITimelineEffectTrack effectTrack = null;
                if (isTranslate)
                {
                    if (translateEffectTrack == null)
                    {
                        translateEffectTrack = vtrack.GetEffectSet().AddBelow(null);
                        translateEffectTrack.Name = TranslateEffectTrackName.ToString();
                        translateEffectTrack.Visible = this.isTranslateEffectTrackShow;
                    }
                    effectTrack = translateEffectTrack;
                }
                else
                {
                    if (subtitleEffectTrack == null)
                    {
                        subtitleEffectTrack = vtrack.GetEffectSet().AddBelow(null);
                        subtitleEffectTrack.Name = SubtitleEffectTrackName.ToString();
                        subtitleEffectTrack.Visible = this.isSubtitleEffectTrackShow;
                    }
                    effectTrack = subtitleEffectTrack;
                }

                TLTimeSpan span = new TLTimeSpan();
                span.start = (ulong)subtitleItem.StartTime;
                span.end = (ulong)subtitleItem.EndTime;

                string text_effect_id = TextEffect.ToString("D").ToUpper();
                ITimelineEffect effect;
                try
                {
                    effect = effectTrack.AddEffect(span, text_effect_id);
                }
                catch (Exception exception)
                {
                    MHStackTrace.Instance.TraceMessage("start: " + subtitleItem.StartTime + ", end: " + subtitleItem.EndTime + ", subtitle:" + subtitleItem.Text);
                    MHStackTrace.Instance.TraceMessage(exception.Message);
                    return;
                }

                ITextEffect textEffect = effect.AsTextEffect();

                textEffect.SetAutoWrap(true);
                // The text effect is given the static video size, which must already describe this
                // file.
                textEffect.SetSourceSize((uint)videoWidth, (uint)videoHeight);
                if (isTranslate)
                {
                    textEffect.SetText(subtitleItem.TranslateItem.Text);
                }
                else
                {
                    textEffect.SetText(subtitleItem.Text);
                }
                textEffect.SetFont(subtitleItem.Font);

                // Params is read, changed field by field and assigned back in one step. The single
                // shadow position value goes to both X and Y.
                var _param = textEffect.Params;
                _param.Color = subtitleItem.TextColor;
                _param.FontSize = (uint)subtitleItem.FontSize;
                _param.FontStyle = (uint)subtitleItem.FontStyle;
                _param.Alignment = (uint)subtitleItem.Alignment;
                _param.OutlineColor = subtitleItem.OutlineColor;
                _param.ShadowColor = subtitleItem.ShadowColor;
                _param.BackgroundColor = subtitleItem.BackgroundColor;
                _param.OutlineThickness = subtitleItem.OutlineThickness;
                _param.ShadowX = subtitleItem.ShadowPosition;
                _param.ShadowY = subtitleItem.ShadowPosition;
                _param.LetterSpacing = subtitleItem.LetterSpacing;
                _param.RowSpacing = subtitleItem.LineSpacing;
                textEffect.Params = _param;

                TLRect mScropRect = new TLRect();
                IVideoEffect videoEffect = effect.AsVideoEffect();
                if (videoEffect != null)
                {
                    mScropRect = videoEffect.GetEffectScope();
                }

                // Both calls for a pair write EffectScope on the same item. After AddEffectItem it
                // therefore holds the scope of the translation effect, which is added second.
                subtitleItem.EffectScope = mScropRect;

                if (isTranslate)
                {
                    subtitleItem.TranslateItem.TimelineEffect = effect;
                }
                else
                {
                    subtitleItem.TimelineEffect = effect;
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
        }

        /// <summary>
        /// Applies only the listed properties to an existing text effect. Each property has its own
        /// try block, so one failing change is logged and the others still apply. The loop stops as
        /// soon as the item is marked deleted.
        /// </summary>
        private void DoUpdateSubtitle(SubtitleItem subtitleItem, List<EffectProperty> properties)
        {
            if (subtitleItem == null || subtitleItem.IsDeleted)
            {
                return;
            }
            if (subtitleItem.TimelineEffect == null)
            {
                return;
            }
            try
            {
                ITextEffect textEffect = subtitleItem.TimelineEffect.AsTextEffect();
                // _param is read once and reused. Each style case changes one field and assigns
                // the whole set back, so later cases also write again the fields that earlier
                // cases changed in this call.
                var _param = textEffect.Params;
                IPropertySet properyset = subtitleItem.TimelineEffect.GetPropertySet();
                foreach (var property in properties)
                {
                    if (subtitleItem.IsDeleted)
                    {
                        return;
                    }
                    try
                    {
                        switch (property)
                        {
                            case EffectProperty.TimeSpan:
                                TLTimeSpan newSpan = new TLTimeSpan();
                                newSpan.start = (ulong)subtitleItem.StartTime;
                                newSpan.end = (ulong)subtitleItem.EndTime;
                                // A span that would end at or before its start is ignored, and the
                                // old span is kept.
                                if (newSpan.end > newSpan.start)
                                {
                                    subtitleItem.TimelineEffect.TimeSpan = newSpan;
                                }
                                break;
                            case EffectProperty.Text:
                                textEffect.SetText(subtitleItem.Text);
                                break;
                            case EffectProperty.Font:
                                textEffect.SetFont(subtitleItem.Font);
                                break;
                            case EffectProperty.FontSize:
                                uint fontSize = (uint)subtitleItem.FontSize;
                                // The size is cast to unsigned, so a zero becomes 1.
                                if (fontSize <= 0) fontSize = 1;
                                _param.FontSize = fontSize;
                                textEffect.Params = _param;
                                break;
                            // The percentage goes to both ScaleX and ScaleY as a factor; for
                            // example, 150 becomes 1.5. The loop stops once both names are found.
                            case EffectProperty.Scale:
                                if (properyset != null)
                                {
                                    uint count2 = properyset.Count;
                                    int scaleCount = 0;
                                    for (uint i2 = 0; i2 < count2; i2++)
                                    {
                                        IProperty p = properyset.GetProperty(i2);
                                        string _name = p.Name;
                                        if (_name == "BasicVFX.ScaleX")
                                        {
                                            p.Value.FromDouble(subtitleItem.Scale / 100);
                                            scaleCount++;
                                            if (scaleCount == 2)
                                            {
                                                break;
                                            }
                                        }
                                        else if (_name == "BasicVFX.ScaleY")
                                        {
                                            p.Value.FromDouble(subtitleItem.Scale / 100);
                                            scaleCount++;
                                            if (scaleCount == 2)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                                break;
                            case EffectProperty.FontStyle:
                                _param.FontStyle = (uint)subtitleItem.FontStyle;
                                textEffect.Params = _param;
                                break;
                            case EffectProperty.Alignment:
                                _param.Alignment = (uint)subtitleItem.Alignment;
                                textEffect.Params = _param;
                                break;
                            case EffectProperty.TextColor:
                                _param.Color = subtitleItem.TextColor;
                                textEffect.Params = _param;
                                break;
                            case EffectProperty.OutlineColor:
                                _param.OutlineColor = subtitleItem.OutlineColor;
                                textEffect.Params = _param;
                                break;
                            case EffectProperty.ShadowColor:
                                _param.ShadowColor = subtitleItem.ShadowColor;
                                textEffect.Params = _param;
                                break;
                            case EffectProperty.BackgroundColor:
                                _param.BackgroundColor = subtitleItem.BackgroundColor;
                                textEffect.Params = _param;
                                break;
                            case EffectProperty.LetterSpacing:
                                _param.LetterSpacing = subtitleItem.LetterSpacing;
                                textEffect.Params = _param;
                                break;
                            case EffectProperty.LineSpacing:
                                _param.RowSpacing = subtitleItem.LineSpacing;
                                textEffect.Params = _param;
                                break;
                            case EffectProperty.OffsetX:
                                {
                                    // The pixel offset is turned into a fraction of the static
                                    // video width; for example, 960 on a 1920-wide video gives
                                    // 0.5. The other coordinate of the point is kept.
                                    IProperty posProp = properyset.GetProperty(3);
                                    TLPoint2D point = properyset.GetProperty(3).Value.ToPoint2D();
                                    point.x = (double)subtitleItem.OffsetX / videoWidth;
                                    posProp.Value.FromPoint2D(point);
                                }
                                break;
                            case EffectProperty.OffsetY:
                                {
                                    IProperty posProp = properyset.GetProperty(3);
                                    TLPoint2D point = properyset.GetProperty(3).Value.ToPoint2D();
                                    point.y = (double)subtitleItem.OffsetY / videoHeight;
                                    posProp.Value.FromPoint2D(point);
                                }
                                break;
                            case EffectProperty.OutlineThickness:
                                _param.OutlineThickness = subtitleItem.OutlineThickness;
                                textEffect.Params = _param;
                                break;
                            case EffectProperty.ShadowPosition:
                                _param.ShadowX = subtitleItem.ShadowPosition;
                                _param.ShadowY = subtitleItem.ShadowPosition;
                                textEffect.Params = _param;
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.TraceMessage(ex.Message);
                    }
                }

                // The scope is read back after all the changes, so the item holds the scope as the
                // engine now reports it.
                try
                {
                    TLRect mScropRect = new TLRect();
                    IVideoEffect videoEffect = subtitleItem.TimelineEffect.AsVideoEffect();
                    if (videoEffect != null)
                    {
                        mScropRect = videoEffect.GetEffectScope();
                    }
                    subtitleItem.EffectScope = mScropRect;
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.TraceMessage(ex.Message);
                }

            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
        }

        /// <summary>
        /// Adds one keyframe on three properties at a fraction of the effect's span, from 0 to 1,
        /// all with linear interpolation. Property 2 gets the zoom factor, property 3 also gets a
        /// keyframe, and property 0 gets the centre point derived from the focus.
        /// </summary>
        private void SetFocusAndZoom(IPropertySet properties, double time_point, TLPoint2D focus, double zoom)
        {
            IKeyframeList scale = properties.GetProperty(2).GetKeyframeList();//timescale
            scale.SetInterpolate(TLInterpolateMode.TL_INTERPOLATE_MODE_LINEAR);

            IKeyframeList center = properties.GetProperty(3).GetKeyframeList();//pos
            center.SetInterpolate(TLInterpolateMode.TL_INTERPOLATE_MODE_LINEAR);

            IKeyframe scale_key = scale.Add(time_point);
            IKeyframe center_key = center.Add(time_point);
            scale_key.Value.FromDouble(zoom);
            center_key.Value.FromDouble(zoom);

            IKeyframeList centerOffset = properties.GetProperty(0).GetKeyframeList();
            centerOffset.SetInterpolate(TLInterpolateMode.TL_INTERPOLATE_MODE_LINEAR);
            IKeyframe centerOffset_key = centerOffset.Add(time_point);
            TLPoint2D pOperation;
            // The centre is moved toward the focus by the zoom times its distance from the middle,
            // then clamped to ±0.5 × (zoom − 1). For example, zoom 2 with focus x 0.9 gives an
            // offset of (0.5 − 0.9) × 2 = −0.8 and a limit of 0.5, so the offset becomes −0.5 and
            // centre x becomes 0.0. At zoom 1 the limit is 0 and the centre stays at 0.5.
            double offsetX = (0.5 - focus.x) * zoom;
            double offsetY = (0.5 - focus.y) * zoom;
            double limit = 0.5 * (zoom - 1);
            if (offsetX > limit)
            {
                offsetX = limit;
            }
            else if (offsetX < -limit)
            {
                offsetX = -limit;
            }

            if (offsetY > limit)
            {
                offsetY = limit;
            }
            else if (offsetY < -limit)
            {
                offsetY = -limit;
            }
            pOperation.x = 0.5 + offsetX;
            pOperation.y = 0.5 + offsetY;
            centerOffset_key.Value.FromPoint2D(pOperation);
        }

        /// <summary>
        /// Builds a zoom effect's keyframes from a zoom item. The effect spans StartZoomInTime to
        /// EndZoomOutTime, and every keyframe time is a fraction of that length. The keyframes are
        /// the starting view at 0, the target zoom at the end of zoom-in, optional pans that follow
        /// the mouse while zoomed, and a zoom-out at the end. The final scale and focus are stored
        /// on the item, so the next item can start from them.
        /// </summary>
        private void DoAddZoom(ZoomItem zoomItem)
        {
            if (zoomItem.EndTime <= zoomItem.StartTime)
            {
                return;
            }
            try
            {
                TLTimeSpan span = new TLTimeSpan();
                span.start = (ulong)zoomItem.StartZoomInTime;
                span.end = (ulong)zoomItem.EndZoomOutTime;
                long totalDuration = zoomItem.EndZoomOutTime - zoomItem.StartZoomInTime;

                // A new zoom track goes below the current bottom effect track. When a mouse track
                // exists, the zoom track is then reordered relative to it with MoveUpper.
                if (zoomEffectTrack == null)
                {
                    ITimelineEffectTrack bottomTrack = null;
                    if (vtrack.GetEffectSet().TrackSize > 0)
                    {
                        bottomTrack = vtrack.GetEffectSet().GetBottom();
                    }

                    if (bottomTrack != null)
                    {
                        zoomEffectTrack = vtrack.GetEffectSet().AddBelow(bottomTrack);
                        if (mouseEffectTrack != null)
                        {
                            vtrack.GetEffectSet().MoveUpper(zoomEffectTrack, mouseEffectTrack);
                        }

                    }
                    else
                    {
                        zoomEffectTrack = vtrack.GetEffectSet().AddBelow(null);
                    }

                    zoomEffectTrack.Name = ZoomEffectTrackName.ToString();
                }

                ITimelineEffect effect;
                // An item that already has an effect reuses it with the new span. DoUpdateZoom
                // relies on this after it clears the keyframes.
                if (zoomItem.TimelineEffect == null)
                {
                    string eid = ZoomEffect.ToString("D").ToUpper();
                    effect = zoomEffectTrack.AddEffect(span, eid);
                }
                else
                {
                    effect = zoomItem.TimelineEffect;
                    effect.TimeSpan = span;
                }
                IPropertySet properties = effect.GetPropertySet();

                // The focus is the item's mouse position as a fraction of the static video size;
                // for example, 480, 270 on 1920×1080 gives 0.25, 0.25.
                double focusX = zoomItem.MousePosition.X / videoWidth;
                double focusY = zoomItem.MousePosition.Y / videoHeight;

                double time_point = 0;
                double zoom = 1f;
                TLPoint2D focus;
                // With no previous item, or with one that ended fully zoomed out, the effect
                // starts at zoom 1 centred. Otherwise it starts from the previous item's final
                // scale and point, so consecutive zooms join without a jump.
                if (zoomItem.PreviouseItem == null || zoomItem.PreviouseItem.EndZoomOutScale == 1)
                {
                    focus.x = 0.5;
                    focus.y = 0.5;
                    SetFocusAndZoom(properties, time_point, focus, zoom);
                }
                else
                {
                    zoom = zoomItem.PreviouseItem.EndZoomOutScale;
                    focus.x = zoomItem.PreviouseItem.EndZoomOutpoint.X;
                    focus.y = zoomItem.PreviouseItem.EndZoomOutpoint.Y;
                    SetFocusAndZoom(properties, time_point, focus, zoom);
                }
                // The zoom-in keyframe sits at (EndZoomInTime − StartTime) divided by the span
                // length; for example, 10 out of 100 gives 0.1.
                if (zoomItem.EndZoomInTime - zoomItem.StartTime > 0)
                {
                    time_point = (double)(zoomItem.EndZoomInTime - zoomItem.StartTime) / totalDuration;
                    zoom = zoomItem.ZoomLevel / 100;
                    focus.x = focusX;
                    focus.y = focusY;
                    SetFocusAndZoom(properties, time_point, focus, zoom);
                }

                if (!zoomItem.IsManualZoom)
                {
                    // The visible rectangle at the zoom-in keyframe is requested so the pointer
                    // positions can be tested against it.
                    IPreviewControl viewControl = effect.AsPreviewContorl();
                    TLRect area = viewControl.GetDisplayArea(format.videoFmt.width, format.videoFmt.height, time_point);

                    long zoomInEndTime = zoomItem.EndZoomInTime;
                    long zoomOutStartTime = zoomItem.StartZoomOutTime;
                    long? mouseMoveOutTime = null;
                    Point moveOutPoint = new Point(0, 0);
                    int i = 0;

                    // Only mouse moves after zoom-in ends and up to the start of zoom-out count,
                    // and ZoomCreateHelper filters them first.
                    List<KeyValuePair<long, Point>> mouseMoveInZoomZone =
                        ZoomTrack.MouseMoves.Where(
                            zone => zone.Key > zoomInEndTime && zone.Key <= zoomOutStartTime).ToList();
                    var list = ZoomCreateHelper.FilterMoveEvents(mouseMoveInZoomZone);
                    foreach (var item in list)
                    {
                        double moveX = item.Value.X;
                        double moveY = item.Value.Y;
                        // A move counts as near the edge when it is within 20% of the visible
                        // area's width or height from any side. For example, an area with x 480
                        // and width 960 and a pointer at x 600 gives (600 − 480) / 960 = 0.125,
                        // which is below 0.2.
                        if ((moveX - area.x) / area.width < 0.2 ||
                            (area.width + area.x - moveX) / area.width < 0.2 ||
                            (moveY - area.y) / area.height < 0.2 ||
                            (area.height + area.y - moveY) / area.height < 0.2)
                        {
                            // The first edge hit starts a pending pan. A later hit at least
                            // MOVE_DELAY_MS after it confirms the pan, and any move back inside
                            // the area cancels it.
                            if (!mouseMoveOutTime.HasValue)
                            {
                                mouseMoveOutTime = item.Key;
                                moveOutPoint = item.Value;
                            }
                            else
                            {
                                if ((item.Key - mouseMoveOutTime) >= MOVE_DELAY_MS)
                                {
                                    // Before panning, the current view is held by a keyframe
                                    // placed 3 × MOVE_DELAY_MS before the first edge hit, when
                                    // that time lies after the last keyframe, so the pan starts
                                    // from a steady view.
                                    var lastZoomOutDuration = (double)(mouseMoveOutTime - zoomItem.StartTime - 3 * MOVE_DELAY_MS) / (double)totalDuration;
                                    if (lastZoomOutDuration > time_point)
                                    {
                                        time_point = lastZoomOutDuration;
                                        focus.x = focusX;
                                        focus.y = focusY;
                                        SetFocusAndZoom(properties, time_point, focus, zoom);
                                    }

                                    // The pan goes to the first edge hit's point, at that hit's
                                    // time as a fraction of the span, capped at 1. The visible
                                    // area is then computed again at that point for the next edge
                                    // test.
                                    focusX = moveOutPoint.X / videoWidth;
                                    focusY = moveOutPoint.Y / videoHeight;
                                    time_point = (double)(mouseMoveOutTime - zoomItem.StartTime) / totalDuration;
                                    if (time_point > 1)
                                    {
                                        time_point = 1;
                                    }
                                    focus.x = focusX;
                                    focus.y = focusY;
                                    SetFocusAndZoom(properties, time_point, focus, zoom);
                                    area = viewControl.GetDisplayArea(format.videoFmt.width, format.videoFmt.height, time_point);
                                    mouseMoveOutTime = null;
                                }
                            }
                        }
                        else
                        {
                            mouseMoveOutTime = null;
                        }

                        i++;
                    }

                }

                // Zoom-out happens only when it starts before the end of the timeline and has a
                // positive length. One keyframe holds the zoomed view at its start. The final
                // keyframe then moves the scale toward 1 and the focus toward 0.5 in proportion to
                // the zoom-out length over 10000000. For example, zoom 2 and focus x 0.8 with a
                // length of 5000000 give scale 1.5 and focus 0.65; with a length of 10000000 they
                // reach 1 and 0.5.
                if (zoomItem.StartZoomOutTime < duration.Ticks
                    && zoomItem.EndZoomOutTime > zoomItem.StartZoomOutTime)
                {
                    time_point = (double)(zoomItem.StartZoomOutTime - zoomItem.StartTime) / totalDuration;
                    zoom = zoomItem.ZoomLevel / 100;

                    focus.x = focusX;
                    focus.y = focusY;
                    SetFocusAndZoom(properties, time_point, focus, zoom);

                    time_point = 1;
                    zoom = (1 - zoom) / 10000000 * (zoomItem.EndZoomOutTime - zoomItem.StartZoomOutTime) + zoom;
                    focus.x = (0.5 - focus.x) / 10000000 * (zoomItem.EndZoomOutTime - zoomItem.StartZoomOutTime) + focus.x;
                    focus.y = (0.5 - focus.y) / 10000000 * (zoomItem.EndZoomOutTime - zoomItem.StartZoomOutTime) + focus.y;
                    SetFocusAndZoom(properties, time_point, focus, zoom);
                }

                // EndZoomOutScale and EndZoomOutpoint are what the next item reads as its starting
                // view.
                zoomItem.TimelineEffect = effect;
                zoomItem.EndZoomOutScale = zoom;
                zoomItem.EndZoomOutpoint = new Point(focus.x, focus.y);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
        }

        /// <summary>
        /// Clears the keyframes of the three zoom properties and rebuilds them with DoAddZoom,
        /// which reuses the item's existing effect.
        /// </summary>
        private void DoUpdateZoom(ZoomItem zoomItem)
        {
            if (zoomItem == null)
            {
                return;
            }
            if (zoomItem.TimelineEffect == null)
            {
                return;
            }

            try
            {
                IPropertySet properties = zoomItem.TimelineEffect.GetPropertySet();
                IKeyframeList scale = properties.GetProperty(2).GetKeyframeList();//timescale
                IKeyframeList center = properties.GetProperty(3).GetKeyframeList();//pos

                scale.Clear();
                center.Clear();

                IKeyframeList centerOffset = properties.GetProperty(0).GetKeyframeList();
                centerOffset.Clear();

                DoAddZoom(zoomItem);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }


        }

        /// <summary>
        /// Adds one audio file to the extension track, right after the last extension clip, with
        /// its own volume effect. A temporary source supplies the file's audio stream count and
        /// duration, and a file with no audio stream is skipped.
        /// </summary>
        private void DoAddAudio(AudioItem audioItem)
        {
            try
            {
                INeMFSource extensionAudioNeMfSource = null;
                extensionAudioNeMfSource = new NeMFSourceClass();
                extensionAudioNeMfSource.OpenURL(audioItem.FilePath);
                uint astreamNum = Convert.ToUInt32(extensionAudioNeMfSource.GetFileInfo(NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_AUDIO_TRACK_COUNT));
                if (astreamNum == 0)
                {
                    return;
                }
                if (audioItem.FilePath != null)
                {
                    // The first extension file creates the track at layer currentAudioIndex, after
                    // the recorded audio. That track gets one effect track, named with
                    // AudioEffectTrackName, for its volume effects.
                    if (extensionAudioTrack == null)
                    {
                        astream = timeline.GetAudioStream();
                        ITimelineComposition audioComposition = astream.GetComposition();

                        extensionAudioTrack = audioComposition.AddTrack(currentAudioIndex, TLLayerType.TL_LAYER_AUDIO);

                        audioEffectTrack = extensionAudioTrack.GetEffectSet().AddBelow(null);

                        audioEffectTrack.Name = AudioEffectTrackName.ToString();
                        audioEffectTrack.Visible = true;
                    }


                    ulong start = (ulong)audioItem.StartTime;
                    ulong end = start + Convert.ToUInt64(extensionAudioNeMfSource.GetFileInfo(NeMFMediaInfoKey.NEEMEDIA_INFO_KEY_DURATION));
                    ulong extensionAudioStart = 0;

                    // The new clip starts where the last one ends, that is, at its start plus its
                    // duration.
                    if (ExtersionAudioTrackObjectList.Count > 0)
                    {
                        extensionAudioStart = ExtersionAudioTrackObjectList.ElementAt(ExtersionAudioTrackObjectList.Count() - 1).StartTime + ExtersionAudioTrackObjectList.ElementAt(ExtersionAudioTrackObjectList.Count() - 1).Duration;
                    }

                    // A clip that would run past the end of the timeline is shortened to end
                    // there. For example, on a timeline 100 long with the last clip ending at 70,
                    // a file 50 long starting at source position 0 gets end 30, so it covers 70 to
                    // 100. The item's EndTime receives the shortened end.
                    if ((extensionAudioStart + end - start) > (ulong)duration.Ticks)
                    {
                        end = (ulong)duration.Ticks - extensionAudioStart + start;
                    }

                    audioItem.EndTime = (long)end;

                    TLObjectProperty prop2 = new TLObjectProperty() { type = TLObjectType.TL_AUDIO_STREAM_OBJECT };
                    prop2.mediaSpan.start = start;
                    prop2.mediaSpan.end = end;

                    ITimelineObject aObjet = extensionAudioTrack.Add(extensionAudioStart, ref prop2, audioItem.FilePath);
                    aObjet.SrcStreamIndex = 0;
                    if (aObjet != null)
                    {
                        ExtersionAudioTrackObjectList.Add(aObjet);
                    }

                    TLTimeSpan span = new TLTimeSpan();
                    span.start = extensionAudioStart;
                    span.end = extensionAudioStart + end - start;

                    ITimelineEffect audioEffect = audioEffectTrack.AddEffect(span, AudioVolumeEffect.ToString("D").ToUpper());
                    // The volume comes from the static AudioItem.Volume, so every extension clip
                    // added here gets the same level.
                    int volume = DorleRex.Timeline.ViewModels.AudioItem.Volume;
                    audioEffect.GetPropertySet().GetProperty(0).Value.FromInt32(volume);
                }

                // The temporary source is shut down and released once the clip has been added.
                if (extensionAudioNeMfSource != null)
                {
                    extensionAudioNeMfSource.Shutdown();
                    if (Marshal.IsComObject(extensionAudioNeMfSource)) Marshal.ReleaseComObject(extensionAudioNeMfSource);
                    extensionAudioNeMfSource = null;
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
        }

        /// <summary>
        /// Runs synchronously on the dispatcher thread. On first use it creates the mouse track
        /// below the bottom effect track, with the stored visibility, and one mouse-cursor effect
        /// over the whole duration; it then hands that effect the recorded data. The duration must
        /// already be known, or the effect's span ends at 0.
        /// </summary>
        public void SetMouseRecordData(byte[] mouseRecordData)
        {
            Invoke(new Action(() =>
            {
                if (mouseEffectTrack == null)
                {
                    ITimelineEffectTrack bottomTrack = null;
                    if (vtrack.GetEffectSet().TrackSize > 0)
                    {
                        bottomTrack = vtrack.GetEffectSet().GetBottom();
                    }

                    if (bottomTrack != null)
                    {
                        mouseEffectTrack = vtrack.GetEffectSet().AddBelow(bottomTrack);
                    }
                    else
                    {
                        mouseEffectTrack = vtrack.GetEffectSet().AddBelow(null);
                    }

                    mouseEffectTrack.Name = MouseEffectTrackName.ToString();
                    mouseEffectTrack.Visible = isMouseEffectTrackShow;
                }

                if (mouseEffect == null)
                {
                    string eid = MouseEffect.ToString("D").ToUpper();
                    TLTimeSpan span = new TLTimeSpan();
                    span.start = 0;
                    span.end = (ulong)duration.Ticks;
                    mouseEffect = mouseEffectTrack.AddEffect(span, eid);
                }
                if (mouseEffect != null)
                {
                    mouseEffect.AsMouseCursor().SetMouseRecordInfo(mouseRecordData);
                }
            }));
        }

        public void AddMouseEffect(uint cursorStyle, int cursorScale, uint animationStyle)
        {
            Invoke(new Action(() =>
            {

                if (mouseEffectTrack == null)
                {
                    ITimelineEffectTrack bottomTrack = null;
                    if (vtrack.GetEffectSet().TrackSize > 0)
                    {
                        bottomTrack = vtrack.GetEffectSet().GetBottom();
                    }

                    if (bottomTrack != null)
                    {
                        mouseEffectTrack = vtrack.GetEffectSet().AddBelow(bottomTrack);
                    }
                    else
                    {
                        mouseEffectTrack = vtrack.GetEffectSet().AddBelow(null);
                    }

                    mouseEffectTrack.Name = MouseEffectTrackName.ToString();
                    mouseEffectTrack.Visible = isMouseEffectTrackShow;
                }

                if (mouseEffect == null)
                {
                    string eid = MouseEffect.ToString("D").ToUpper();
                    TLTimeSpan span = new TLTimeSpan();
                    span.start = 0;
                    span.end = (ulong)duration.Ticks;
                    mouseEffect = mouseEffectTrack.AddEffect(span, eid);
                }
                if (mouseEffect != null)
                {
                    IPropertySet properties = mouseEffect.GetPropertySet();
                    double tempScale = properties.GetProperty(0).Value.ToDouble();
                    uint tempStyle = properties.GetProperty(1).Value.ToUint32();
                    uint tempAnimation = properties.GetProperty(2).Value.ToUint32();

                    // Only properties that changed are written, and the scale arrives as a
                    // percentage; for example, 150 becomes 1.5. The effect is then made visible,
                    // and while the player is paused or starting, a seek to the current position
                    // follows with isPauseBeforeSeek set.
                    if (tempScale != (cursorScale / 100.0))
                    {
                        properties.GetProperty(0).Value.FromDouble(cursorScale / 100.0);
                    }
                    if (tempStyle != cursorStyle)
                    {
                        properties.GetProperty(1).Value.FromUint32(cursorStyle);
                    }
                    if (tempAnimation != animationStyle)
                    {
                        properties.GetProperty(2).Value.FromUint32(animationStyle);
                    }
                    mouseEffect.Visible = true;


                    if (this.state == MediaPlayerState.Pause
                        || this.state == MediaPlayerState.Starting)
                    {
                        if (state == MediaPlayerState.Pause || !isPauseFinished)
                        {
                            isPauseBeforeSeek = true;
                        }

                        timelinePlayer.Seek((long)position);
                    }
                }
            }));
        }

        public void ShowMouseEffectTrack(bool isShow)
        {
            Invoke(new Action(() =>
                {
                    try
                    {
                        // The flag is kept even without a track, so SetMouseRecordData and
                        // AddMouseEffect create the track with this visibility.
                        this.isMouseEffectTrackShow = isShow;
                        if (mouseEffectTrack != null)
                        {
                            mouseEffectTrack.Visible = isShow;

                            if (this.state == MediaPlayerState.Pause || this.state == MediaPlayerState.Starting)
                            {
                                if (state == MediaPlayerState.Pause || !isPauseFinished)
                                {
                                    isPauseBeforeSeek = true;
                                }


                                if (!isTriming)
                                {
                                    timelinePlayer.Seek((long)position);
                                }
                                else
                                {
                                    timelinePlayer.Seek(newPosition);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.TraceMessage(ex.Message);
                    }
                }));
        }

        /// <summary>
        /// The system volume sits on the second recorded track when there is one, otherwise on the
        /// first, which matches the mapping in LoadTimeline. With a single track,
        /// SetMicrophoneVolume changes the same effect.
        /// </summary>
        public void SetSystemVolume(int volume)
        {
            Invoke(new Action(() =>
            {
                if (m_SecondAudioStream_props != null)
                {
                    m_SecondAudioStream_props.GetProperty(0).Value.FromInt32(volume);
                    this.secondAudioStreamVolume = volume;
                }
                else if (m_FirstAudioStream_props != null)
                {
                    m_FirstAudioStream_props.GetProperty(0).Value.FromInt32(volume);
                    this.firstAudioStreamVolume = volume;
                }

            }));
        }

        public void SetMicrophoneVolume(int volume)
        {
            Invoke(new Action(() =>
            {
                if (m_FirstAudioStream_props != null)
                {
                    m_FirstAudioStream_props.GetProperty(0).Value.FromInt32(volume);
                    this.firstAudioStreamVolume = volume;
                }
            }));
        }

        /// <summary>
        /// Every volume effect on the extension effect track gets the value. The effects are found
        /// by comparing their UUID with the upper-case GUID text used when they were added.
        /// </summary>
        public void SetExtensionAudioTrackVolume(int volume)
        {
            Invoke(new Action(() =>
            {
                if (audioEffectTrack != null)
                {
                    uint audioEffectCount = audioEffectTrack.EffectSize;
                    for (uint i = 0; i < audioEffectCount; i++)
                    {
                        ITimelineEffect effect = audioEffectTrack.GetEffect(i);
                        if (effect != null && effect.UUID == AudioVolumeEffect.ToString("D").ToUpper())
                        {
                            effect.GetPropertySet().GetProperty(0).Value.FromInt32(volume);
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Rebuilds the extension audio track from trimmed clips laid end to end, in the same way
        /// RestructureTimeline handles the recorded content. It needs the extension track and its
        /// effect track to exist. Each clip keeps its own file path, and one volume effect covering
        /// the total length replaces the old ones.
        /// </summary>
        public void RestructureAudio(IList<AudioItem> clips, long pos)
        {
            var audioClips = new List<Tuple<long, long>>();

            foreach (var clip in clips)
            {
                audioClips.Add(new Tuple<long, long>(clip.StartTimeInFile, clip.EndTimeInFile));
            }

            Invoke(new Action(() =>
            {
                for (int i = 0; i < ExtersionAudioTrackObjectList.Count; i++)
                {
                    ITimelineObject aItem = ExtersionAudioTrackObjectList[i];
                    extensionAudioTrack.Delete(aItem);
                }
                ExtersionAudioTrackObjectList.Clear();
                audioEffectTrack.Clear();

                long restructurePostion = pos;

                ulong start = 0;

                for (int i = 0; i < audioClips.Count; i++)
                {
                    TLTimeSpan span = new TLTimeSpan();
                    span.start = (ulong)audioClips[i].Item1;
                    span.end = (ulong)audioClips[i].Item2;

                    TLObjectProperty prop2 = new TLObjectProperty() { type = TLObjectType.TL_AUDIO_STREAM_OBJECT };
                    prop2.mediaSpan = span;
                    ITimelineObject aObjet = extensionAudioTrack.Add(start, ref prop2, clips[i].FilePath);
                    if (aObjet != null)
                    {
                        aObjet.SrcStreamIndex = 0;
                        ExtersionAudioTrackObjectList.Add(aObjet);
                    }

                    start += span.end - span.start;
                }

                if (start > 0)
                {
                    var span = new TLTimeSpan() { start = 0, end = start };
                    ITimelineEffect audioEffect = audioEffectTrack.AddEffect(span, AudioVolumeEffect.ToString("D").ToUpper());
                    int volume = DorleRex.Timeline.ViewModels.AudioItem.Volume;
                    audioEffect.GetPropertySet().GetProperty(0).Value.FromInt32(volume);
                }
            }));
        }

        /// <summary>
        /// The frame is fetched synchronously on the dispatcher thread. The bitmap is built on the
        /// caller's thread as 32-bit BGR with a stride of width × 4, for example 7680 bytes for
        /// 1920 pixels. Null comes back when the player returns no pixels or the dispatcher is
        /// gone.
        /// </summary>
        public BitmapSource GetVideoSample(long position)
        {
            BitmapSource result = null;
            uint width = 0;
            uint height = 0;
            byte[] pixels = null;
            Invoke(new Action(() =>
            {
                pixels = timelinePlayer.GetVideoSample(position, ref width, ref height);
            }));

            if (pixels != null)
            {
                result = BitmapSource.Create((int)width, (int)height, 96, 96, PixelFormats.Bgr32, null, pixels, (int)width * 4);
            }

            return result;
        }

        private void UpdateProgressPercentage()
        {
            // Polled on each timer tick only while an export runs, so GetProgressPercentage can
            // return the last value without going through the dispatcher.
            if (_neTimelineExporter != null && isExporting)
            {
                progress = _neTimelineExporter.GetProgressPercentage();
            }
        }

        public double GetProgressPercentage()
        {
            return progress;
        }

        /// <summary>
        /// The flag is set at once, so Export's checkpoints see it even before its posted work
        /// starts. Stop is posted for an exporter that is already running.
        /// </summary>
        public void CancelExpot()
        {
            isExpotCanceled = true;

            BeginInvoke(new Action(() =>
            {
                if (_neTimelineExporter != null)
                {
                    _neTimelineExporter.Stop();
                }
            }));
        }

        bool isExpotCanceled = false;

        public void OffsetSubtitle(int delayTime)
        {
        }

        public bool LoadExternalSubpictures(string mediaPath, bool isInit)
        {
            return false;
        }

        /// <summary>
        /// Checks containment in either direction, ignoring case; for example, "MOVIE.EN" and
        /// "movie" match. An empty name is contained in any string, so it always matches.
        /// </summary>
        private bool CompareSubtitleAndMediaName(string subtitleName, string mediaName)
        {
            string _subtitleName = subtitleName.ToUpper(CultureInfo.InvariantCulture);
            string _mediaName = mediaName.ToUpper(CultureInfo.InvariantCulture);
            var isContainInMedia = _subtitleName.Contains(_mediaName);
            var isContainInSubtitle = _mediaName.Contains(_subtitleName);
            if (isContainInMedia || isContainInSubtitle)
            {
                return true;
            }
            return false;
        }

        public void ParserSubtitles(bool isInit)
        {
        }

        /// <summary>
        /// Counts the entries that contain Name, with case-sensitive matching. An empty list or an
        /// empty name gives 0.
        /// </summary>
        private int GetSubtitleLanguageCount(IList<string> subtitle, string Name)
        {
            int count = 0;
            if (subtitle.Count > 0 && Name.Length > 0)
            {
                for (int i = 0; i < subtitle.Count; i++)
                {
                    if (subtitle[i].Contains(Name))
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        public void SelectSubtitle(int index)
        {
        }

        public void SetNoSubtitle()
        {
        }

        /*************************************/

        private void SetStartPosition(TimeSpan startPosition)
        {
            // Seeking is enabled in the owner first. A start position of exactly 0 seconds sends
            // no seek.
            owner.SetCanSeek(this, true);
            if (startPosition.TotalSeconds != 0)
            {
                timelinePlayer.Seek(startPosition.Ticks);
            }
        }


        /*************************************/
        public void SetCurrentTrack(int track)
        {
        }

        /*************************************/
        public byte[] Save()
        {
            // Serialized on the dispatcher thread. Null comes back when no engine exists, when
            // serialization fails, or when the dispatcher is gone.
            byte[] timelineData = null;
            this.Invoke(new Action(() =>
            {
                try
                {
                    if (editingEngine != null)
                    {
                        timelineData = editingEngine.SaveTimelineToSerializedStream(timeline);
                    }

                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.TraceMessage(ex.Message);
                }
            }));

            return timelineData;
        }

        /// <summary>
        /// 加载时间轴（新方法）
        /// 重要：时间轴数据中已经包含了完整的片段信息，包括视频和音频的 srcStartPos 和 srcEndPos
        /// 不需要单独添加视频和音频片段，因为时间轴数据加载时已经恢复了所有片段
        /// </summary>
        /// <param name="timelineData">时间轴序列化数据</param>
        /// <returns>是否加载成功</returns>
        public bool Load(byte[] timelineData, string newPath)
        {
            // Runs synchronously on the dispatcher thread. It replaces the timeline and creates
            // the engine with its plugins when needed. When newPath is given, every object on
            // video layer 0 and on the recorded audio layers is pointed at that path. The audio
            // layer count is at most two for speaker plus microphone and one otherwise, so the
            // extension layer keeps its own file paths.
            bool ret = false;
            Invoke(new Action(() =>
            {
                if (timelineData == null || timelineData.Length == 0)
                {
                    ret = false;
                }
                try
                {
                    if (editingEngine == null)
                    {
                        editingEngine = new EditingEngineClass();
                        editingEngine.GetEffectManager().LoadPlugins(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins"));
                    }

                    timeline = editingEngine.LoadTimelineSerializedStream(timelineData);

                    if (timeline != null && !newPath.IsNullOrEmpty())
                    {
                        vstream = timeline.GetVideoStream();
                        ITimelineComposition videocomposition = vstream.GetComposition();
                        vtrack = videocomposition.GetTimelineLayer(0) as ITimelineTrack;
                        if (vtrack != null)
                        {
                            uint vSize = vtrack.ObjectSize;
                            if (vSize > 0)
                            {
                                List<VideoObject> vitems = new List<VideoObject>();

                                for (uint i = 0; i < vSize; i++)
                                {
                                    ITimelineObject vObject = vtrack.GetObject(i);
                                    if (vObject != null)
                                    {
                                        vObject.Path = newPath;
                                    }
                                }
                            }
                        }

                        astream = timeline.GetAudioStream();
                        ITimelineComposition audioComposition = astream.GetComposition();
                        int audioMixInfo = ProjectManager.Instance.NSRProject.AudioMixInfo;
                        var isDefined = Enum.IsDefined(typeof(_NSR_AUDIO_MIXINFO), audioMixInfo);
                        uint aLayerSize = audioComposition.Size;
                        if (isDefined)
                        {
                            if (audioMixInfo == (int)_NSR_AUDIO_MIXINFO.NSR_SPEAKER_AND_MIC)
                            {
                                aLayerSize = (aLayerSize > 2) ? (uint)2 : aLayerSize;
                            }
                            else
                            {
                                aLayerSize = (aLayerSize > 1) ? (uint)1 : aLayerSize;
                            }
                        }
                        else
                        {
                            aLayerSize = 1;
                        }

                        for (uint audioLayerIndex = 0; audioLayerIndex < aLayerSize; audioLayerIndex++)
                        {
                            ITimelineTrack atrack = audioComposition.GetTimelineLayer(audioLayerIndex) as ITimelineTrack;
                            if (atrack != null)
                            {
                                uint aSize = atrack.ObjectSize;
                                if (aSize > 0)
                                {
                                    for (uint j = 0; j < aSize; j++)
                                    {
                                        ITimelineObject aObject = atrack.GetObject(j);
                                        if (aObject != null)
                                        {
                                            aObject.Path = newPath;
                                        }
                                    }
                                }
                            }

                        }
                    }
                    ret = true;
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.TraceMessage(ex.Message);
                    ret = false;
                }
            }));
            return ret;
        }

        /// <summary>
        /// 从加工片序列化数据中获取使用的视频路径
        /// </summary>
        /// <param name="timelineData">时间轴序列化数据</param>
        /// <returns>视频路径，如果没有则返回空字符串</returns>
        public static string GetUsedVideoPath(byte[] timelineData)
        {
            // Builds its own engine with plugins and loads the whole timeline just to read the
            // path of the first object on video layer 0.
            var _editingEngine = new EditingEngineClass();
            _editingEngine.GetEffectManager().LoadPlugins(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins"));
            ITimeline _timeline = _editingEngine.LoadTimelineSerializedStream(timelineData);

            if(_timeline != null)
            {
                ITimelineVideoStream _videostream = _timeline.GetVideoStream();
                if (_videostream != null)
                {
                    ITimelineComposition videocomposition = _videostream.GetComposition();
                    if (videocomposition != null && videocomposition.Size > 0)
                    {
                        ITimelineTrack vtrack = videocomposition.GetTimelineLayer(0) as ITimelineTrack;
                        if (vtrack != null)
                        {
                            ITimelineEffectSet effectSet = vtrack.GetEffectSet();

                            if (vtrack.ObjectSize > 0)
                            {
                                ITimelineObject vitem = vtrack.GetObject(0);
                                if (vitem != null)
                                {
                                    return vitem.Path;
                                }
                            }

                        }
                    }
                }
            }

            return "";
        }

        /*************************************/
        #region CoreCommands Actions

        private void StartPlayback()
        {
            // Logs the call time in the events log before starting the player.
            threadEventsLog.PlayCalled = DateTime.Now;
            timelinePlayer.Play();
        }

        private string CreateThreadIdentifier()
        {
            // Falls back to the instance hash code alone.
            return GetHashCode().ToString(CultureInfo.InvariantCulture);
        }

        private string CreateThreadIdentifier(MediaPlayerSetupEventArgs e)
        {
            // Without a source type, the identifier is only the hash code. Otherwise it is the
            // hash code, " - File - " and the file name taken from the URI's AbsolutePath, which
            // keeps URI escaping, so a name with a space reads like "my%20clip.mp4".
            if (!CheckSetupArgs(e))
            {
                return CreateThreadIdentifier();
            }

            string identifier = "Unknown source";

            identifier = GetHashCode().ToString() + " - File - ";
            Uri u = e.Source as Uri;
            if (u != null)
                identifier += Path.GetFileName(u.AbsolutePath);

            return identifier;
        }

        private static bool CheckSetupArgs(MediaPlayerSetupEventArgs args)
        {
            return !string.IsNullOrEmpty(args.SourceType);
        }

        #endregion

        /*************************************/
        #region Playback Commands

        /// <summary>
        /// This is the function that is polled on every
        /// 100 (1/10 second) milli seconds.
        /// 
        /// This is a critical part of the playback logic
        /// because we interact with the MediaPlayer instance
        /// in an asynchronous way.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void updateTimer_Tick(object sender, EventArgs e)
        {
            // After disposal nulls threadDispatcher, the timer stops itself. Each tick sends any
            // pending seek and queued actions, consumes any speed request, applies a pending
            // resize, then polls export progress. Exceptions are traced, so the timer keeps
            // running.
            if (threadDispatcher == null)
            {
                updateTimer.Stop();
                return;
            }
            threadEventsLog.LastTimerLoop = DateTime.Now;
            try
            {
                UpdatePosition();
                UpdateSpeed();
                if (displayArea != null)
                {
                    timelinePlayer.Resize(Convert.ToInt32(displayArea.Value.Width), Convert.ToInt32(displayArea.Value.Height));
                    displayArea = null;
                }
                UpdateProgressPercentage();
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// It is an asynchronous action (even the destination position is 0)
        /// A seek can happen once at the time (resetted only after MediaOpened event).
        /// </summary>
        private void UpdatePosition()
        {
            try
            {
                if (seekingPosition != null)
                {
                    // The seek keeps the player paused when it is paused now, or when it is still
                    // starting after an earlier pause. Otherwise isPauseBeforeSeek is cleared, and
                    // OnSeeked resumes playback.
                    if (state == MediaPlayerState.Pause || isPauseBeforeSeek && state == MediaPlayerState.Starting)
                    {
                        isPauseBeforeSeek = true;
                    }
                    else
                    {
                        isPauseBeforeSeek = false;
                    }

                    var _duration = duration;
                    // A target past the end is clamped; for example, 12 s on a 10 s timeline seeks
                    // to 10 s.
                    if (seekingPosition > _duration)
                    {
                        seekingPosition = duration;
                    }
                    timelinePlayer.Seek(seekingPosition.Value.Ticks);
                    seekingPosition = null;
                }

                threadEventsLog.LastPositionUpdate = DateTime.Now;

                // Actions run after the seek is sent, in the order they were queued. If one
                // throws, the drain ends and the remaining actions wait for the next tick, because
                // the catch below swallows the exception.
                if (postUpdatePositionActionQueue.Count > 0)
                {
                    while (postUpdatePositionActionQueue.Count > 0)
                    {
                        var action = postUpdatePositionActionQueue.Dequeue();
                        action();
                    }
                    postUpdatePositionActionQueue.Clear();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// It is an asynchronous action (even the destination position is 0)
        /// A seek can happen once at the time (resetted only after MediaOpened event).
        /// 
        /// 
        /// Speed play back support is very limited and can create periodically
        /// hang with a long movie file.
        /// </summary>
        private void UpdateSpeed()
        {
            if (requestedSpeed != null)
            {
            }
            requestedSpeed = null;
        }

        /// <summary>
        /// It is an asynchronous action (any event depends on it so it is safe
        /// to call any time when repeat becomes active)
        /// </summary>
        public void BeginPlayAgain()
        {
            // Restarts from the beginning. OnStopped posts it when repeat is on.
            BeginInvoke(new Action(() =>
            {
                try
                {
                    timelinePlayer.Seek(0);
                    timelinePlayer.Play();
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }));
        }

        #endregion

        #region MediaPlaybackDispose

        /// <summary>
        /// The dispatcher is swapped to null atomically, so only the first call schedules disposal
        /// on the dispatcher thread. From then on, Invoke and BeginInvoke drop their work. The
        /// returned handle is signalled once disposal is done. A later call finds no dispatcher,
        /// disposes inline on the caller's thread, disposes stopEvent and returns null.
        /// </summary>
        public EventWaitHandle BeginDispose()
        {
            threadEventsLog.BeginDisposeCalled = DateTime.Now;
            disposed = true;
            var disp = Interlocked.Exchange(ref threadDispatcher, null);
            if (disp != null)
            {
                EventWaitHandle handle = new ManualResetEvent(false);
                disp.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    DisposePlayback();
                    handle.Set();
                }));
                return handle;
            }
            else
            {
                DisposePlayback();
                stopEvent.Dispose();
                stopEvent = null;
                return null;
            }
        }

        private void DisposePlayback()
        {
            PlaybackStop();
            ReleaseAllPlaybackResources();

            // Shutdown is requested at ApplicationIdle priority, so work already queued at higher
            // priorities runs before the loop started by Run ends.
            Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Stops the player and deletes every object this instance added, keeping the timeline and
        /// its tracks. stopEvent is reset while this runs, so a concurrent Setup waits, and it is
        /// set again at the end.
        /// </summary>
        private void PlaybackStop()
        {
            threadEventsLog.StopCallStarted = DateTime.Now;
            isStopping = true;
            try
            {
                if (stopEvent != null)
                {
                    stopEvent.Reset();
                    MHStackTrace.Instance.TraceMessage("stopEvent Reset");
                }

                if (timelinePlayer != null)
                {
                    if (!isFaied || !isInitializing)
                    {
                        timelinePlayer.Stop();
                    }
                }


                if (vtrack != null)
                {
                    // Video and audio objects are deleted by their shared index, the pairing that
                    // Setup and RestructureTimeline keep.
                    for (int i = 0; i < VideoTrackObjectList.Count; i++)
                    {
                        vtrack.Delete(VideoTrackObjectList[i]);

                        if (atracks != null)
                        {
                            foreach (var atrack in atracks)
                            {
                                atrack.Delete(AudioTrackObjects[atrack][i]);
                            }
                        }
                    }
                    VideoTrackObjectList.Clear();
                    AudioTrackObjects.Clear();
                }

                if (extensionAudioTrack != null)
                {
                    for (int i = 0; i < ExtersionAudioTrackObjectList.Count; i++)
                    {
                        extensionAudioTrack.Delete(ExtersionAudioTrackObjectList[i]);
                    }
                    ExtersionAudioTrackObjectList.Clear();
                }
                if (stopEvent != null)
                {
                    stopEvent.Set();
                    MHStackTrace.Instance.TraceMessage("stopEvent Set");
                }
            }
            catch (Exception ex)
            {
                threadEventsLog.StopFailed = DateTime.Now;
                MHStackTrace.Instance.Trace(ex);
            }
            isStopping = false;
        }

        public void ReleaseAllPlaybackResources()
        {
            ReleaseMediaPlayback();
            ReleaseSource();
        }

        /// <summary>
        /// Tears down in a fixed order: the player first, then the source, then any exporter, which
        /// is stopped before it is released. The engine and timeline references are simply dropped.
        /// </summary>
        private void ReleaseMediaPlayback()
        {
            MHStackTrace.Instance.TraceMessage("Begin Shutdown");
            try
            {
                if (timelinePlayer != null)
                {
                    ShutdownMFPlayer();
                    if (Marshal.IsComObject(timelinePlayer)) Marshal.ReleaseComObject(timelinePlayer);
                    timelinePlayer = null;
                }


                if (neMFSource != null)
                {
                    neMFSource.Shutdown();
                    if (Marshal.IsComObject(neMFSource)) Marshal.ReleaseComObject(neMFSource);
                    neMFSource = null;
                }

                if (_neTimelineExporter != null)
                {
                    _neTimelineExporter.Stop();
                    if (Marshal.IsComObject(_neTimelineExporter)) Marshal.ReleaseComObject(_neTimelineExporter);
                    _neTimelineExporter = null;
                }

                editingEngine = null;
                timeline = null;
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            MHStackTrace.Instance.TraceMessage("End Shutdown");
        }

        private void ShutdownMFPlayer()
        {
            if (timelinePlayer != null)
            {
                if (!isFaied || !isInitializing)
                {
                    timelinePlayer.Stop();
                }
                // The meter is cleared and the player's audio level sink is detached before
                // Shutdown.
                StopVolumeMeter();
                timelinePlayer.SetAudioLevelEvent(null);
                timelinePlayer.Shutdown();
            }
        }

        private void ReleaseSource()
        {
            try
            {
                if (sourceToCleanup != null)
                {
                    var disposable = sourceToCleanup as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                    else if (Marshal.IsComObject(sourceToCleanup))
                    {
                        Marshal.ReleaseComObject(sourceToCleanup);
                    }
                    sourceToCleanup = null;
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        #endregion

        #region IDispatcher Members

        private DispatcherOperation BeginInvoke(TaskKind taskKind, Delegate method)
        {
            // Records the operation with its kind, so BeginCancelFrameStepping can find and abort
            // it.
            var task = BeginInvoke(DispatcherPriority.Normal, method);
            tasks.Add(new DispatcherTask(taskKind, task));
            return task;
        }

        private DispatcherOperation BeginInvoke(Delegate method)
        {
            return BeginInvoke(DispatcherPriority.Normal, method);
        }

        /// <summary>
        /// Blocks the caller until the delegate has run on the dispatcher thread; when called from
        /// that thread, Dispatcher.Invoke runs the delegate directly. When the dispatcher is gone,
        /// it returns null without running the delegate, so callers that read results captured
        /// inside it get their initial values.
        /// </summary>
        private object Invoke(Delegate method)
        {
            if (threadDispatcher != null)
            {
                return threadDispatcher.Invoke(DispatcherPriority.Normal, method);
            }
            return null;
        }

        /// <summary>
        /// Returns null and drops the delegate once the dispatcher is gone.
        /// </summary>
        private DispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method)
        {
            if (threadDispatcher != null)
            {
                return threadDispatcher.BeginInvoke(priority, method);
            }
            return null;
        }

        #endregion

        /// <summary>
        /// This is a Workaround event... it happened that the Position set was too slow
        /// and the progress bar didn't show the right position.
        /// </summary>
        /// <param name="pts">Position.</param>
        public void OnPresent(ulong pts)
        {
            // The position is kept for refresh seeks and span checks, as well as reported to the
            // owner.
            position = pts;
            owner.SetPosition(this, TimeSpan.FromTicks((long)pts));
        }

        /// <summary>
        /// Starts disposal but does not wait on the handle that BeginDispose returns.
        /// </summary>
        public void Dispose()
        {
            BeginDispose();

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Works like BeginDispose but only stops playback before shutting the dispatcher down; the
        /// player, source, engine and exporter are not released. With no dispatcher left, it
        /// returns null without stopping anything.
        /// </summary>
        public EventWaitHandle Reset()
        {
            threadEventsLog.BeginDisposeCalled = DateTime.Now;
            disposed = true;
            var disp = Interlocked.Exchange(ref threadDispatcher, null);
            if (disp != null)
            {
                EventWaitHandle handle = new ManualResetEvent(false);
                disp.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        PlaybackStop();

                        Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.ApplicationIdle);
                        handle.Set();
                    }
                ));
                return handle;
            }
            return null;
        }

        /// <summary>
        /// The state goes to Starting on the calling thread, and the rest is posted. A paused start
        /// seeks to 0 with isPauseBeforeSeek set, so OnSeeked does not call Play. Otherwise
        /// playback starts, then seeks to startPosition when that is non-zero. The volume meter is
        /// attached in both cases.
        /// </summary>
        public void OnReady()
        {
            state = MediaPlayerState.Starting;
            owner.SetState(this, state);
            BeginInvoke(new Action(() =>
            {
                if (isStartedAsPause)
                {
                    isPauseBeforeSeek = true;
                    timelinePlayer.Seek(0);
                }
                else
                {
                    StartPlayback();
                }
                if (!isStartedAsPause)
                {
                    SetStartPosition(startPosition);
                }
                StartVolumeMeter();
            }));
        }

        public void OnStarted()
        {
            MHStackTrace.Instance.TraceMessage("OnStarted");
            state = MediaPlayerState.Play;
            owner.SetState(this, state);
        }

        /// <summary>
        /// Only pauses requested through BeginPause change the state to Pause. Every pause
        /// notification ends the pending-pause window.
        /// </summary>
        public void OnPaused()
        {
            if (isManualPaused)
            {
                isManualPaused = false;
                state = MediaPlayerState.Pause;
                owner.SetState(this, state);
            }
            isPauseFinished = true;
        }

        /// <summary>
        /// Unless the instance is disposed, the state returns to Starting. The posted step then
        /// either restarts playback when repeat is on, or seeks back to 0 and stays paused.
        /// </summary>
        public void OnStopped()
        {
            if (disposed)
            {
                state = MediaPlayerState.Stop;
                state = MediaPlayerState.Terminate;
            }
            else
            {
                state = MediaPlayerState.Starting;
                owner.SetState(this, state);
            }

            BeginInvoke(new Action(() =>
            {
                if (IsRepeatActive && threadDispatcher != null)
                {
                    BeginPlayAgain();
                }
                else if (disposed)
                {
                    owner.Stop(this);
                }
                else
                {
                    isPauseBeforeSeek = true;
                    timelinePlayer.Seek(0);
                }

            }));
        }

        public void OnSeeked(long OnSeekedTimestamp)
        {
            // Resumes playback after every seek, unless a pause was recorded before it.
            if (!isPauseBeforeSeek)
            {
                BeginInvoke(new Action(Play));
            }
        }

        /// <summary>
        /// Set by a failed open or a failed build in Setup and by OnError, and cleared at the start
        /// of Setup. The stop and shutdown paths read it together with isInitializing.
        /// </summary>
        bool isFaied = false;

        /// <summary>
        /// With repeat on, the owner is only told to stop. Otherwise the engine code maps to the
        /// matching extension-not-found error, and any other code counts as a file that became
        /// corrupt during playback.
        /// </summary>
        public void OnError([In] [ComAliasName("MFEditing.MFEditingErrorCode")] MFEditingErrorCode ErrorCode, string ErrorMessage)
        {
            MHStackTrace.Instance.TraceMessage("HDRPlayback failed: " + ErrorMessage);
            isFaied = true;
            if (IsRepeatActive)
            {
                owner.Stop(this);
            }
            else
            {
                PlaybackError exitCode = PlaybackError.PlaybackRunningFileCorrupt;
                switch (ErrorCode)
                {
                    case MFEditingErrorCode.MPEG2VideoExtensionNotFound:
                        exitCode = PlaybackError.MPEG2VideoExtensionNotFound;
                        break;
                    case MFEditingErrorCode.HEVCVideoExtensionNotFound:
                        exitCode = PlaybackError.HEVCVideoExtensionNotFound;
                        break;
                    case MFEditingErrorCode.VP9VideoExtensionNotFound:
                        exitCode = PlaybackError.VP9VideoExtensionNotFound;
                        break;
                    case MFEditingErrorCode.AV1VideoExtensionNotFound:
                        exitCode = PlaybackError.AV1VideoExtensionNotFound;
                        break;
                    default:
                        break;
                }
                owner.ReportPlaybackFailed(exitCode);
            }
        }

        public void OnClosed()
        {
        }

        #region INeMFTimelineExporterEvent Members

        /// <summary>
        /// A failed transcode releases the exporter at once, while a successful one keeps it until
        /// the next Export or disposal. The owner is told, progress polling stops, and the audio
        /// format and subtitle visibility are restored on the dispatcher thread.
        /// </summary>
        void INeMFTimelineExporterEvent.OnTranscodeFinished(int hr, string msg)
        {
            if (hr != 0)
            {
                if (_neTimelineExporter != null)
                {
                    if (Marshal.IsComObject(_neTimelineExporter)) Marshal.ReleaseComObject(_neTimelineExporter);
                    _neTimelineExporter = null;
                }
            }
            owner.ReportTranscodeFinished(hr, msg);
            isExporting = false;

            if (isVadAudioCut)
            {
                isVadAudioCut = false;
                if (channels > 0 && samplingRate > 0)
                {
                    BeginInvoke(new Action(() =>
                    {
                        ITimelineAudioStream _audioStream = timeline.GetAudioStream();
                        TLAudioFormat format = _audioStream.GetMediaType();
                        format.channels = channels;
                        format.samplingRate = samplingRate;
                        _audioStream.SetMediaType(format);
                    }));
                }
            }

            BeginInvoke(new Action(() =>
                {
                    if (subtitleEffectTrack != null)
                    {
                        subtitleEffectTrack.Visible = isSubtitleEffectTrackShow;
                    }
                    if (translateEffectTrack != null)
                    {
                        translateEffectTrack.Visible = isTranslateEffectTrackShow;
                    }
                }));
        }

        /// <summary>
        /// On failure, the exporter is released and the audio format and subtitle visibility are
        /// restored, but only when an exporter was still held. The owner is told in every case.
        /// </summary>
        void INeMFTimelineExporterEvent.OnCreateFinished(int hr, string msg)
        {
            if (hr != 0)
            {
                if (_neTimelineExporter != null)
                {
                    if (Marshal.IsComObject(_neTimelineExporter)) Marshal.ReleaseComObject(_neTimelineExporter);
                    _neTimelineExporter = null;
                    isExporting = false;

                    BeginInvoke(new Action(() =>
                    {
                        if (subtitleEffectTrack != null)
                        {
                            subtitleEffectTrack.Visible = isSubtitleEffectTrackShow;
                        }
                        if (translateEffectTrack != null)
                        {
                            translateEffectTrack.Visible = isTranslateEffectTrackShow;
                        }
                    }));

                    if (isVadAudioCut)
                    {
                        isVadAudioCut = false;
                        if (channels > 0 && samplingRate > 0)
                        {
                            BeginInvoke(new Action(() =>
                            {
                                ITimelineAudioStream _audioStream = timeline.GetAudioStream();
                                TLAudioFormat format = _audioStream.GetMediaType();
                                format.channels = channels;
                                format.samplingRate = samplingRate;
                                _audioStream.SetMediaType(format);
                            }));
                        }
                    }
                }
            }

            owner.ReportCreateFinished(hr, msg);
        }

        void INeMFTimelineExporterEvent.OnTranscodePreview([In] int hr, [In] uint width, [In] uint height, [In][Out] ref object pThumb)
        {
        }

        public void OnSavePointFinished([In] [MarshalAs(UnmanagedType.Error)] int hr, [In] [MarshalAs(UnmanagedType.LPWStr)] string msg)
        {
        }

        #endregion

        #region IAudioLevelEvent Members

        /// <summary>
        /// Keeps the highest peak per channel since the last read. The lock pairs with
        /// ReadAudioLevel, so a peak arriving between that method's read and its reset is not lost.
        /// </summary>
        public void OnAudioLevel(long pts, uint channelCount, float peakLeft, float peakRight, float rmsLeft, float rmsRight)
        {
            lock (m_meterLock)
            {
                if (peakLeft > m_meterAccumL)
                    m_meterAccumL = peakLeft;
                if (peakRight > m_meterAccumR)
                    m_meterAccumR = peakRight;
            }
        }

        /// <summary>
        /// Reads the accumulated peak levels and resets the accumulators.
        /// </summary>
        public void ReadAudioLevel(out float left, out float right)
        {
            // For example, peaks of 0.3, 0.7 and 0.5 between reads give 0.7, and the next read
            // starts again from 0.
            lock (m_meterLock)
            {
                left = m_meterAccumL;
                right = m_meterAccumR;
                m_meterAccumL = 0;
                m_meterAccumR = 0;
            }
        }
        /// <summary>
        /// Attached once the player reports it is ready. Without a player, nothing happens.
        /// </summary>
        private void StartVolumeMeter()
        {
            if (timelinePlayer == null)
                return;

            timelinePlayer.SetAudioLevelEvent(this);
        }

        private void StopVolumeMeter()
        {
            // Clears the stored peaks. Detaching the sink is left to ShutdownMFPlayer.
            lock (m_meterLock)
            {
                m_meterAccumL = 0f;
                m_meterAccumR = 0f;
            }
        }

        #endregion
    }
}
