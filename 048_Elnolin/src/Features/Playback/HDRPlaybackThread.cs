/*
 * Drives playback of one media file through a NeMF player and source object pair on behalf of a
 * Player owner, reachable through a lazily created Instance. The owner calls SetOwner and then Run
 * on a dedicated thread. Together these capture that thread's dispatcher, start a 100 ms timer and
 * block in the dispatcher loop, and most public Begin and Set methods only queue lambdas onto that
 * dispatcher. Seek, speed and resize requests are kept in nullable fields that the timer tick
 * applies, and the tick also pushes duration and position back to the owner. Setup opens a file,
 * polls the player state until it is ready, starts playback and reports audio streams and speeds,
 * while NeMF callbacks report state changes and errors. BeginDispose or Reset stop the player on
 * the dispatcher and end its loop, and stopEvent makes a later Setup wait until a running stop has
 * finished.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Ellemex.FileScannerLib;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using SDK = Ellemex.Library;
using Ellemex.Framework.MediaLibrary.Helper;
#endregion

namespace Elnolin.Features.Playback
{
    /// <summary>
    /// Implementing NeMF.INeMFEvent lets Setup register this instance with SetEventObject, after
    /// which the player calls OnErrorOccured and OnPlaybackStateChanged on it.
    /// </summary>
    internal class HDRPlaybackThread : IPlaybackThread, IDisposable, NeMF.NeMFEvent, NeMF.INeMFEvent
    {
        #region Private members

        /// <summary>
        /// Both COM objects are created in the constructor and set to null by ReleaseMediaPlayback;
        /// only CheckHDRSupported recreates a player afterwards, and nothing here recreates the
        /// source.
        /// </summary>
        private NeMF.INeMFPlayer neMFPlayer = null;
        private NeMF.INeMFSource neMFSource = null;
        /// <summary>
        /// Set by SetOwner to the playback thread's dispatcher and swapped to null by BeginDispose
        /// or Reset; while it is null, BeginInvoke drops requests and the update timer stops
        /// itself.
        /// </summary>
        private Dispatcher threadDispatcher;
        private PlaybackThreadEvents threadEventsLog = new PlaybackThreadEvents();
        private Player owner;
        private IEnumerable<string> renderingModes = new List<string>();
        private object sourceToCleanup;
        /// <summary>
        /// Candidate rates offered to the owner; InitializeSpeeds keeps only those the player
        /// reports as supported.
        /// </summary>
        private static readonly IEnumerable<double> predefinedSpeeds = new[] { 1.0, 2.0, 3.0, 18.0, 60.0 };
        /// <summary>
        /// Pending seek, speed and resize requests are written by lambdas queued on the dispatcher
        /// and consumed by the timer tick on the same thread, so only the latest request between
        /// two ticks takes effect.
        /// </summary>
        private TimeSpan? seekingPosition;
        private double? requestedSpeed;
        private DispatcherTimer updateTimer;
        private Size? displayArea;
        private TimeSpan duration;
        private string defaultAudioTrackName = string.Empty;
        private string defaultSubtitleName = string.Empty;
        private bool disposed;
        /// <summary>
        /// Set from the sign of the HRESULT in OnErrorOccured; the polling loops in Play and Setup
        /// stop waiting for PS_Ready as soon as it is true.
        /// </summary>
        private bool isFaied;
        /// <summary>
        /// Only touched on the dispatcher thread: AddPostUpdatePositionAction enqueues through
        /// BeginInvoke and UpdatePosition drains it from the timer tick.
        /// </summary>
        private readonly Queue<Action> postUpdatePositionActionQueue = new Queue<Action>();
        private IList<FileInfo> subtitleFiles = new List<FileInfo>();
        private string mediaFilePath = string.Empty;
        /// <summary>
        /// Starts signalled so the first Setup passes straight through; PlaybackStop resets it for
        /// the duration of a stop and sets it again afterwards.
        /// </summary>
        private EventWaitHandle stopEvent = new ManualResetEvent(true);
        /// <summary>
        /// The single instance of the HDR playback thread.
        /// </summary>
        static HDRPlaybackThread instance;

        /// <summary>
        /// Gets the one and only instance of the playback thread class.
        /// </summary>
        public static HDRPlaybackThread Instance
        {
            get
            {
                // On first access the Exit handler is registered asynchronously on the application
                // dispatcher, so it is attached once the UI thread processes that request; later
                // accesses return the same object without registering again.
                if (instance == null)
                {
                    // Register for application exit in order to clean-up
                    App.Current.Dispatcher.BeginInvoke(
                        new Action(() => Application.Current.Exit += Application_Exit));

                    instance = new HDRPlaybackThread();
                }

                return instance;
            }
        }

        /// <summary>
        /// Is repeat playback active?
        /// </summary>
        public bool IsRepeatActive { get; set; }

        /// <summary>
        /// Cleans up the instance on application exit to ensure the playback thread terminates.
        /// </summary>
        /// <remarks>
        /// This is much better than having the finalizer do this task since the playback thread
        /// may not terminate if the application exits in a wild way which must be avoided since
        /// it prevents the application from terminating completely. As soon as the playback thread
        /// is shut-down it is no problem if the finalizer is never called in this situation.
        /// </remarks>
        private static void Application_Exit(object sender, ExitEventArgs e)
        {
            // Dispose only starts the shutdown through BeginDispose and does not wait on the
            // returned handle; any exception is traced so application exit continues.
            try
            {
                // ReSharper disable once PossibleNullReferenceException
                Instance.Dispose();
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.TraceMessage(exception.Message);
            }
        }

        /// <summary>
        /// Timestamps of setup, run, timer, stop and dispose steps recorded as they happen, useful
        /// for diagnosing a thread that does not terminate.
        /// </summary>
        public PlaybackThreadEvents EventsLog
        {
            get { return this.threadEventsLog; }
        }
        #endregion

        #region Helper for the awaitable collection of the started tasks
        /// <summary>
        /// Only the TaskKind overload of BeginInvoke adds entries, and only
        /// BeginCancelFrameStepping removes them.
        /// </summary>
        private readonly List<DispatcherTask> tasks = new List<DispatcherTask>();

        /// <summary>
        /// Records the queued operation with its kind so that BeginCancelFrameStepping can later
        /// abort every pending operation of one kind.
        /// </summary>
        private DispatcherOperation BeginInvoke(TaskKind taskKind, Delegate method)
        {
            DispatcherOperation operation = this.BeginInvoke(DispatcherPriority.Normal, method);
            tasks.Add(new DispatcherTask(taskKind, operation));
            return operation;
        }

        private DispatcherOperation BeginInvoke(Delegate method)
        {
            return this.BeginInvoke(DispatcherPriority.Normal, method);
        }

        /// <summary>
        /// Returns null instead of queuing when no dispatcher is set, that is before SetOwner or
        /// after BeginDispose or Reset, so callers' requests are silently dropped in those phases.
        /// </summary>
        private DispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method)
        {
            if (this.threadDispatcher != null)
            {
                return this.threadDispatcher.BeginInvoke(priority, method);
            }

            return null;
        }

        #endregion

        //Event delegation
        #region NeMF event

        public void OnErrorOccured(int hr, NeMF.NeMFErrorCode errorCode, string msg)
        {
            // A negative HRESULT marks a failure and ends any wait for PS_Ready; a non-negative
            // one clears the flag.
            if (hr < 0)
            {
                isFaied = true;
            }
            else
            {
                isFaied = false;
            }
            // For every HRESULT except this single value, a running repeat is stopped through the
            // owner and otherwise the owner is told the running file is corrupt; the message is
            // traced in every case.
            if (hr != unchecked((int)0x80040295))
            {
                if (IsRepeatActive)
                {
                    //stop the playing file and play it again
                    this.owner.Stop(this);
                }
                else
                {
                    this.owner.ReportPlaybackFailed(PlaybackError.PlaybackRunningFileCorrupt);
                }
            }

            MHStackTrace.Instance.TraceMessage("HDRPlayback failed: " + msg);
        }

        public void OnPlaybackStateChanged(NeMF.PlayerState newState)
        {
            var mediaPlaybackState = MediaPlayerState.Unavailable;
            // Only Paused, Playing, Opening and Ready are passed to the owner through SetState;
            // Stopped and unknown states produce no notification, and Finished leads to either a
            // restart or owner.Stop.
            switch (newState)
            {
                case NeMF.PlayerState.PS_Finished:
                    mediaPlaybackState = MediaPlayerState.Finished;
                    {
                        // With repeat on and a live dispatcher, playback restarts from zero
                        // through BeginPlayAgain and the method returns before owner.Stop, so the
                        // session stays open.
                        if (this.IsRepeatActive && this.threadDispatcher != null)
                        {
                            //begin repalying
                            BeginPlayAgain();
                            return;
                        }

                        this.owner.Stop(this);
                        break;
                    }
                case NeMF.PlayerState.PS_Paused:
                    mediaPlaybackState = MediaPlayerState.Paused;
                    this.owner.SetState(this, mediaPlaybackState);
                    break;
                case NeMF.PlayerState.PS_Playing:
                    mediaPlaybackState = MediaPlayerState.Playing;
                    this.owner.SetState(this, mediaPlaybackState);
                    break;
                case NeMF.PlayerState.PS_Stopped:
                    mediaPlaybackState = MediaPlayerState.Unavailable;
                    break;
                case NeMF.PlayerState.PS_Opening:
                case NeMF.PlayerState.PS_Ready:
                    mediaPlaybackState = MediaPlayerState.Opening;
                    this.owner.SetState(this, mediaPlaybackState);
                    break;
                default:
                    mediaPlaybackState = MediaPlayerState.Unavailable;
                    break;
            }
        }

        #endregion

        /// <summary>
        /// The null checks always pass on a new instance, so construction always creates a fresh
        /// player and source COM object.
        /// </summary>
        internal HDRPlaybackThread()
        {
            if (this.neMFPlayer == null)
            {
                this.neMFPlayer = new NeMF.NeMFPlayerClass();
            }
            if (this.neMFSource == null)
            {
                this.neMFSource = new NeMF.NeMFSourceClass();
            }
        }

        #region Properties

        public int MainSubtitleCount
        {
            get { return this.mainSubtitleCount; }
        }

        public bool? IsHDRSupported { get; set; }

        #endregion

        #region Set owner and run

        /// <summary>
        /// Sets the owner of this playback thread instance.
        /// </summary>
        /// <param name="playOwner">The player instance that owns this playback thread.</param>
        public void SetOwner(Player playOwner)
        {
            // Must run on the thread that will later call Run, because
            // Dispatcher.CurrentDispatcher is captured here and every queued request targets it;
            // disposed is cleared so a reused instance can set up again.
            this.owner = playOwner;
            this.disposed = false;
            this.threadDispatcher = Dispatcher.CurrentDispatcher;
            threadDispatcher.ShutdownFinished += threadDispatcher_ShutdownFinished;
        }

        #endregion

        #region Public interface
        public bool CheckHDRSupported(uint width, uint height, uint frameRateNumerator, uint frameRateDenominator)
        {
            if (this.neMFPlayer == null)
            {
                neMFPlayer = new NeMF.NeMFPlayerClass();
            }

            // The result is cached in IsHDRSupported; SetVideoWindow and Setup choose NeMF_HWA
            // only when it is true and the hardware acceleration setting is on, and they choose
            // NeMF_VMR9 while it is still null.
            if (neMFPlayer.HWASupportCheck(width, height, frameRateNumerator, frameRateDenominator) <= 0)
            {
                this.IsHDRSupported = false;
            }
            else
            {
                this.IsHDRSupported = true;
            }
            return this.IsHDRSupported.Value;
        }

        public bool IsAudioSupported(string sourceFile)
        {
            // Opens the file on the same neMFSource that Setup and InitializeVideoLanguages read,
            // then returns true at the first audio stream whose ASIK_LPECM value is below 8; a
            // file with no audio streams returns false.
            this.neMFSource.OpenURL(sourceFile);

            uint count = Convert.ToUInt32(neMFSource.GetFileInfo(NeMF.NeMFMediaInfoKey.FIK_AudioStreamCount),
                                      CultureInfo.InvariantCulture);

            for (uint ii = 0; ii < count; ++ii)
            {
                if (Convert.ToUInt32(neMFSource.GetAudioStreamInfo(ii, NeMF.NeMFMediaInfoKey.ASIK_LPECM),
                                      CultureInfo.InvariantCulture) < 8)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Usually called right after the thread was shut down and no longer used
        /// to clean up remaining task.
        /// </summary>
        /// <param name="sender">The dispatcher that has been shut down.</param>
        /// <param name="e">The event data.</param>
        private void threadDispatcher_ShutdownFinished(object sender, EventArgs e)
        {
            // Fired after Run's dispatcher loop has ended, which lets the owner clear the video
            // surface once the thread is finished.
            this.threadEventsLog.DispatcherShutdownFinished = DateTime.Now;
            this.owner.ClearSurface(this);
        }

        /// <summary>
        /// Informs the current session about a new reference resolution.
        /// </summary>
        /// <param name="size">new reference resolution</param>
        public void SetReferenceResolution(Size size)
        {
            this.BeginInvoke(new Action(() =>
            {
                try
                {
                    // Zero or negative heights are ignored; Convert.ToUInt32 rounds the double, so
                    // a width of 1280.6 becomes 1281, and COM failures from Resize are swallowed.
                    if (size.Width >= 0 && size.Height > 0)
                    {
                        this.neMFPlayer.Resize((uint)(Convert.ToUInt32(size.Width)), (uint)(Convert.ToUInt32(size.Height)));
                    }
                }
                catch (COMException)
                {

                }
            }));
        }

        public void UpdateTimeline()
        {

        }

        public void UpdateTimeline(NEE.INeTimeline newTimeline)
        {

        }

        /// <summary>
        /// Informs the playback engine about the display geometry.
        /// </summary>
        /// <param name="size">The new display size.</param>
        public void SetDisplayArea(Size size)
        {
            // Only stores the size; the next timer tick calls Resize and then clears it, so
            // several calls between ticks cause a single resize to the last size.
            this.BeginInvoke(new Action(() =>
            {
                this.displayArea = size;
            }));
        }

        public void SetRenderingMode(string mode)
        {
        }

        /// <summary>
        /// Sets volume of video.
        /// </summary>
        /// <param name="volume">new volume</param>
        public void SetVolume(double volume)
        {
            // When the Mute setting is on, the request is dropped before reaching the dispatcher,
            // so this volume is not applied until a later SetVolume or SetMute(false).
            if (Properties.Settings.Default.Mute)
            {
                return;
            }

            this.BeginInvoke(new Action(() =>
            {
                try
                {
                    this.neMFPlayer.SetVolume((float)(volume));
                }
                catch (Exception)
                {

                }
            }));
        }

        public void SetMute(bool mute)
        {
            this.BeginInvoke(new Action(() =>
            {
                try
                {
                    // Muting sets the player volume to zero; unmuting restores the Volume from
                    // settings rather than any value passed earlier to SetVolume.
                    if (mute == true)
                    {
                        this.neMFPlayer.SetVolume(0.0f);
                    }
                    else
                    {
                        neMFPlayer.SetVolume((float)Elnolin.Properties.Settings.Default.Volume);
                    }
                }
                catch (Exception)
                {

                }
            }));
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

        /// <summary>
        /// Sets the renderer to be used with DSP graph.
        /// </summary>
        /// <param name="renderer"></param>
        public void SetVideoRenderer(string renderer)
        {
        }

        /// <summary>
        /// Binds the video window to the player.
        /// </summary>
        /// <param name="handle">Handle of the video window.</param>
        public void SetVideoWindow(IntPtr handle)
        {
            this.BeginInvoke(new Action(() =>
            {
                // The window handle is narrowed to an int for BindWindow, and the decoding mode
                // follows the same rule that Setup uses.
                int intWindow = handle.ToInt32();
                var Hwa = NeMF.DecodingMode.NeMF_VMR9;
                if (this.IsHDRSupported != null)
                {
                    Hwa = this.IsHDRSupported.Value == true && Properties.Settings.Default.PlayerHardwareAcceleration == true
                        ? NeMF.DecodingMode.NeMF_HWA : NeMF.DecodingMode.NeMF_VMR9;
                }
                this.neMFPlayer.BindWindow(intWindow, Hwa);
            }));
        }

        public void BeginPlay()
        {
            // Play is queued on the dispatcher, but speed 1 is reported to the owner immediately,
            // before the player has actually changed state.
            BeginInvoke(new Action(this.Play));
            this.owner.SetSpeed(this, 1);
        }

        public void Play()
        {
            System.Windows.Threading.Dispatcher ds = this.threadDispatcher;
            ds?.CheckAccess();
            // The action taken depends on the player state read once here; in PS_NA a warning box
            // is shown and nothing is played.
            var playerState = this.neMFPlayer.GetState();
            if (playerState == NeMF.PlayerState.PS_NA)
            {
                var res = MessageBox.Show("Please open file first!", "Warning");
            }
            else if (playerState == NeMF.PlayerState.PS_Paused || playerState == NeMF.PlayerState.PS_Stopped)
            {
                // Resuming from Paused or Stopped also resets the rate to 1.0, so a previously
                // chosen speed is not kept.
                this.neMFPlayer.Play();
                this.neMFPlayer.SetRate(1.0f);
            }
            else if (playerState == NeMF.PlayerState.PS_Opening)
            {
                // A COMException during the wait or start is shown in a message box instead of
                // being propagated to the dispatcher.
                try
                {
                    // Busy-waits for Ready or a reported failure.
                    do
                    {
                        playerState = this.neMFPlayer.GetState();
                    } while (playerState != NeMF.PlayerState.PS_Ready && !isFaied);
                    if (playerState == NeMF.PlayerState.PS_Ready)
                    {
                        this.neMFPlayer.Play();
                        this.neMFPlayer.SetRate(1.0f);
                    }
                }
                catch (COMException ex)
                {
                    var res = MessageBox.Show(ex.Message, "ComException");
                }
            }
            else if (playerState == NeMF.PlayerState.PS_Playing)
            {
                // When already playing, only the rate changes, which returns fast playback such as
                // 2.0 to normal speed.
                this.neMFPlayer.SetRate(1.0f);
            }
        }

        public void BeginPause()
        {
            this.BeginInvoke(new Action(() =>
            {
                try
                {
                    // Pause is skipped in PS_NA, where no file is open; any exception is traced
                    // instead of ending the dispatcher loop.
                    if (this.neMFPlayer.GetState() != NeMF.PlayerState.PS_NA)
                    {
                        this.neMFPlayer.Pause();
                    }
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                }
            }));
        }

        public void BeginSetSpeed(double speed)
        {
            // Stored only; UpdateSpeed applies it on the next tick and informs the owner, and a
            // newer request before then replaces this one.
            this.BeginInvoke(new Action(() => requestedSpeed = speed));
        }

        public void BeginSeek(TimeSpan position)
        {
            // Stored only; UpdatePosition seeks on the next tick, so two calls within 100 ms, such
            // as 10 s and then 20 s, result in one seek to 20 s.
            this.BeginInvoke(new Action(() => seekingPosition = position));
        }

        /// <summary>
        /// Adds an action that is triggered upon the next call to UpdatePosition.
        /// </summary>
        /// <param name="action">The action.</param>
        public void AddPostUpdatePositionAction(Action action)
        {
            // Enqueueing on the dispatcher keeps the queue on a single thread; the action runs on
            // the tick after any pending seek has been applied.
            this.BeginInvoke(new Action(() => this.postUpdatePositionActionQueue.Enqueue(action)));
        }

        public void IncreasePositionBy(TimeSpan delta)
        {
            this.BeginInvoke(new Action(() =>
            {
                // Builds on a pending seek if there is one, so repeated steps accumulate before a
                // tick. From a position of 50 s with no pending seek, a delta of -10 s stores 40
                // s; a delta of -60 s gives -10 s and is ignored.
                var position = seekingPosition ?? new TimeSpan((long)neMFPlayer.GetCurrentPosition());
                TimeSpan? videoPosition = position + delta;
                if (videoPosition >= TimeSpan.Zero)
                {
                    this.seekingPosition = videoPosition;
                }
            }));
        }

        public void BeginCancelFrameStepping()
        {
            // Runs at Send priority so it is handled ahead of queued Normal work; Abort only
            // affects operations that have not run yet, and every FrameStepping entry is then
            // removed from the list.
            this.BeginInvoke(DispatcherPriority.Send, new Action(() =>
            {
                Predicate<DispatcherTask> isExpired = task => task.TaskKind == TaskKind.FrameStepping;
                var expiredTasks = this.tasks.Where(task => isExpired(task));
                foreach (var task in expiredTasks)
                {
                    task.Operation.Abort();
                }

                this.tasks.RemoveAll(isExpired);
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

        /// <summary>
        /// Selects a different audio language.
        /// </summary>
        /// <param name="index">The new video language.</param>
        public void SelectVideoLanguage(int index)
        {
            this.BeginInvoke(new Action(() =>
            {
                try
                {
                    // The index is used for the player's audio stream, and the owner's language
                    // list is updated on the owner's dispatcher so that only the entry at the same
                    // index is checked; failures are ignored.
                    this.neMFPlayer.SelectAudioStream((uint)(Convert.ToUInt32(index)));
                    this.owner.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        for (int ii = 0; ii < this.owner.VideoLanguages.Count; ii++)
                        {
                            this.owner.VideoLanguages[ii].IsChecked = (ii == index);
                        }
                    }));
                }
                catch (Exception)
                {

                }
            }));
        }

        /// <summary>
        /// Invokes the main loop of the playback thread. Call this method within you playback thread.
        /// </summary>
        /// <remarks>
        /// This method doesn't return until the wrapped DispatcherThread terminates itself via BeginInvokeShutdown.
        /// </remarks>
        public void Run()
        {
            // The timer is bound to the current dispatcher at Background priority, so its ticks
            // run on this thread between queued requests, about every 100 ms.
            this.updateTimer = new DispatcherTimer(
                TimeSpan.FromSeconds(0.1), DispatcherPriority.Background, updateTimer_Tick, Dispatcher.CurrentDispatcher);
            updateTimer.Start();

            this.threadEventsLog.DispatcherRunCalled = DateTime.Now;
            // Dispatcher.Run blocks until BeginInvokeShutdown completes; if the dispatcher has
            // already shut down, Run returns at once.
            if (!Dispatcher.CurrentDispatcher.HasShutdownFinished)
            {
                Dispatcher.Run();
            }
        }

        /// <summary>
        /// Sets up the playback
        /// </summary>
        /// <param name="e"></param>
        public void Setup(MediaPlayerSetupEventArgs e)
        {
            // Names the thread for diagnostics before validating the arguments, so even a rejected
            // setup leaves an identifier in the events log.
            this.threadEventsLog.SetupStarted = DateTime.Now;
            this.TrySetThreadIdentifier(e);

            if (e.Source == null)
            {
                throw new InvalidOperationException("Playback needs source.");
            }

            // Stored for InitializeVideoLanguages, which formats the audio name for streams that
            // report no language.
            this.defaultAudioTrackName = e.DefaultAudioTrackName;
            this.defaultSubtitleName = e.DefaultSubtitleName;
            var uri = e.Source as Uri;
            if (uri != null && uri.IsFile)
            {
                // For a file the helper reports as offline, the whole file is opened and read once
                // before the player is given the path, and the wait ends early if the instance is
                // disposed.
                if (OneDriveHelper.IsOffline(new FileInfo(uri.LocalPath)))
                {
                    FileStream stream = null;
                    Exception exception = null;
                    ThreadPool.QueueUserWorkItem(state =>
                    {
                        try
                        {
                            stream = new FileStream(uri.LocalPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        }
                        catch (Exception ex)
                        {
                            exception = ex;
                        }
                    });
                    // The pool thread writes the captured stream or exception locals, and this
                    // thread polls them every 200 ms; a failure to open is rethrown to the caller
                    // of Setup.
                    while (stream == null && exception == null && !this.disposed)
                    {
                        Thread.Sleep(200);
                    }

                    if (exception != null)
                    {
                        throw exception;
                    }

                    if (this.disposed)
                    {
                        return;
                    }

                    // ReSharper disable once PossibleNullReferenceException
                    using (stream)
                    {
                        // Reads sequentially in 1024-byte blocks until ReadAsync returns 0 at end
                        // of file, waiting in one-second slices so that a dispose during a slow
                        // read ends Setup within about a second.
                        var buffer = new byte[1024];
                        var task = stream.ReadAsync(buffer, 0, 1024);
                        while (!this.disposed)
                        {
                            while (!task.Wait(1000))
                            {
                                if (this.disposed)
                                {
                                    return;
                                }
                            }

                            if (task.Result <= 0)
                            {
                                break;
                            }

                            task = stream.ReadAsync(buffer, 0, 1024);
                        }

                        if (this.disposed)
                        {
                            return;
                        }
                    }
                }
            }

            // Blocks while a PlaybackStop on another path is between Reset and Set, so a new file
            // is not opened while the previous player is still shutting down.
            this.stopEvent.WaitOne();

            if (this.neMFPlayer != null)
            {
                // A player still playing is stopped and polled until PS_Stopped before being shut
                // down, so OpenURL below starts from a shut-down player.
                var state = this.neMFPlayer.GetState();
                if (state == NeMF.PlayerState.PS_Playing)
                {
                    this.neMFPlayer.Stop();
                    do
                    {
                        state = neMFPlayer.GetState();
                    } while (state != NeMF.PlayerState.PS_Stopped);
                }
                this.ShutdownMFPlayer();
            }
            // Opens the same path on the source object, which InitializeVideoLanguages later reads
            // for the duration and audio streams.
            this.neMFSource.OpenURL(uri.LocalPath);

            //Start playack with advertising surveillance
            using (var patentActivation = AdvertisingSessionWrapper.Create())
            {
                // Register for potential retries.
                patentActivation.PrepareOnRetry(() =>
                {
                    // Before the wrapper retries the monitored block, the player is brought back
                    // to the same shut-down state as above so that OpenURL can be called again.
                    var state = this.neMFPlayer.GetState();
                    if (state == NeMF.PlayerState.PS_Playing)
                    {
                        this.neMFPlayer.Stop();
                        do
                        {
                            state = neMFPlayer.GetState();
                        } while (state != NeMF.PlayerState.PS_Stopped);
                    }
                    this.ShutdownMFPlayer();
                }).Monitor(() =>
                {
                    // Registering this instance as the event object routes the player's errors and
                    // state changes to OnErrorOccured and OnPlaybackStateChanged. The HDR metadata
                    // is passed by reference from a local copy of the value in e.
                    this.neMFPlayer.OpenURL(uri.LocalPath);
                    this.neMFPlayer.SetEventObject(this);
                    var hdrMetadata = e.HDRMetadata;
                    this.neMFPlayer.SetHDRMetaData(ref hdrMetadata);
                    int intWindow =0;
                    NeMF.DecodingMode Hwa = NeMF.DecodingMode.NeMF_VMR9;
                    NeMF.PlayerState state = NeMF.PlayerState.PS_Stopped;
                    // Binds to the owner's TargetWindow, not to a handle passed earlier through
                    // SetVideoWindow, using the same decoding-mode rule.
                    intWindow = this.owner.TargetWindow.ToInt32();

                    Hwa = NeMF.DecodingMode.NeMF_VMR9;
                    if (this.IsHDRSupported != null)
                    {
                        Hwa = this.IsHDRSupported.Value == true && Properties.Settings.Default.PlayerHardwareAcceleration == true
                            ? NeMF.DecodingMode.NeMF_HWA : NeMF.DecodingMode.NeMF_VMR9;
                    }
                    // Cleared before binding so that a failure left from an earlier session does
                    // not end the following wait immediately; it is cleared again after the wait.
                    isFaied = false;
                    this.neMFPlayer.BindWindow(intWindow, Hwa);
                    do
                    {
                        state = neMFPlayer.GetState();
                    } while (state != NeMF.PlayerState.PS_Ready && !isFaied);

                    // This signals the context that further monitoring is performed seperately, e.g. inside PlayAsync.
                    patentActivation.SuppressMessageForMonitor();
                    isFaied = false;
                });

            }
            // Copying the owner's display area makes the first timer tick resize the player to it.
            this.displayArea = this.owner.DisplayArea;
            NeMF.PlayerState sate = this.neMFPlayer.GetState();
            // A player still in PS_NA is checked up to three times with a 500 ms sleep after each
            // check, about 1.5 s; if it stays in PS_NA, a start failure is reported and Setup
            // returns without initializing metadata.
            if (sate == NeMF.PlayerState.PS_NA)
            {
                int countcheck = 0;
                do
                {
                    sate = neMFPlayer.GetState();
                    countcheck++;
                    Thread.Sleep(500);
                } while (sate == NeMF.PlayerState.PS_NA  && countcheck <3);
                if (sate == NeMF.PlayerState.PS_NA)
                {
                    this.owner.ReportPlaybackFailed(PlaybackError.PlaybackStartFileCorrupt);
                    return;
                }
            }
            // This branch only calls Play, so the start position, the rate and the paused flag
            // from e are applied only on the Opening and Ready branches.
            if (sate == NeMF.PlayerState.PS_Paused || sate == NeMF.PlayerState.PS_Stopped)
            {
                this.neMFPlayer.Play();
            }
            else if (sate == NeMF.PlayerState.PS_Opening)
            {
                // Waits for Ready or a failure reported through OnErrorOccured; on failure Setup
                // returns without starting playback.
                do
                {
                    sate = neMFPlayer.GetState();
                } while (sate != NeMF.PlayerState.PS_Ready && !isFaied);
                if (sate != NeMF.PlayerState.PS_Ready)
                {
                    return;
                }
                try
                {
                    // The start position is applied after Play, and seeking is enabled for the
                    // owner; only InternalException is caught, so other exceptions reach the
                    // caller of Setup.
                    StartPlayback();
                    SetStartPosition(e.StartPosition);

                    this.neMFPlayer.SetRate(1.0f);

                    if (e.IsPaused)
                    {
                        this.BeginPause();
                    }
                }
                catch (Elnolin.Sdk.InternalException ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }
            else if (sate == NeMF.PlayerState.PS_Ready)
            {
                try
                {
                    // Same start sequence as after a wait in Opening; BeginPause is queued on the
                    // dispatcher, so a paused start briefly plays first.
                    StartPlayback();
                    SetStartPosition(e.StartPosition);

                    this.neMFPlayer.SetRate(1.0f);

                    if (e.IsPaused)
                    {
                        this.BeginPause();
                    }
                }
                catch (Elnolin.Sdk.InternalException ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }
            // Reached for every branch that does not return early, including unrecognized player
            // states.
            this.MediaPlaybackInitialize(e);
            this.threadEventsLog.SetupFinished = DateTime.Now;
        }

        /// <summary>
        /// Here we populate the player control with known meta-data.
        /// </summary>
        /// <param name="e">The session-start event arguments containing the actual settings</param>
        private void MediaPlaybackInitialize(MediaPlayerSetupEventArgs e)
        {
            try
            {
                // Uses the mute flag and volume from the setup arguments instead of the
                // application settings used by SetMute.
                if (e.Mute == true)
                {
                    this.neMFPlayer.SetVolume(0.0f);
                }
                else
                {
                    neMFPlayer.SetVolume((float)e.Volume);
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
            // Reports the rendering modes list, which stays empty, and an empty subtitle list with
            // index -1; the audio streams and speeds are then filled from the opened file.
            this.owner.SetRenderingModes(this, this.renderingModes);
            this.InitializeVideoLanguages();
            this.owner.SetSubtitles(this, new List<string>(), -1, true);
            this.InitializeSpeeds();
        }

        private void InitializeSpeeds()
        {
            this.BeginInvoke(new Action(() =>
            {
                if (neMFPlayer != null)
                {
                    try
                    {
                        // The Where filter is deferred, so IsRateSupported is called whenever the
                        // owner enumerates the sequence; a player accepting only 1.0 and 2.0
                        // yields exactly those two speeds.
                        var speeds = predefinedSpeeds.Where((double speed) => neMFPlayer.IsRateSupported((float)speed) > 0);
                        this.owner.SetAvailableSpeeds(this, speeds);
                    }
                    catch (COMException ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }
                }
            }));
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

        public void SetAudioNormalize(bool isNormalize)
        {
        }
        /// <summary>
        /// Tries to set the name of the associated thread.
        /// </summary>
        /// <remarks>
        /// The name is not only a nice information to enrich your tool-tip,
        /// but it is also essentiell for debugging multiple instances.
        /// </remarks>
        /// <returns>True if thread identifier was created and the thread name was set.</returns>
        private bool TrySetThreadIdentifier(MediaPlayerSetupEventArgs e)
        {
            // Records the identifier and source type in the events log even when no dispatcher
            // exists and the thread name cannot be set.
            var identifier = this.CreateThreadIdentifier(e);
            this.threadEventsLog.Identifier = identifier;
            this.threadEventsLog.SourceType = e.SourceType;

            if (this.threadDispatcher != null)
            {
                this.threadDispatcher.Thread.Name = identifier;
                return true;
            }

            return false;
        }
        #region Play methods
        private void InitializeVideoLanguages()
        {
            List<AudioStreamInformation> audioLanguageSupport = new List<AudioStreamInformation>();
            bool isHD = false;
            try
            {
                // The duration is read as an unsigned number and taken as TimeSpan ticks, then
                // reported to the owner on every timer tick.
                var durationLong = Convert.ToUInt64(this.neMFSource.GetFileInfo(NeMF.NeMFMediaInfoKey.FIK_Duration),
                                              CultureInfo.InvariantCulture);
                this.duration = new TimeSpan((long)durationLong);
                uint sb = Convert.ToUInt32(neMFSource.GetFileInfo(NeMF.NeMFMediaInfoKey.FIK_AudioStreamCount),
                                              CultureInfo.InvariantCulture);
                // Builds one entry per audio stream, in stream order, so a list index matches the
                // stream number passed to SelectVideoLanguage.
                for (uint ii = 0; ii < sb; ++ii)
                {
                    AudioStreamInformation streamInfo = new AudioStreamInformation();
                    string audioLanguage = Convert.ToString(neMFSource.GetAudioStreamInfo(ii,NeMF.NeMFMediaInfoKey.ASIK_Language), CultureInfo.InvariantCulture);

                    if (!audioLanguage.IsNullOrEmpty())
                    {
                        streamInfo.AudioLanguage = audioLanguage;
                    }
                    else
                    {
                        // The stored default name is a format string given the 1-based stream
                        // number; with a format of "Audio {0}", the second stream without a
                        // language becomes "Audio 2".
                        streamInfo.AudioLanguage = String.Format(CultureInfo.InvariantCulture, this.defaultAudioTrackName, ii + 1);
                    }

                    // A stream counts as HD audio when its name contains "HD", compared
                    // case-sensitively.
                    isHD = Convert.ToString(neMFSource.GetAudioStreamInfo(ii, NeMF.NeMFMediaInfoKey.ASIK_Name),CultureInfo.InvariantCulture).Contains("HD");
                    if (isHD)
                    {
                        streamInfo.IsHDAudio = true;
                    }
                    else
                    {
                        streamInfo.IsHDAudio = false;
                    }

                    audioLanguageSupport.Add(streamInfo);
                }

                // The first non-HD stream is selected on the dispatcher; if every stream is HD, or
                // there are none, no stream is selected, and any exception skips reporting the
                // list to the owner.
                var index = audioLanguageSupport.FindIndex(item =>!item.IsHDAudio);
                if (index >= 0)
                {
                    SelectVideoLanguage(index);
                }

                this.owner.SetVideoLanguages(this, audioLanguageSupport);
            }
            catch (Exception)
            {

            }
        }
        private int mainSubtitleCount = 0;

        public void OffsetSubtitle(int delayTime)
        {
        }

        public bool LoadExternalSubpictures(string mediaPath, bool isInit)
        {
            return false;
        }

        public void ParserSubtitles(bool isInit)
        {
        }

        public void SelectSubtitle(int index)
        {

        }

        public void SetNoSubtitle()
        {

        }
        /// <summary>
        /// Sets initial replay position and (optionally) start the playback.
        /// </summary>
        /// <param name="startPosition">start position</param>
        private void SetStartPosition(TimeSpan startPosition)
        {
            // Seeking is enabled for the owner in every case, but a zero start position causes no
            // seek; 90 s becomes a seek to 900,000,000 ticks.
            this.owner.SetCanSeek(this, true);

            if (startPosition.TotalSeconds != 0.0)
            {
                this.neMFPlayer.Seek((ulong)startPosition.Ticks);
            }
        }

        /// <summary>
        /// Do nothing for nemfplayer
        /// </summary>
        /// <param name="track"></param>
        public void SetCurrentTrack(int track)
        {
        }

        #endregion Play methods

        /// <summary>
        /// This method calls the Play method of the underlying media.
        /// </summary>
        private void StartPlayback()
        {
            // Records the time of the Play call in the events log before starting the player.
            this.threadEventsLog.PlayCalled = DateTime.Now;

            this.neMFPlayer.Play();
        }

        private string CreateThreadIdentifier()
        {
            return this.GetHashCode().ToString(CultureInfo.InvariantCulture);
        }

        private string CreateThreadIdentifier(MediaPlayerSetupEventArgs e)
        {
            // Without a SourceType the identifier is only the hash code; otherwise the file name
            // is appended, for example "12345678 - File - movie.mkv".
            if (!CheckSetupArgs(e))
            {
                return this.CreateThreadIdentifier();
            }

            var source = "Unknown source";
            source = this.GetHashCode() + " - File - ";
            var file = e.Source as Uri;
            if (file != null)
            {
                // AbsolutePath keeps URI escaping, so a file named "my movie.mkv" appears as
                // "my%20movie.mkv".
                source += Path.GetFileName(file.AbsolutePath);
            }

            return source;
        }

        private static bool CheckSetupArgs(MediaPlayerSetupEventArgs args)
        {
            return !String.IsNullOrEmpty(args.SourceType);
        }

        private void updateTimer_Tick(object sender, EventArgs e)
        {
            // A null dispatcher means BeginDispose or Reset has run, so the timer stops itself
            // instead of touching a released player.
            if (this.threadDispatcher == null)
            {
                this.updateTimer.Stop();
                return;
            }

            this.threadEventsLog.LastTimerLoop = DateTime.Now;

            // The order matters: a pending seek is applied before position is read and queued
            // actions run, then speed, then at most one resize; exceptions are traced so the timer
            // keeps running.
            try
            {
                this.UpdatePosition();
                this.UpdateSpeed();
                if (this.displayArea != null)
                {
                    // Applies the stored size and clears it, so the resize happens once per
                    // SetDisplayArea or Setup call.
                    this.neMFPlayer.Resize((uint)(Convert.ToUInt32(this.displayArea.Value.Width)), (uint)(Convert.ToUInt32(this.displayArea.Value.Height)));
                    this.displayArea = null;
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        private void UpdatePosition()
        {
            try
            {
                // Set new position if it has been changed
                if (this.seekingPosition != null)
                {
                    // The request is cleared only after Seek returns, so a seek that throws stays
                    // pending and is tried again on the next tick.
                    this.neMFPlayer.Seek((ulong)this.seekingPosition.Value.Ticks);
                    this.seekingPosition = null;
                }
                this.threadEventsLog.LastPositionUpdate = DateTime.Now;
                this.owner.SetDuration(this, this.duration);
                NeMF.PlayerState state = this.neMFPlayer.GetState();
                // Position is reported except while Stopped or Opening, so the owner keeps the
                // last value during those states.
                if (state != NeMF.PlayerState.PS_Stopped && state != NeMF.PlayerState.PS_Opening)
                    {
                        this.owner.SetPosition(this, TimeSpan.FromTicks((long)(neMFPlayer.GetCurrentPosition())));
                    }

                // Queued actions run only after the seek above, so they see the new position. Each
                // action is removed from the queue before it runs, so one that throws is not run
                // again.
                if (this.postUpdatePositionActionQueue.Count > 0)
                {
                    // If an action throws, the catch below ends the loop and the remaining actions
                    // stay queued until the next tick.
                    while (this.postUpdatePositionActionQueue.Count > 0)
                    {
                        var action = this.postUpdatePositionActionQueue.Dequeue();
                        action();
                    }
                    this.postUpdatePositionActionQueue.Clear();
                }
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch (Exception)
            {
               
            }
        }

        private void UpdateSpeed()
        {
            if (this.requestedSpeed != null)
            {
                // The rate goes to the player before the owner is told; if SetRate throws, the
                // request is not cleared and is retried on the next tick.
                double speed = (double)this.requestedSpeed;
                this.neMFPlayer.SetRate((float)speed);
                this.owner.SetSpeed(this, speed);
            }
            this.requestedSpeed = null;
        }

        public void BeginPlayAgain()
        {
            BeginInvoke(new Action(() =>
            {
                try
                {
                    // Queued from OnPlaybackStateChanged when a finished file is to be repeated;
                    // it seeks to zero and plays again, tracing any failure.
                    neMFPlayer.Seek(0);
                    neMFPlayer.Play();
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }));
        }

        public EventWaitHandle BeginDispose()
        {
            // The disposed flag also makes a Setup that is waiting on an offline file return
            // early.
            this.threadEventsLog.BeginDisposeCalled = DateTime.Now;
            this.disposed = true;
            // Interlocked.Exchange lets only one caller take the dispatcher, so only one caller
            // queues the disposal; the returned handle is set once DisposePlayback has finished on
            // the playback thread.
            var dispatcher = Interlocked.Exchange(ref this.threadDispatcher, null);
            if (dispatcher != null)
            {
                var waitHandle = new ManualResetEvent(false);
                dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)
                                                                   (() =>
                                                                    {
                                                                        this.DisposePlayback();
                                                                        waitHandle.Set();
                                                                    }));
                return waitHandle;
            }

            // When no dispatcher was taken, stopEvent is disposed right away and null is returned,
            // so there is nothing to wait for.
            this.stopEvent.Dispose();
            this.stopEvent = null;

            return null;
        }

        /// <summary>
        /// Disposes the current media playback object.
        /// </summary>
        private void DisposePlayback()
        {
            // Stops, then releases the COM objects, then asks the dispatcher to shut down. That
            // makes Run return and ShutdownFinished fire, which has the owner clear the surface.
            this.PlaybackStop();
            this.ReleaseAllPlaybackResources();

            // ApplicationIdle priority lets work already queued at higher priority run before the
            // loop ends.
            Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.ApplicationIdle);
        }

        private void PlaybackStop()
        {
            this.threadEventsLog.StopCallStarted = DateTime.Now;

            try
            {
                // Resetting stopEvent makes a Setup on another thread wait until this stop and
                // shutdown are complete.
                if (this.stopEvent != null)
                {
                    this.stopEvent.Reset();
                }
                int wait_count = 0;
                NeMF.PlayerState state = this.neMFPlayer.GetState();
                // Only a playing or paused player is stopped; it is then polled at most ten times
                // with 300 ms sleeps, about 3 s, and shut down whether or not PS_Stopped was
                // reached.
                if (state == NeMF.PlayerState.PS_Playing || state == NeMF.PlayerState.PS_Paused)
                {
                    this.neMFPlayer.Stop();
                    state = this.neMFPlayer.GetState();
                    while (state != NeMF.PlayerState.PS_Stopped && wait_count < 10)
                    {
                        state = this.neMFPlayer.GetState();
                        wait_count++;
                        Thread.Sleep(300);
                    }
                }
                this.ShutdownMFPlayer();
                if (this.stopEvent != null)
                {
                    // Signalled only after ShutdownMFPlayer returns; if an exception is thrown
                    // before this, StopFailed is recorded and the event is not set.
                    this.stopEvent.Set();
                }
            }
            catch (Exception ex)
            {
                this.threadEventsLog.StopFailed = DateTime.Now;
                MHStackTrace.Instance.Trace(ex);
            }
        }

        private void ShutdownMFPlayer()
        {
            if (this.neMFPlayer != null)
            {
                // After Shutdown, the state is polled up to ten times at 300 ms, about 3 s, for
                // PS_NA, and the method returns either way.
                this.neMFPlayer.Shutdown();
                NeMF.PlayerState state = this.neMFPlayer.GetState();
                int count = 0;
                if (state != NeMF.PlayerState.PS_NA && count < 10)
                {
                    for (; state != NeMF.PlayerState.PS_NA && count < 10; count++)
                    {
                        Thread.Sleep(300);
                        state = this.neMFPlayer.GetState();
                    }
                }
            }
        }

        /// <summary>
        /// Releases all playback resources, i.e. media playback and source.
        /// </summary>
        public void ReleaseAllPlaybackResources()
        {
            this.ReleaseMediaPlayback();

            this.ReleaseSource();
        }

        /// <summary>
        /// Releases the media playback (COM object).
        /// </summary>
        private void ReleaseMediaPlayback()
        {
            try
            {
                // The player is shut down once more before its COM reference is released, and both
                // fields are null afterwards, so later calls that use them fail until new objects
                // exist.
                this.ShutdownMFPlayer();
                if (Marshal.IsComObject(this.neMFPlayer))
                    Marshal.ReleaseComObject(this.neMFPlayer);
                this.neMFPlayer = null;
                this.neMFSource.Shutdown();
                if (Marshal.IsComObject(this.neMFSource))
                    Marshal.ReleaseComObject(this.neMFSource);
                this.neMFSource = null;
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }

        /// <summary>
        /// Releases session resources by call ReleaseCom for each media resource.
        /// </summary>
        private void ReleaseSource()
        {
            try
            {
                // A disposable source is disposed, otherwise a COM source is released; the field
                // is cleared either way so the cleanup runs at most once per object.
                if (this.sourceToCleanup != null)
                {
                    var disposableSource = this.sourceToCleanup as IDisposable;
                    if (disposableSource != null)
                    {
                        disposableSource.Dispose();
                    }
                    else if (Marshal.IsComObject(this.sourceToCleanup))
                    {
                        Marshal.ReleaseComObject(this.sourceToCleanup);
                    }
                    this.sourceToCleanup = null;
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }

        public EventWaitHandle Reset()
        {
            // Works like BeginDispose but only stops the player and ends the dispatcher loop; the
            // COM objects and stopEvent are kept, and the handle is set after PlaybackStop has
            // run.
            this.threadEventsLog.BeginDisposeCalled = DateTime.Now;
            this.disposed = true;
            var dispatcher = Interlocked.Exchange(ref this.threadDispatcher, null);
            if (dispatcher != null)
            {
                var waitHandle = new ManualResetEvent(false);
                dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)
                                                                   (() =>
                                                                   {
                                                                       PlaybackStop();
                                                                       Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.ApplicationIdle);
                                                                       waitHandle.Set();
                                                                   }));
                return waitHandle;
            }

            return null;
        }
        #endregion

        #region IDisposable Implementation

        public void Dispose()
        {
            // Starts disposal without waiting for the returned handle; suppressing finalization is
            // harmless here because no finalizer is declared.
            this.BeginDispose();
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
