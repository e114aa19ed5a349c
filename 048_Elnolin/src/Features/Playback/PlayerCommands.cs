/*
 * Defines the commands sent to a DLNA play-to device controller and the queue subclass that holds
 * them before execution. Each command's Execute calls the controller and does nothing when it is
 * null. The queue hands out the most recent seek or fresh-play command so callers can ask whether
 * the device has caught up with it. SeekCommand.IsSeeking and PlayFreshCommand.IsStarting answer
 * that question from the device's reported state and the command's Age, latching to "done" once
 * the condition is met. Commands that override IsRemoveAll or IsNeverRemove steer which queued
 * commands the base queue drops.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using MediaController.PlayTo;

using Ellemex.Framework.SmmBasics.Helper;

using Elnolin.Plugins.DLNA.Helper;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Properties;
using Elnolin.Sdk.ViewModels;

using System.Collections.Generic;

using Ellemex.MediaLibrary;
using System.IO;

namespace Elnolin.Features.Playback
{
    /// <summary>
    /// A queue which removes items from the queue, except such items for which <see cref="ControllerCommand.IsNeverRemove"/> is true.
    /// Items are removed if there is another <see cref="ControllerCommand"/> in the queue which is a type which 
    /// has its <see cref="IsRemoveAll"/> property set to <see langword="true"/>.
    /// </summary>
    internal class PlayerCommandQueue : ControllerCommandQueue<IPlayToDeviceController>
    {
        #region methods

        /// <summary>
        /// The base queue receives the controller, a display-name callback, the log tag "DLNA-PCQ"
        /// and the 60-command cap.
        /// </summary>
        public PlayerCommandQueue(IPlayToDeviceController controller, Func<string> getDisplayNameFunc)
            : base(controller, getDisplayNameFunc, "DLNA-PCQ", _maximumCommands)
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// Returns the newest SeekCommand in the queue, or the shared dummy targeting zero, so
        /// callers never receive null. The dummy is one static instance, so the latch set through
        /// its IsSeeking is shared by every queue.
        /// </summary>
        public SeekCommand LastSeekCommand
        {
            get
            {
                SeekCommand res = null;
                ControllerCommand<IPlayToDeviceController> result;
                if (TryGetLastCommandOfType(typeof(SeekCommand), out result))
                {
                    res = result as SeekCommand;
                }

                if (res == null)
                {
                    res = dummySeekCommand;
                }

                return res;
            }
        }

        /// <summary>
        /// Same lookup for any PlayFreshCommand subtype. The fallback is a static PlayUriCommand
        /// whose IsStarted flag is likewise shared across queues.
        /// </summary>
        public PlayFreshCommand LastPlayFreshCommand
        {
            get
            {
                PlayFreshCommand res = null;
                ControllerCommand<IPlayToDeviceController> result;
                if (TryGetLastCommandOfType(typeof(PlayFreshCommand), out result))
                {
                    res = result as PlayFreshCommand;
                }

                if (res == null)
                {
                    res = dummyPlayFreshCommand;
                }

                return res;
            }
        }

        #endregion

        protected override void RemoveSuperfluousCommands()
        {
            // removal of items in base class
            base.RemoveSuperfluousCommands();
        }

        #region constants

        /// <summary>
        /// Upper bound on queued commands, passed to the base queue.
        /// </summary>
        private const int _maximumCommands = 60;

        private static SeekCommand dummySeekCommand = new SeekCommand(TimeSpan.Zero);
        private static PlayUriCommand dummyPlayFreshCommand = new PlayUriCommand(new Uri("file:///C:/AJW"), TimeSpan.Zero, false, null, 0);

        #endregion
    }

    internal class SeekCommand : ControllerCommand<IPlayToDeviceController>
    {
        public SeekCommand(TimeSpan targetTime)
        {
            Target = targetTime;
        }

        public TimeSpan Target { get; private set; }

        /// <summary>
        /// Nothing happens when the device cannot seek, and the seek is not retried later.
        /// </summary>
        public override void Execute(IPlayToDeviceController controller)
        {
            if (controller != null && controller.CanSeek)
            {
                controller.Seek(Target);
            }
        }

        /// <summary>
        /// Latch: once set, IsSeeking always returns false for this command.
        /// </summary>
        private Boolean isSeekingEnded;
        /// <summary>
        /// A seek counts as finished when a seek error arrived that is younger than this command,
        /// when 30 s have passed, or when the device position is within 10 s of the target.
        /// Example: target 120 s, device at 95 s, age 4 s: the gap of 25 s exceeds 10 and the age
        /// is under 30, so it is still seeking. A later report of 115 s ends it for good.
        /// </summary>
        public Boolean IsSeeking(TimeSpan positionFromDevice, DLNAPlayToErrorEventArgs lastError)
        {
            if (!isSeekingEnded)
            {
                Boolean unfinished = false;

                Boolean errorAfterSeek = false;
                if (lastError != null &&
                    lastError.Action != null &&
                    lastError.Action.Type == DLNAControllerActionType.Seek &&
                    lastError.Action.Age < Age)
                {
                    errorAfterSeek = true;
                }
                if (!errorAfterSeek)
                {
                    Boolean timeLimitIsNotExpired = Age < TimeSpan.FromSeconds(30);

                    // positions may only differ in seconds. Therefore the error should be greater then 10 seconds.
                    Boolean somethingIsWrong = Math.Abs((positionFromDevice - Target).TotalSeconds) > 10;

                    unfinished = timeLimitIsNotExpired && somethingIsWrong;
                }

                if (!unfinished)
                {
                    isSeekingEnded = true;
                }
            }
            return !isSeekingEnded;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}",
                DebugHelper.DebugString(GetType().Name),
                DebugHelper.DebugString(Target));
        }
    }

    /// <summary>
    /// A <see cref="ControllerCommand"/> that stops the DLNA renderer, or exits it when disposing.
    /// </summary>
    internal class StopCommand : ControllerCommand<IPlayToDeviceController>
    {
        /// <summary>
        /// Both the event and the player may be null. A null player lets a normal stop run
        /// unconditionally.
        /// </summary>
        public StopCommand(Boolean isDisposing, EventWaitHandle h, DLNAPlayer player)
        {
            this.isDisposing = isDisposing;
            this.resetEvent = h;
            this.player = player;
        }

        /// <summary>
        /// A normal stop is only sent while the player is active (or unknown). A disposing stop
        /// calls Exit, and only while the device is playing.
        /// </summary>
        public override void Execute(IPlayToDeviceController controller)
        {
            if (controller != null)
            {
                if (!isDisposing)
                {
                    if (player == null || player.IsActive)
                    {
                        controller.Stop();
                    }
                }
                else
                {
                    if (controller.IsPlaying)
                    {
                        controller.Exit();
                    }
                }
            }

            // The event is signalled on every path, including a null controller, so a thread
            // waiting for the stop to be processed is always released.
            if (resetEvent != null)
            {
                resetEvent.Set();
            }
        }

        public override Boolean IsRemoveAll
        {
            get
            {
                return true;
            }
        }

        public override string ToString()
        {
            return base.ToString() + " IsDisposing:" + DebugHelper.DebugString(isDisposing);
        }

        #region Dispose methods

        /// <summary>
        /// Signals the event as well, so a waiter is released even if the command is dropped from
        /// the queue without executing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(Boolean disposing)
        {
            if (disposing && resetEvent != null)
            {
                resetEvent.Set();
            }
        }

        #endregion

        #region private fields

        private Boolean isDisposing;
        private EventWaitHandle resetEvent;
        private DLNAPlayer player;

        #endregion
    }

    /// <summary>
    /// A <see cref="ControllerCommand"/> that performs a Play or Pause of the renderer.
    /// </summary>
    internal sealed class PlayPauseCommand : ControllerCommand<IPlayToDeviceController>, IDisposable
    {
        private IPlayToDeviceState deviceState;
        private IPlayer player;
        private Boolean isPlay;

        /// <summary>
        /// isPlay separates a Play request from a Play/Pause toggle: only a toggle may pause a
        /// device playing at normal speed.
        /// </summary>
        public PlayPauseCommand(IPlayToDeviceState currentState, IPlayer player, Boolean isPlay)
        {
            deviceState = currentState;
            this.player = player;
            this.isPlay = isPlay;
        }

        public void Dispose()
        {
            player = null;
            deviceState = null;
        }

        /// <summary>
        /// Decision by device state: paused resumes; playing at a speed other than 1 is first
        /// returned to normal speed through the player; playing at normal speed pauses only when
        /// isPlay is false. A device that is neither playing nor paused is left alone. Example:
        /// playing at 2x with isPlay false gives RequestSpeed(1), not a pause.
        /// </summary>
        public override void Execute(IPlayToDeviceController controller)
        {
            if (controller != null)
            {
                if (deviceState.IsPaused)
                {
                    controller.Play();
                }
                else if (deviceState.IsPlaying)
                {
                    if (deviceState.HasCurrentSpeed &&
                        DLNAPlayer.AreSpeedsDifferent(deviceState.CurrentSpeed, 1))
                    {
                        player.RequestSpeed(1);
                    }
                    else if (!isPlay)
                    {
                        controller.Pause();
                    }
                }
            }
        }

        public override string ToString()
        {
            string result = base.ToString();
            result += " IsPlaying:" + DebugHelper.DebugString(deviceState.IsPlaying) +
                     " IsPaused:" + DebugHelper.DebugString(deviceState.IsPaused) + " Speed:" + DebugHelper.DebugString(deviceState.CurrentSpeed);

            return result;
        }
    }


    /// <summary>
    /// Abstract base class for <see cref="ControllerCommand"/> that performs a Play of a media resource.
    /// </summary>
    internal abstract class PlayFreshCommand : ControllerCommand<IPlayToDeviceController>
    {
        /// <summary>
        /// Returns true while the device is still considered to be starting this media. The phase
        /// ends when the device reports playing or paused, or after 30 s (60 s for proximity-aware
        /// clients or mobile device types). For the one device type checked below, only a playing
        /// or paused state ends it. Example: non-mobile, age 40 s, device idle: not too early, so
        /// IsStarted latches and the method returns false.
        /// </summary>
        public Boolean IsStarting(IPlayToDeviceState deviceState, IPlayToClientDeviceCapabilities clientCapabilities)
        {
            if (deviceState == null)
            {
                return false;
            }
            if (!IsStarted)
            {
                int waitingTime = 30;
                if ((null != clientCapabilities && clientCapabilities.HasClientDeviceCapability(ClientDeviceCapability.ProximityAware))
                    || Elnolin.Plugins.DLNA.Helper.DLNAStreamHelper.IsMobileDevice(CommonSettings.Instance.DLNACurrentDeviceType))
                {
                    waitingTime = 60;
                }
                Boolean tooEarlyToEndStartingPhase = Age < TimeSpan.FromSeconds(waitingTime);
                // For this device type the time limit is disabled, so the phase ends only when the
                // device reports playing or paused.
                if (CommonSettings.Instance.DLNACurrentDeviceType == Sdk.ViewModels.DLNADeviceType.NMLSamsumTV)
                {
                    tooEarlyToEndStartingPhase = true;
                }
                if (!(tooEarlyToEndStartingPhase && !deviceState.IsPlaying && !deviceState.IsPaused))
                {
                    IsStarted = true;
                }
            }
            return !IsStarted;
        }
        /// <summary>
        /// True during the first 30 s of the command's Age, whatever the device state.
        /// </summary>
        public Boolean IsInWaitingStopTime()
        {
            int waitingStopTime = 30;
            if (Age < TimeSpan.FromSeconds(waitingStopTime))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Latched by IsStarting. The setter is public, so callers can also mark the command as
        /// started or reset it.
        /// </summary>
        public Boolean IsStarted { get; set; }
        /// <summary>
        /// Formats a URI list for logging: "(null)", "()", the single URI, or "(first, ...)" for
        /// more. The sequence may be enumerated up to three times by Any, Count and First.
        /// </summary>
        public static string DebugString(System.Collections.Generic.IEnumerable<Uri> someUris)
        {
            string result;
            if (someUris == null)
            {
                result = "(null)";
            }
            else if (!someUris.Any())
            {
                result = "()";
            }
            else if (someUris.Count() == 1)
            {
                result = DebugHelper.DebugString(someUris.First());
            }
            else
            {
                result = "(" + DebugHelper.DebugString(someUris.First()) + ", ...)";
            }
            return result;
        }
    }

    /// <summary>
    /// A <see cref="PlayFreshCommand"/> that performs a Play of a <see cref="Uri"/>.
    /// </summary>
    internal class PlayUriCommand : PlayFreshCommand
    {
        /// <summary>
        /// The media items and index are only used on the mobile-receiver M3U path; otherwise the
        /// URI alone is played.
        /// </summary>
        public PlayUriCommand(Uri uri, TimeSpan startPosition, Boolean shallPauseAfterStart, IEnumerable<IUIMediaItem> mediaItems, int index)
        {
            this.uri = uri;
            this.startPosition = startPosition;
            this.shallPauseAfterStart = shallPauseAfterStart;
            this.items = mediaItems;
            this.startIndex = index;
        }

        public override void Execute(IPlayToDeviceController controller)
        {
            if (controller != null)
            {
                // For mobile receivers with M3U playlists enabled, scans forward from startIndex
                // for the first item whose local file exists and plays that instead. Example:
                // startIndex 2 with item 2 missing and item 3 present gives uri of item 3 and
                // startIndex 3. If none exist, the original URI and index are kept, then the
                // playlist file is written from that index.
                if (Elnolin.Plugins.DLNA.Helper.DLNAStreamHelper.IsMobileReceiver(CommonSettings.Instance.DLNACurrentDeviceType) && CommonSettings.Instance.IsM3UPlaylist)
                {
                    for (int videoIndex = startIndex; videoIndex < items.Count(); videoIndex++)
                    {
                        if (File.Exists(items.ElementAt(videoIndex).Uri.LocalPath))
                        {
                            uri = items.ElementAt(videoIndex).Uri;
                            startIndex = videoIndex;
                            break;
                        }
                    }
                    controller.CreatePlaylistFile(items, startIndex);
                }

                // Play and the optional seek happen only if the device accepted the URI. The seek
                // follows Play because it is sent to media that is already playing.
                if (controller.SetFileUri(uri, MediaController.MediaControllerSupport.SupportSeek))
                {
                    controller.Play();

                    if (startPosition != TimeSpan.FromSeconds(0))
                    {
                        controller.Seek(startPosition);
                    }

                    // Pauses right after starting and checks, for up to about 10 s, that the
                    // device reports paused. Each round polls every 100 ms for up to 1 s and
                    // re-sends the pause if the device still is not paused. The executing thread
                    // is blocked for that whole time.
                    if (shallPauseAfterStart)
                    {
                        IssuePause(controller);
                        Stopwatch shouldEndSw = Stopwatch.StartNew();
                        while (!controller.IsPaused && shouldEndSw.ElapsedMilliseconds < 9999)
                        {
                            Stopwatch attemptEndSw = Stopwatch.StartNew();
                            while (!controller.IsPaused && attemptEndSw.ElapsedMilliseconds < 1000)
                            {
                                Thread.Sleep(100);
                            }
                            if (!controller.IsPaused)
                            {
                                IssuePause(controller);
                            }
                        }
                    }
                }
            }
        }

        public override Boolean IsRemoveAll
        {
            get
            {
                return true;
            }
        }

        public override string ToString()
        {
            string result = base.ToString();
            result += " " + DebugHelper.DebugString(uri) + " shallPauseAfterStart:" + DebugHelper.DebugString(shallPauseAfterStart);
            return result;
        }


        #region private members

        /// <summary>
        /// uri and startIndex can be replaced during Execute, so ToString after execution shows the
        /// substituted item.
        /// </summary>
        private Uri uri;
        private TimeSpan startPosition;
        private Boolean shallPauseAfterStart;
        private IEnumerable<IUIMediaItem> items;
        private int startIndex;

        /// <summary>
        /// Waits up to 1 s, polling every 100 ms, for the device to allow pausing, then sends Pause
        /// whether or not it became allowed.
        /// </summary>
        private void IssuePause(IPlayToDeviceController controller)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!controller.CanPause && sw.ElapsedMilliseconds < 1000)
            {
                Thread.Sleep(100);
            }
            controller.Pause();
        }
        #endregion
    }

    /// <summary>
    /// A <see cref="PlayFreshCommand"/> that plays a playlist.
    /// </summary>
    internal sealed class PlayPlaylistCommand : PlayFreshCommand
    {
        private IEnumerable<Uri> uris;
        private int index;
        private IEnumerable<IUIMediaItem> items;

        /// <summary>
        /// The index-only constructor leaves uris and items null. Execute then skips SetPlaylist
        /// and plays that index of the playlist already on the device.
        /// </summary>
        public PlayPlaylistCommand(IEnumerable<Uri> uris, int index, IEnumerable<IUIMediaItem> mediaItems)
        {
            this.uris = uris;
            this.index = index;
            this.items = mediaItems;
        }

        public PlayPlaylistCommand(int index)
        {
            this.index = index;
        }

        public override void Execute(IPlayToDeviceController controller)
        {
            if (controller != null)
            {
                if (Elnolin.Plugins.DLNA.Helper.DLNAStreamHelper.IsMobileReceiver(CommonSettings.Instance.DLNACurrentDeviceType) && CommonSettings.Instance.IsM3UPlaylist)
                {
                    controller.CreatePlaylistFile(items, index);
                }
                // Starts true so that an index-only command still reaches PlayPlaylistItem.
                Boolean success = true;
                if (uris != null)
                {
                    success = controller.SetPlaylist(uris, MediaController.MediaControllerSupport.SupportSeek);
                }
                if (success)
                {
                    controller.PlayPlaylistItem(index);
                }
            }
        }

        public override Boolean IsRemoveAll
        {
            get
            {
                return true;
            }
        }

        public override string ToString()
        {
            string result = base.ToString();
            result += "Index:" + DebugHelper.DebugString(index);
            result += " " + DebugString(uris);

            return result;
        }
    }

    /// <summary>
    /// A <see cref="PlayFreshCommand"/> that plays a <see cref="TimelineCollection"/>.
    /// </summary>
    internal sealed class PlayTimelineCommand : PlayFreshCommand, IDisposable
    {
        /// <summary>
        /// Callback invoked during Execute to fill in the timeline's Source and Name. Once Dispose
        /// clears it, the default argument values are passed to SetTimeline.
        /// </summary>
        private EventHandler<MediaPlayerSetupEventArgs> Setup;
        private TimeSpan startPosition;

        public PlayTimelineCommand(EventHandler<MediaPlayerSetupEventArgs> Setup, TimeSpan startPosition)
        {
            this.Setup = Setup;
            this.startPosition = startPosition;
        }

        public void Dispose()
        {
            Setup = null;
        }
        public override void Execute(IPlayToDeviceController controller)
        {
            if (controller != null)
            {
                MediaPlayerSetupEventArgs ee = new MediaPlayerSetupEventArgs { StartPosition = startPosition };
                // Copying to a local keeps a concurrent Dispose from nulling the handler between
                // the check and the call.
                EventHandler<MediaPlayerSetupEventArgs> ev = Setup;
                if (ev != null)
                {
                    ev(this, ee);
                }
                // Playback and the optional seek only happen if the device accepted the timeline.
                if (controller.SetTimeline(ee.Source, ee.Name))
                {
                    controller.Play();
                    if (startPosition != TimeSpan.Zero)
                    {
                        controller.Seek(startPosition);
                    }
                }
            }
        }
        public override Boolean IsRemoveAll
        {
            get
            {
                return true;
            }
        }
        public override string ToString()
        {
            return base.ToString() + " Timeline";
        }
    }

    /// <summary>
    /// A <see cref="ControllerCommand"/> that set's the speed of a playing <see cref="IPlayToDeviceController"/>.
    /// </summary>
    internal class SetSpeedCommand : ControllerCommand<IPlayToDeviceController>
    {
        private Double newSpeed;

        public SetSpeedCommand(Double newSpeed)
        {
            this.newSpeed = newSpeed;
        }

        /// <summary>
        /// Does not override IsRemoveAll or IsNeverRemove, so the base queue defaults decide
        /// whether it can be dropped.
        /// </summary>
        public override void Execute(IPlayToDeviceController controller)
        {
            if (controller != null)
            {
                controller.SetSpeed(newSpeed);
            }
        }

        public override string ToString()
        {
            return base.ToString() + " " + DebugHelper.DebugString(newSpeed);
        }
    }

    /// <summary>
    /// A <see cref="ControllerCommand"/> that initializes the the <see cref="DLNAPlayer"/> in a background thread.
    /// </summary>
    internal sealed class SetHandlersCommand : ControllerCommand<IPlayToDeviceController>, IDisposable
    {
        /// <summary>
        /// The player is required up front. It is the only target of Execute and may later be
        /// cleared by Dispose.
        /// </summary>
        public SetHandlersCommand(DLNAPlayer player)
        {
            if (player == null)
            {
                throw new ArgumentNullException("player");
            }

            this.player = player;
        }

        public void Dispose()
        {
            player = null;
        }

        public override void Execute(IPlayToDeviceController controller)
        {
            // The local copy protects against Dispose nulling the field between the null check and
            // the call.
            DLNAPlayer currentPlayer = player;
            if (controller != null && currentPlayer != null)
            {
                currentPlayer.InitHandlers(controller);
            }
        }

        /// <summary>
        /// Keeps handler setup in the queue even when a stop or fresh-play command would otherwise
        /// clear the commands ahead of it.
        /// </summary>
        public override Boolean IsNeverRemove
        {
            get
            {
                return true;
            }
        }

        private DLNAPlayer player;
    }

    /// <summary>
    /// A <see cref="ControllerCommand"/> that set's the volume of a <see cref="IPlayToDeviceController"/>.
    /// </summary>
    internal class SetVolumeCommand : ControllerCommand<IPlayToDeviceController>
    {
        private Double volume;

        public SetVolumeCommand(Double volume)
        {
            this.volume = volume;
        }

        /// <summary>
        /// The volume is passed through as given, with no range check here.
        /// </summary>
        public override void Execute(IPlayToDeviceController controller)
        {
            if (controller != null)
            {
                controller.SetVolume(volume);
            }
        }

        public override string ToString()
        {
            return base.ToString() + " " + DebugHelper.DebugString(volume);
        }
    }

    /// <summary>
    /// A <see cref="ControllerCommand"/> that mutes/un-mutes a <see cref="IPlayToDeviceController"/>.
    /// </summary>
    internal class SetMuteCommand : ControllerCommand<IPlayToDeviceController>
    {
        private Boolean mute;

        public SetMuteCommand(Boolean mute)
        {
            this.mute = mute;
        }

        public override void Execute(IPlayToDeviceController controller)
        {
            if (controller != null)
            {
                controller.SetMute(mute);
            }
        }

        public override string ToString()
        {
            return base.ToString() + " " + DebugHelper.DebugString(mute);
        }
    }

    #region Playlist commands

    /// <summary>
    /// A command that performs a previous step in a playlist.
    /// </summary>
    internal class PreviousCommand : ControllerCommand<IPlayToDeviceController>
    {
        #region methods

        public PreviousCommand()
        {
        }

        #endregion

        #region ControllerCommand overrides

        public override void Execute(IPlayToDeviceController controller)
        {
            if (controller != null) controller.Previous();
        }

        public override string ToString()
        {
            return base.ToString() + " Previous";
        }

        #endregion
    }

    /// <summary>
    /// A command that performs a next step in a playlist.
    /// </summary>
    internal class NextCommand : ControllerCommand<IPlayToDeviceController>
    {
        #region methods

        public NextCommand()
        {
        }

        #endregion

        #region ControllerCommand overrides

        public override void Execute(IPlayToDeviceController controller)
        {
            if (controller != null) controller.Next();
        }

        public override string ToString()
        {
            return base.ToString() + " Next";
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// A command that performs setting of play mode.
    /// </summary>
    internal class SetPlayModeCommand : ControllerCommand<IPlayToDeviceController>
    {
        private string playMode;

        #region methods
        /// <summary>
        /// The mode string is passed to the device unchanged; ToString does not include it.
        /// </summary>
        public SetPlayModeCommand(string playMode)
        {
            this.playMode = playMode;
        }

        #endregion

        #region ControllerCommand overrides

        public override void Execute(IPlayToDeviceController controller)
        {
            if (controller != null) controller.SetPlayMode(playMode);
        }

        public override string ToString()
        {
            return base.ToString() + " SetPlayMode";
        }

        #endregion
    }
}
