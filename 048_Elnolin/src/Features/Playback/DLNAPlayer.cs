using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;

using Elnolin.DataModel;
using Elnolin.Helper;
using Elnolin.Plugins.DLNA.Helper;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Properties;

using PlaybackLibrary;

using NEE;

using CurrentUriChangedEventArgs = MediaController.PlayTo.DLNACurrentUriChangedEventArgs;
using IPlayToDeviceController = MediaController.PlayTo.IPlayToDeviceController;
using IPlayToDeviceItem = MediaController.PlayTo.IPlayToDeviceItem;
using IPlayToDeviceState = MediaController.PlayTo.IPlayToDeviceState;
using PlaybackStateEventArgs = MediaController.PlayTo.DLNAPlaybackStateEventArgs;
using PlayToErrorEventArgs = MediaController.PlayTo.DLNAPlayToErrorEventArgs;
using PlayToControllerActionType = MediaController.PlayTo.DLNAControllerActionType;
using Ellemex.Library.Helper;
using Ellemex.MediaLibrary;
using Ellemex.License;
using Ellemex.Framework.SmmBasics.Helper;
using Ellemex.Framework.PlatformHelper;
using Ellemex.TM.Metadata;
using Ellemex.VidShared.Types;

namespace Elnolin.Features.Playback
{
    /// <summary>
    /// Plays media on a DLNA device by sending player commands to the device controller.
    /// </summary>
    /// <remarks>Uses the ControlCommands/ControlQueue pattern to achive thread safety for players and their addressees. See the command clsses for implementations of each interface function.</remarks>
    /// <seealso cref="PlayerCommandQueue"/> <seealso cref="PlayPauseCommand"/> <seealso cref="PlayUriCommand"/>  <seealso cref="PlayPlaylistCommand"/> <seealso cref="PlayTimelineCommand"/> <seealso cref="PreviousCommand"/>  <seealso cref="NextCommand"/> <seealso cref="SetPlayModeCommand"/>  <seealso cref="SetSpeedCommand"/>  <seealso cref="SetMuteCommand"/>  <seealso cref="SetVolumeCommand"/>  <seealso cref="SeekCommand"/>  <seealso cref="StopCommand"/>
    internal sealed class DLNAPlayer : System.Windows.Threading.DispatcherObject, INotifyPropertyChanged, IPlayer, IDisposable
    {
        #region Fields

        internal const double DefaultSpeed = 1;

        private IEnumerable<IUIMediaItem> items;
        private int startIndex;
        private bool isActive;
        /// <summary>
        /// The player that most recently started playback on any device. Dispose stops the device
        /// only for this player, and Activate stops it when playback starts on a different device.
        /// </summary>
        private static DLNAPlayer lastPlayer = null;
        #endregion

        #region Factory Methods

        internal static DLNAPlayer CreatePlayer(IPlayToDeviceItem deviceItem, IPlayToDeviceController deviceController, GenericPlaybackController parent)
        {
            CheckPlayers();

            if (deviceItem == null)
            {
                throw new ArgumentNullException("deviceItem");
            }

            if (deviceController == null)
            {
                throw new ArgumentNullException("deviceController");
            }

            DLNAPlayer newPlayer = new DLNAPlayer(deviceItem, deviceController, parent);
            // Only registered players appear in LivingObjects, which Activate scans to keep one
            // player active. The constructor is private, so every player comes through here.
            lifetimeSurveyor.AddCreated(newPlayer);
            return newPlayer;
        }

        #endregion

        #region Construction Methods


        /// <summary>
        /// Constructs a new DLNA player object. 
        /// </summary>
        /// <param name="deviceItem">The device item the object shall target.</param>
        /// <param name="deviceController">The device controller the object shall use.</param>
        private DLNAPlayer(IPlayToDeviceItem deviceItem, IPlayToDeviceController deviceController, GenericPlaybackController parent)
        {
            this.parent = parent != null ? parent : null;
            this.playToDeviceItem = deviceItem;
            this.playToDeviceController = deviceController != null ? deviceController : new MediaController.PlayTo.DeadDummyPlayToController();
            // The name is read through a lambda, so the queue sees the current playToDeviceItem
            // each time it asks, not a copy taken now.
            this.playerCommands = new PlayerCommandQueue(deviceController, () => { return playToDeviceItem.Name; });
            // Subscribing to the controller is queued as the first command, so it runs on the
            // queue in order before any play or stop command queued later.
            this.playerCommands.Enqueue(new SetHandlersCommand(this));
        }

        #endregion

        #region IPlayer Members

        /// <summary>
        /// Initalizes the event handlers of the controller. Call after inserting the new controller into the player if you have changed the controller.
        /// </summary>
        internal void InitHandlers(IPlayToDeviceController deviceController)
        {
            if (deviceController != null)
            {
                deviceController.PlaybackStateChanged += this.deviceController_playbackStateChanged;
                deviceController.CurrentUriChanged += this.deviceController_currentUriChanged;
                deviceController.ErrorHappened += this.deviceController_errorHandler;
                deviceController.AutoDetectPlayedAgain += this.deviceController_AutoDetectPlayedAgain;
            }
        }

        private void deviceController_AutoDetectPlayedAgain(object sender, EventArgs e)
        {
            // A repeated auto-detect play restarts the timing of the last fresh play command that
            // the stop reports are checked against.
            this.playerCommands.LastPlayFreshCommand.ResetTime();
        }



        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            CheckPlayers();
        }

        ~DLNAPlayer()
        {
            // Simply call Dispose(false).
            Dispose(false);
            CheckPlayers();
        }

        /// <summary>
        /// Does nothing when called from the finalizer, because the work touches other objects.
        /// Also does nothing when the controller is already the dead dummy, which makes a second
        /// Dispose a no-op.
        /// </summary>
        private void Dispose(bool disposing)
        {

            var controller = (playToDeviceController.GetType() == typeof(MediaController.PlayTo.DeadDummyPlayToController)) ? null : playToDeviceController;
            if (disposing && controller != null)
            {
                parent = null;
                // Handlers are removed before the stop below, so state events caused by that stop
                // no longer reach this player.
                controller.PlaybackStateChanged -= this.deviceController_playbackStateChanged;
                controller.CurrentUriChanged -= this.deviceController_currentUriChanged;
                controller.ErrorHappened -= this.deviceController_errorHandler;
                controller.AutoDetectPlayedAgain -= this.deviceController_AutoDetectPlayedAgain;

                // Only the last player to start playback stops the device, so disposing an older
                // player does not end what a newer one started.
                if (lastPlayer == this)
                { //force stoped the playing
                    Stop(true, false);
                }
                // Blocks the disposing thread for up to 30 seconds so that queued commands,
                // including the stop, still run against the real controller. The controller is
                // swapped and the queue stopped only after this.
                playerCommands.WaitUntilEmpty(TimeSpan.FromSeconds(30));
                this.playToDeviceController = new MediaController.PlayTo.DeadDummyPlayToController();
                playerCommands.Stop();
                lifetimeSurveyor.NotifyObjectDisposed();
            }
        }


        /// <summary>
        /// Gets the set of playback speeds the device supports.
        /// </summary>
        public IEnumerable<double> AvailableSpeeds
        {
            get
            {
                return deviceState.SupportedSpeeds;
            }
        }

        /// <summary>
        /// Checks, whether the IPlayerController shall built the cycle of playback speeds from the value returned by AvailableSpeeds.
        /// </summary> 
        public bool ShallUsePlayerSpeedsAsSpeedCycle
        {
            get { return true; }
        }

        /// <summary>
        /// Cancels the frame stepping mode.
        /// </summary>
        public void CancelFrameStepping()
        {
            // Not supported.
        }

        /// <summary>
        /// lastRequestedSpeed is what the caller asked for. speed is what the device last reported
        /// and changes only in the playback state handler.
        /// </summary>
        private double lastRequestedSpeed = DefaultSpeed;
        private double speed = DefaultSpeed;

        /// <summary>
        /// Gets the last requested speed.
        /// </summary>
        public double LastRequestedSpeed
        {
            get
            {
                return lastRequestedSpeed;
            }

            private set
            {
                // Raises PropertyChanged only on a real change, judged with the tolerance of
                // AreSpeedsDifferent.
                if (AreSpeedsDifferent(lastRequestedSpeed, value))
                {
                    lastRequestedSpeed = value;
                    ReportPropertyChanged("LastRequestedSpeed");
                }
            }
        }

        /// <summary>
        /// Gets the current speed multiplier.
        /// </summary>
        public double Speed
        {
            get
            {
                return speed;
            }

            private set
            {
                if (AreSpeedsDifferent(speed, value))
                {
                    speed = value;
                    ReportPropertyChanged("Speed");
                }
            }
        }

        

        /// <summary>
        /// Compares two double values and returns true, if they are not equal.
        /// </summary>
        internal static bool AreSpeedsDifferent(double speed1, double speed2)
        {
            // Uses a tolerance of 1e-05 instead of exact equality. For example, 1.0 and 1.000001
            // count as equal, while 1.0 and 1.5 differ.
            return Math.Abs(speed1 - speed2) > 1e-05;
        }

        /// <summary>
        /// Checks whether the renderer supports frame stepping backward.
        /// </summary> 
        public bool CanFrameStepBackward
        {
            get { return false; }
        }

        /// <summary>
        /// Checks whether the renderer supports frame stepping forward.
        /// </summary> 
        public bool CanFrameStepForward
        {
            get { return false; }
        }

        /// <summary>
        /// Checks whether the renderer supports video rotation.
        /// </summary> 
        public bool CanRotateVideo
        {
            get { return false; }
        }

        /// <summary>
        /// Checks whether the renderer supports seeking (jump forth and back).
        /// </summary> 
        public bool CanSeek
        {
            get
            {
                return deviceState.CanSeek;
            }
        }

        /// <summary>
        /// Checks whether the player can be paused for seeking.
        /// </summary> 
        public bool CanPauseForSeeking
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the index of the current track
        /// </summary>
        public int CurrentTrack
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Sets the received display area. 
        /// </summary> 
        public Size DisplayArea
        {
            get
            {
                return Size.Empty;
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        // The cached media length.
        private TimeSpan duration = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Gets the total duration of the media.
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                return duration;
            }

            private set
            {
                // Clamps to at least one second so the duration can serve as a divisor. A device
                // report of 0 or 500 ms becomes 1 s, and the property raises no change event for
                // it.
                if (value <= TimeSpan.FromSeconds(1))
                {
                    value = TimeSpan.FromSeconds(1);
                }

                if (duration != value)
                {
                    duration = value;
                    ReportPropertyChanged("Duration");
                }
            }
        }

        /// <summary>
        /// Gets the frame rate of the underlying media.
        /// </summary>
        public double FrameRate
        {
            get { return 0; }
        }

        /// <summary>
        /// Jumps one frame backward. 
        /// </summary>
        public void FrameStepBackward()
        {
            // Jumping frame wise is not supported.
        }

        /// <summary>
        /// Jumps one frame forward. 
        /// </summary>
        public void FrameStepForward()
        {
            // Jumping frame wise is not supported.
        }

        /// <summary>
        /// Increases the current position by the specified time. May be negative to go back.
        /// </summary>
        public void IncreasePositionBy(TimeSpan time)
        {
            // Increasing is not supported.
        }

        /// <summary>
        /// Gets or sets the value that indicates wheter the repeating is active or not.
        /// This is set per player, as each player can have different settings.
        /// </summary>
        public bool IsRepeatActive { get; set; }

        /// <summary>
        /// Checks whether the video is currently rotated by 90, 180 or 270 degree.
        /// </summary> 
        public bool IsVideoRotated
        {
            get { return false; }
        }

        /// <summary>
        /// Requests a pause on the player.
        /// </summary>
        public void Pause()
        {
            EnqueuePlayerCommand(new PlayPauseCommand(new DeviceState(this.deviceState), this, false));

        }


        public void PlayPlaylist(IEnumerable<IUIMediaItem> mediaItems, Int32 index)
        {
            // Select never returns null, so only the Any check matters. With an empty list the
            // player is not activated, yet it still becomes lastPlayer and the command is still
            // queued.
            var uris = mediaItems.Select(mi => mi.Uri);
            if (uris != null && uris.Any())
            {
                this.Activate(true);
            }
            lastPlayer = this;
            EnqueuePlayerCommand(new PlayPlaylistCommand(uris, index, mediaItems));

        }


        public void PlayPlaylistItem(Int32 index)
        {
            // Does not activate the player or set lastPlayer. It relies on an earlier playlist
            // start.
            EnqueuePlayerCommand(new PlayPlaylistCommand(index));
        }

        // Use this method instead of PlayTimeline() when the device is paused and you want to play it.
        public void Play()
        {
            this.Activate(true);
            lastPlayer = this;
            this.EnqueuePlayerCommand(new PlayPauseCommand(new DeviceState(this.deviceState), this, true));
        }
        public void Play(Uri mediaUri)
        {
            this.Play(mediaUri, TimeSpan.Zero);
        }

        public void Play(Uri mediaUri, TimeSpan startPosition)
        {
            Play(mediaUri, startPosition, false);
        }

        public void Play(Uri mediaUri, TimeSpan startPosition, bool isPaused)
        {
            Play(mediaUri, startPosition, isPaused, 0, false, false, false, default(NeMF.HDRMetaData), false, false);
        }

        /// <summary>
        /// Only the URI, start position and pause flag reach the device. The video, HDR and upscale
        /// arguments are ignored.
        /// </summary>
        public void Play(Uri mediaUri, TimeSpan startPosition, bool isPaused, int videoRotation, bool isHighDefinitionUpscaleEnabled, bool isFrameRateOptimizationEnabled, bool isAutoColorEnabled, NeMF.HDRMetaData hDRMetaData, bool isHDR = false, bool isPlaybackWithSuperResolution = false)
        {
            // Activation happens before the command is queued, so other players on the same device
            // are already stopped when this command runs.
            SetPlaySate(startPosition);
            EnqueuePlayerCommand(new PlayUriCommand(mediaUri, startPosition, isPaused, items, startIndex));
            // Consumes the playlist stored by SetPlaylist, so a later Play without a new
            // SetPlaylist sends no stale items.
            items = null;
            startIndex = 0;

            DLNAStreamHelper.IsAutoDetectPlayingAgain = false;
            Trace.TraceInformation("Playing autodetect again false");
        }

        public void SetPlaylist(IEnumerable<IUIMediaItem> mediaItems, Int32 index)
        {
            this.items = mediaItems;
            this.startIndex = index;
        }

        /// <summary>
        /// Position and Duration are reset only for a start from zero. A resume keeps the last
        /// known values until the device reports new ones. The speed is always requested back to 1.
        /// </summary>
        public void SetPlaySate(TimeSpan startPosition)
        {
            this.State = MediaPlayerState.Loading;
            if (startPosition == TimeSpan.Zero)
            {
                Position = TimeSpan.FromSeconds(0);
                Duration = TimeSpan.FromSeconds(1);
            }

            Activate(true);
            lastPlayer = this;
            RequestSpeed(DefaultSpeed);
        }

        private void EnqueuePlayerCommand(ControllerCommand<IPlayToDeviceController> command)
        {
            playerCommands.Enqueue(command);
        }

        public void Next()
        {
            // Next, Previous and SetPlayMode are silently ignored unless the current device type
            // is a mobile receiver and an M3U playlist is in use.
            if (DLNAStreamHelper.IsMobileReceiver(CommonSettings.Instance.DLNACurrentDeviceType) && CommonSettings.Instance.IsM3UPlaylist)
            {

                EnqueuePlayerCommand(new NextCommand());
            }
        }

        public void Previous()
        {
            if (DLNAStreamHelper.IsMobileReceiver(CommonSettings.Instance.DLNACurrentDeviceType) && CommonSettings.Instance.IsM3UPlaylist) 
            {

                EnqueuePlayerCommand(new PreviousCommand());
            }
        }

        public void SetPlayMode(String playMode)
        {
            if (DLNAStreamHelper.IsMobileReceiver(CommonSettings.Instance.DLNACurrentDeviceType) && CommonSettings.Instance.IsM3UPlaylist)
            {

                EnqueuePlayerCommand(new SetPlayModeCommand(playMode));
            }
        }

        private void SetActivation(MediaPlayerState newState)
        {
            if (newState == MediaPlayerState.Terminated)
            {
                Activate(false);
            }
        }

        private void StopParentAndWait()
        {
            GenericPlaybackController parent = this.parent;
            if (parent != null)
            {
                parent.StopAndWait();
            }
        }

        /// <summary>
        /// Enforces that at most one player is active. Every other active player is deactivated,
        /// whatever its device. A player on the same device also has its parent stopped, and this
        /// player shows Loading meanwhile. The last player on a different device has its device
        /// stopped, which blocks the calling thread.
        /// </summary>
        private void Activate(bool newIsActive)
        {
            if (newIsActive)
            {
                var groups = lifetimeSurveyor.LivingObjects.GroupBy(k => k.playToDeviceItem);

                int activeCount = 0;
                foreach (var group in groups)
                {
                    bool deviceStopped = false;
                    foreach (var player in group)
                    {
                        if (player != null && player != this)
                        {

                            if (player.IsActive)
                            {
                                if (player.playToDeviceItem.Equals(playToDeviceItem))
                                {
                                    // gracefully stop all parents
                                    player.StopParentAndWait();
                                    // Keeps Playing untouched, so a player that is already running
                                    // does not fall back to Loading.
                                    if (this.State != MediaPlayerState.Loading && this.State != MediaPlayerState.Playing)
                                    {
                                        this.State = MediaPlayerState.Loading;
                                    }
                                }
                                player.IsActive = false;
                            }

                            // Blocks until the player has stopped, at most 5 seconds.
                            if (!player.playToDeviceItem.Equals(playToDeviceItem) && !deviceStopped && player == DLNAPlayer.lastPlayer) 
                            {
                                var waitHandle = player.Stop(false, false);
                                deviceStopped = (waitHandle != null);
                                if (waitHandle != null)
                                {
                                    WaitHandle.WaitAny(new WaitHandle[] { waitHandle }, TimeSpan.FromSeconds(5.0));
                                }
                            }

                        }

                        if (player != null && player.IsActive)
                        {
                            activeCount++;
                        }
                    }

                }

            }


            // IsActive is set only after the other players are stopped, so TimeOfActivation comes
            // after their stop. Later events from before that moment are then dropped.
            IsActive = newIsActive;
        }

        /// <summary>
        /// Counts the active DLNAPlayer objects.
        /// </summary>
        private static void CheckPlayers()
        {
            int activeCount = 0;

            foreach (DLNAPlayer player in lifetimeSurveyor.LivingObjects)
            {
                if (player != null && player.IsActive)
                {
                    ++activeCount;
                }
            }
        }

        internal bool IsActive
        {
            get
            {
                return isActive;
            }

            // TimeOfActivation is refreshed only on a change from false to true. Calling
            // Activate(true) on a player that is already active keeps the older timestamp.
            set
            {
                if (isActive != value)
                {
                    isActive = value;
                    if (isActive)
                    {
                        TimeOfActivation = DateTime.Now;
                    }
                }
            }
        }


        private DateTime TimeOfActivation  // cache
        {
            get;
            set;
        }



        /// <summary>
        /// Occurs if an error happened during playback.
        /// </summary>
        public event EventHandler<PlaybackFailedEventArgs> PlaybackFailed;

        /// <summary>
        /// Occurs when a property has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Occurs when a new file is playing.
        /// </summary>
        public event EventHandler<CurrentUriChangedEventArgs> CurrentUriChanged;

        /// <summary>
        /// Occurs when the subtitle offset changes.
        /// </summary>
        public event EventHandler<EventArgs> OffsetSubtitleEvent;


        #endregion

        #region IPlayer members

        #region Implicit start methods

        /// <summary>
        /// Requests a timeline playback to the renderer (which is used for renderer selection).
        /// </summary>
        /// <overloads>Requests a timeline playback to the renderer, used in for renderer selection.</overloads>
        public void PlayTimeline()
        {
            this.PlayTimeline(TimeSpan.Zero);
        }
        /// <summary>
        /// Like the standard PlayTimeline method, except that you can specify the first playback position.
        /// </summary>
        public void PlayTimeline(TimeSpan startPosition)
        {
            // Start a new session unless the session is paused.
            this.PlayTimeline(startPosition, this.state != MediaPlayerState.Paused);
        }

        /// <summary>
        /// Without the PlayToSlideshow license nothing is queued and PlaybackFailed is raised at
        /// once. A paused session is resumed through Play instead of being set up again.
        /// </summary>
        private void PlayTimeline(TimeSpan startPosition, Boolean isNew)
        {
            if (LicenseHelper.GetLimitation(LicenseLimitationId.PlayToSlideshow, GetLimitation_Flag.Evaluate))
            {
                if (isNew)
                {
                    this.State = MediaPlayerState.Loading;

                    this.Activate(true);
                    lastPlayer = this;

                    this.RequestSpeed(DefaultSpeed);

                    EnqueuePlayerCommand(new PlayTimelineCommand(Setup, startPosition));
                }
                else
                {
                    this.Play();
                }
            }
            else
            {
                PlaybackFailed(this, new PlaybackFailedEventArgs(PlaybackError.PlaybackNeedsPlayToSlideshowLicense));
            }
        }
        #endregion

        #region Implicit main state methods

        private MediaPlayerState state;

        // The current playing time.
        private TimeSpan position;

        /// <summary>
        /// Gets or sets the current playing position.
        /// </summary>
        public TimeSpan Position
        {
            get
            {
                return position;
            }

            set
            {
                if (position != value)
                {
                    position = value;
                    ReportPropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// Gets the current rendering mode of the player.
        /// </summary>
        public String RenderingMode
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Gets the list of available rendering modes of the renderer.
        /// </summary>
        public IEnumerable<String> RenderingModes
        {
            get { return new List<String>(); }
        }

        /// <summary>
        /// Gets the rendering surface.
        /// </summary> 
        public System.Windows.Media.ImageSource RenderingSurfaceSource
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Requests a the speed from the device. Async, Implicit state change (method plus property).
        /// </summary>
        public void RequestSpeed(Double newSpeed)
        {
            // The request is always recorded, but it is sent only if the device can change speed
            // and the value differs from the reported Speed. Requesting the speed already reported
            // sends nothing.
            LastRequestedSpeed = newSpeed;
            if (deviceState.CanSetSpeed && AreSpeedsDifferent(this.Speed, newSpeed))
            {
                EnqueuePlayerCommand(new SetSpeedCommand(newSpeed));
            }
        }

        /// <summary>
        /// Rotates the video by 90, 180 or 270 degree.
        /// </summary>
        public void RotateVideo(Boolean clockwise)
        {
            // Rotation of the video is not supported.
        }

        /// <summary>
        /// Seeks to the given media position.
        /// </summary>
        public void Seek(TimeSpan newPosition)
        {
            // Update position.
            this.Position = newPosition;

            // The position is updated at once even when the device cannot seek. While a seek is
            // pending, IsSeeking keeps device reports from overwriting it.
            if (this.CanSeek)
            {
                SeekCommand command = new SeekCommand(newPosition);
                EnqueuePlayerCommand(command);

            }
        }

        /// <summary>
        /// Chooses a track from an arbitrary track list. 
        /// </summary> 
        public void SelectTrack(Int32 index)
        {
            // Chosing a track is not supported as the subtitles are not part of the media tracks yet.
        }

        /// <summary>
        /// Sets the audio output mode of the player. Clients can choose a custom audio advice based on audio mode. Implicit state change method.
        /// </summary>
        public void SetAudioOutputMode(AudioOutputMode mode)
        {
            // Customized audio output mode is not supported.
        }

        /// <summary>
        /// Sets the audio post processing of the renderer. Implicit state change method.
        /// </summary> 
        public void SetAudioPostProcessing(Boolean isDisabled)
        {
            // Audio post processing cannot be disabled.
        }

        /// <summary>
        /// Sets the auto color filter.
        /// </summary> 
        public void SetAutoColor(Boolean enabled)
        {
            // Auto color is not supported.
        }

        /// <summary>
        /// Sets the deinterlacing mode.
        /// </summary>
        public void SetDeinterlacingMode(String mode)
        {
            // Deinterlacing is not supported.
        }

        /// <summary>
        /// Sets the dynamic range control mode and level. Implicit state change method.
        /// </summary> 
        public void SetDynamicRangeControl(String mode, Int32 level)
        {
            // Dynamic range control is not supported.
        }

        /// <summary>
        /// Changes the hardware acceleration state of the renderer.
        /// </summary> 
        public void SetHardwareAcceleration(Boolean mode)
        {
            // Hardware acceleration is not supported.
        }

        /// <summary>
        /// Sets the high-definition upscale filter.
        /// </summary> 
        public void SetHighDefinitionUpscale(Boolean enabled)
        {
            // High definition upscaling is not supported.
        }

        /// <summary>
        /// Sets the index of the subtitle which should be rendered in the media.
        /// </summary> 
        public void SetSelectedSubtitle(Int32 index)
        {
            // Handling subtitles is not part of the IPlayer cause they are not handled within the renderer
        }

        /// <summary>
        /// Sets the delay of the subtitle.
        /// </summary> 
        public void OffsetSubtitle(Int32 delayTime)
        {
            // Handling subtitles is not part of the IPlayer nor the renderer.
        }

        /// <summary>
        /// Checks whether the file has any external subtitles.
        /// </summary> 
        public Boolean HasExternalSubtitles()
        {
            return false; // Handling subtitles is not part of the IPlayer nor the renderer.
        }

        /// <summary>
        /// Enables super resolution. Implicit state change method.
        /// </summary> 
        public void SetSuperResolution(Boolean isEnable)
        {
            // Super resolution is not supported.
        }

        /// <summary>
        /// Enables audio normalize. Implicit state change method.
        /// </summary> 
        public void SetAudioNormalize(Boolean isNormalize)
        {
            // Audio normalize is not supported
        }

        /// <summary>
        /// Executes after the player controller calls PlayTimeline and has all timeline videos as timeline-able MediaFiles and is ready to proceed with, e.g., video format setup.
        /// </summary>
        public event EventHandler<MediaPlayerSetupEventArgs> Setup;

        /// <summary>
        /// Sets the renderer which should be used to playback videos. It is recommended to let the system default renderer handle this task.
        /// </summary>
        public void SetVideoRenderer(String renderer)
        {
            // Choosing a video renderer is not supported.
        }

        /// <summary>
        /// Implicit value method.
        /// </summary>    
        public void SetVolume(Double value)
        {
            // Values above 1.0 are dropped without notice, and the Volume property is not
            // changed here. It follows device reports only.
            if (value <= 1.0)
            {
                EnqueuePlayerCommand(new SetVolumeCommand(value));
            }
        }

        /// <summary>
        /// Implicit value method.
        /// </summary>
        public void SetMute(Boolean value)
        {
            EnqueuePlayerCommand(new SetMuteCommand(value));
        }

        // Cache fields providing the states that we expose from DLNAPlayer to update the UI.

        private double volume;
        private bool isMuted;

        /// <summary>
        /// Gets or sets the current volume, quasi explicit state value.
        /// </summary>
        public double Volume
        {
            get
            {
                return volume;
            }

            set
            {
                if (value != volume)
                {
                    volume = value;
                    ReportPropertyChanged("Volume");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the audio is muted.
        /// </summary>
        public bool Mute
        {
            get
            {
                return isMuted;
            }

            set
            {
                if (isMuted != value)
                {
                    isMuted = value;
                    ReportPropertyChanged("Mute");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the volume can be changed or not.
        /// </summary>
        public bool CanSetVolume { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the device has a volume control or not.
        /// </summary>
        public bool HasVolume { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the audio can be muted or not.
        /// </summary>
        public bool CanMute { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the device has a mute control or not.
        /// </summary>
        public bool HasMute { get; set; }

        /// <summary>
        /// Sets the reference resolution of the renderer. Changes might be needed for the video renderer. Explicit state change.
        /// </summary> 
        public void SetReferenceResolution(Size size)
        {
            // Reference resolution cannot be set.
        }

        /// <summary>
        /// Sets the rendering mode of the player. Implicit state change method.
        /// </summary> 
        public void SetRenderingMode(String mode)
        {
            // Rendering mode cannot be changed.
        }

        /// <summary>
        /// Gets a value indicating whether the player supports super resolution.
        /// </summary>
        public bool IsSuperResolutionSupported { get; set; }

        /// <summary>
        /// Gets the current player state.
        /// </summary>
        public MediaPlayerState State
        {
            get
            {
                return state;
            }
            // SetActivation runs before the notification, so Terminated has already deactivated
            // the player when listeners see it.
            private set
            {
                if (state != value)
                {
                    MediaPlayerState oldState = state;
                    state = value;
                    SetActivation(state);
                    // A change from TerminateLimitation to Stopped is stored but not announced, so
                    // listeners keep showing the limitation state when the device then reports
                    // stopped.
                    if (oldState != MediaPlayerState.TerminateLimitation || state != MediaPlayerState.Stopped)
                    {
                        ReportPropertyChanged("State");
                    }
                }
            }
        }

        /// <summary>
        /// Requests a stop. Explicit state change. This method does not wait until Stopping completes. Position and duration may be updated eventually.
        /// </summary>
        /// <returns>A wait handle to wait for completion if you need. You should close the handle once done with it.</returns>

        public EventWaitHandle Stop()
        {
            // Position and Duration are reset at once, before the queued stop has run, so the UI
            // shows the reset immediately. The returned handle may be null.
            var waitHandle = Stop(false, true);
            this.Position = TimeSpan.FromSeconds(0);
            this.Duration = TimeSpan.FromSeconds(1);
            return waitHandle;
        }

        /// <summary>
        /// Returns null when no stop was queued. When already Stopped or Terminated, a stop is
        /// queued only if the queue accepts it through EnqueueIfActive. Passing this player makes
        /// the command depend on the player being active; passing null does not.
        /// </summary>
        private EventWaitHandle Stop(bool isDisposing, bool shallStopOnlyIfActive)
        {
            EventWaitHandle waitHandle = null;
            if (this.State != MediaPlayerState.Stopped && this.State != MediaPlayerState.Terminated)
            {
                waitHandle = new ManualResetEvent(false);
                EnqueuePlayerCommand(new StopCommand(isDisposing, waitHandle, shallStopOnlyIfActive ? this : null));
            }
            else
            {
                var tempWaitHandle = new ManualResetEvent(false);
                if (playerCommands.EnqueueIfActive(new StopCommand(isDisposing, tempWaitHandle, shallStopOnlyIfActive ? this : null)))
                {
                    waitHandle = tempWaitHandle;
                }
            }

            return waitHandle;
        }

        /// <summary>
        /// Gets the object that provides a list of subtitles for the current media stream.
        /// If this player does not support subtitles at all, it returns an empty list, which is faithful to the iface.
        /// </summary>
        public ObservableCollection<Object> Subtitles
        {
            get
            {
                return new ObservableCollection<Object>();
            }
        }

        /// <summary>
        /// Gets the type of the rendering target.
        /// </summary>
        public RenderingTargetType TargetType
        {
            get
            {
                return RenderingTargetType.DevicePlayToRenderer;
            }
        }

        /// <summary>
        /// Gets or sets the player window.
        /// </summary>
        public IntPtr TargetWindow
        {
            get
            {
                return IntPtr.Zero;
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        public bool IsBusy { get { return false; } }

        public void UpdateTimeline()
        {
        }
        #endregion

        #region NOT YET IMPLEMENTED!

        public ObservableCollection<PlayerSettingViewModel> VideoLanguages
        {
            get { return new ObservableCollection<PlayerSettingViewModel>(); }
        }

        #endregion

        #endregion

        #region Private methods

        private void ReportPropertyChanged(String propertyName)
        {
            // Setters run on device event threads. BeginInvoke moves the notification to this
            // object's dispatcher without waiting, and the handler list is read when the delegate
            // runs.
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                var localPropertyChanged = PropertyChanged;
                if (localPropertyChanged != null)
                {
                    localPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }));
        }

        private void deviceController_errorHandler(object sender, PlayToErrorEventArgs args)
        {
            // Any action other than Error ends the session: Terminated also deactivates the
            // player. Every error is recorded, including a null one, so LastErrorEventArgs can
            // read null afterwards.
            if (args != null && args.Action != null && args.Action.Type != PlayToControllerActionType.Error)
            {
                this.State = MediaPlayerState.Terminated;
            }
            LastErrorEventArgs = args;
        }

        private void deviceController_playbackStateChanged(object sender, PlaybackStateEventArgs args)
        {
            //* guard against events that may arrive too late.
            if (IsActive && args.TimeOfEvent > TimeOfActivation)  // On deactivation we want to forget about all errors and do not expose state events ever again.
            {
                // A limitation report is handled once: the flag is cleared and the state becomes
                // Stopped, whatever the event itself says.
                if (playToDeviceController != null && playToDeviceController.IsLimited)
                {
                    playToDeviceController.IsLimited = false;
                    this.State = MediaPlayerState.Stopped;
                }
                else if (playToDeviceController != null && playToDeviceController.IsTerminate)
                {
                    // The state is set before Stop is called, so Stop sees neither Stopped nor
                    // Terminated and always queues a stop. The flag is cleared so the next event
                    // does not repeat this.
                    this.State = MediaPlayerState.TerminateLimitation;
                    playToDeviceController.IsTerminate = false;
                    playerCommands.LastPlayFreshCommand.IsStarted = true;   // force stop, dosnot get state in advance of time up!

                    this.Stop(); // stop command added

                }
                else if (args.IsStopped)
                {
                    // While a license check runs, stop reports are dropped completely. The return
                    // also skips the device state, position, speed and volume updates below.
                    if (playToDeviceController != null && playToDeviceController.IsLicenseChecking)
                    {
                        return;
                    }
                    // A stop that arrives while playing and inside the waiting time of the last
                    // fresh play counts as the limitation ending playback. A stop during startup
                    // shows Loading instead of Stopped.
                    if (this.State == MediaPlayerState.Playing && playerCommands.LastPlayFreshCommand.IsInWaitingStopTime())
                    {
                        this.State = MediaPlayerState.TerminateLimitation;
                    }
                    else if (playerCommands.LastPlayFreshCommand.IsStarting(args.State, playToDeviceController))
                    {
                        this.State = MediaPlayerState.Loading;
                    }
                    else
                    {
                        State = MediaPlayerState.Stopped;
                    }

                }
                else if (args.IsPlaying)
                {
                    if (!playerCommands.LastPlayFreshCommand.IsStarted) // for manual continue
                    {
                        playerCommands.LastPlayFreshCommand.IsStarted = true;
                    }
                    State = MediaPlayerState.Playing;
                }
                else if (args.IsPaused)
                {
                    State = MediaPlayerState.Paused;

                }



                // The report is copied into a fresh snapshot, which Pause and Play copy again
                // before they queue it.
                deviceState = new DeviceState(args.State);

                if (this.State == MediaPlayerState.Stopped || this.State == MediaPlayerState.TerminateLimitation)
                {
                    this.Position = TimeSpan.FromSeconds(0);
                    this.Duration = TimeSpan.FromSeconds(1);
                }
                else
                {
                    // Device positions are ignored while a seek is pending, so the slider does not
                    // jump back to the position before the seek.
                    if (Position != args.Position && !IsSeeking(args.Position))
                    {
                        Position = args.Position;
                    }

                    if (Duration != args.Duration)
                    {
                        Duration = args.Duration;
                    }
                }

                // Without a reported speed, 1 is assumed.
                if (deviceState.HasCurrentSpeed)
                {
                    Speed = deviceState.CurrentSpeed;
                }
                else
                {
                    Speed = 1;
                }

                //Keep an eye on the following and substitute them if they cause troubles:
                Volume = args.State.Volume;
                Mute = args.State.IsMuted;
                // These setters raise no notification, so bindings do not see changes to the
                // capability flags.
                CanSetVolume = args.State.CanSetVolume;
                CanMute = args.State.CanMute;

                Volume = args.State.Volume;
                Mute = args.State.IsMuted;
                HasVolume = args.State.HasVolume;
                HasMute = args.State.HasIsMuted;
            }
            else
            {
                // Queries answer through the same events, thats why I had to check m_isActive OUTSIDE.
                if (!isActive)
                {
                    // An inactive player always falls back to Stopped. An active player that
                    // receives an event from before its activation changes nothing.
                    this.State = MediaPlayerState.Stopped;
                }
            }
        }

        private void deviceController_currentUriChanged(object sender, CurrentUriChangedEventArgs args)
        {
            // Queries answer through the same events, thats why I had to check m_isActive OUTSIDE.
            if (IsActive)
            {
                // Forwards only while active, because query answers come through the same event.
                // The sender passed on is the controller, not this player.
                var localCurrentUriChanged = CurrentUriChanged;
                if (localCurrentUriChanged != null)
                {
                    localCurrentUriChanged(sender, args);
                }
            }
        }

        private bool IsSeeking(TimeSpan positionFromDevice)
        {
            // When we are seeking, the position reported by the device is unreliable.
            return playerCommands.LastSeekCommand.IsSeeking(positionFromDevice, LastErrorEventArgs);
        }

        #endregion

        #region Fields


        /// <summary>
        /// Stores the device state.
        /// </summary>
        private IPlayToDeviceState deviceState = new DeviceState();

        /// <summary>
        /// The interface does not expose a list of PlayToErrors. Worse: It lacks a mutator as well.
        /// </summary>
        private Queue<PlayToErrorEventArgs> errors = new Queue<PlayToErrorEventArgs>();

        /// <summary>
        /// The device controller the player uses.
        /// </summary>
        private IPlayToDeviceController playToDeviceController;

        /// <summary>
        /// The device item the player targets.
        /// </summary>
        private IPlayToDeviceItem playToDeviceItem;

        /// <summary>
        /// The queue that executes the player commands.
        /// </summary>
        private PlayerCommandQueue playerCommands;

        /// <summary>
        /// The playback controller that owns the player.
        /// </summary>
        private GenericPlaybackController parent;

        #endregion

        #region NOT YET IMPLEMENTED!

        /// <summary>
        /// Gets the last error event of the renderer.
        /// </summary> 
        public EventArgs LastError
        {
            get
            {
                return LastErrorEventArgs;
            }
        }

        public PlayToErrorEventArgs LastErrorEventArgs
        {
            get
            {
                // The lock is needed because errors arrive on device threads while the UI reads
                // them.
                lock(errors)
                return errors.LastOrDefault();
            }

            set
            {
                lock (errors)
                {
                    errors.Enqueue(value);
                    // Keeps at most the 100 newest errors. The oldest ones are dropped first.
                    while (errors.Count > 100)
                    {
                        errors.Dequeue();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the maximum number threads a renderer shall use.
        /// </summary> 
        public Int32 ThreadCountMaximum
        {
            get { return 0; }
        }

        /// <summary>
        /// Loads an external subtitle file.
        /// </summary> 
        public Boolean LoadExternalSubpictures(String mediaPath)
        {
            return false; // Not supported.
        }

        /// <summary>
        /// Parses the subtitles.
        /// </summary>
        public void ParserSubtitles()
        {
            // Not supported.
        }
        
        public static TimelineVideoFormat DefaultDLNAVideoFormat
        {
            get
            {
                // Builds a new instance on each read, so a caller may change the format it gets
                // without affecting other callers.
                return new TimelineVideoFormat()
                {
                    AspectRatio = TLAspectRatio.TLAspectRatio_16_9,
                    Resolution = new Size(1920, 1080),
                    FrameDuration = FrameDuration.Fps23Point976
                };
            }
        }

        #endregion

        [Conditional("DEBUG")]
        void WriteDebug(string s)
        {
        }
        #region Life Cycle Checking

        static readonly LifetimeSurveyor<DLNAPlayer> lifetimeSurveyor = new LifetimeSurveyor<DLNAPlayer>(p => DebugHelper.DebugString(p != null ? (p.parent != null ? "{ " + DebugHelper.DebugString(p.parent) + " IsActive:" + DebugHelper.DebugString(p.IsActive) : "{ (null) " + DebugHelper.DebugString(p) + " IsActive:" + DebugHelper.DebugString(p.IsActive)) : null), p => p == null || p.parent == null, false, true);

        #endregion

        #region ToString

        public override string ToString()
        {
            return "DLNAPlayer " + DebugHelper.DebugString(playerCommands) + " IsActive:" + DebugHelper.DebugString(IsActive);
        }

        #endregion
    }
}
