/*
 * Drives one DLNA media renderer as a PlayTo device. Every command becomes an AVTransport action
 * for instance 0, followed by an immediate poll. A timer repeats that poll from the time
 * SetFileUri sets a medium until StopPolling, Exit or Dispose. The poll writes the transport
 * state, position and duration under a lock, and the Can, Is and Has properties derive from those
 * values and the playlist index. Playlist navigation sets each entry through SetFileUri before
 * playing it, and failures are raised through ErrorHappened rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Elnolin.Features.Playback;
using Elnolin.Sdk.Helper;
using Ellemex.MediaLibrary;
using MediaController.PlayTo;

namespace Elnolin.Plugins.DLNA
{
    /// <summary>
    /// Plays on a renderer through its AVTransport service: a local file is served to it over HTTP and its address set as
    /// the renderer's transport address; the state and position are read from the renderer every second while a medium
    /// is set. Volume, mute and speed are not offered; a slideshow timeline can't be streamed.
    /// </summary>
    public sealed class MediaRendererController : IPlayToDeviceController, IDisposable
    {
        /// <summary>
        /// Only normal speed is listed, matching CanSetSpeed being false.
        /// </summary>
        private static readonly double[] Speeds = { 1.0 };
        private readonly MediaRendererDevice device;
        private readonly Timer poll;
        private readonly object guard = new object();
        private List<Uri> playlist = new List<Uri>();
        /// <summary>
        /// -1 means no entry has been chosen yet; CanNext then holds whenever the playlist is not
        /// empty.
        /// </summary>
        private int playlistIndex = -1;
        private Uri currentUri;
        /// <summary>
        /// Starts with no medium, so IsStopped holds and CanPause does not until the first poll.
        /// </summary>
        private string transportState = "NO_MEDIA_PRESENT";
        private TimeSpan position;
        private TimeSpan duration;
        /// <summary>
        /// Set once a renderer error has been reported for the current medium, so the poll every
        /// second doesn't repeat it.
        /// </summary>
        private bool errorReported;

        internal MediaRendererController(MediaRendererDevice device)
        {
            this.device = device;
            // Created disabled; SetFileUri starts it with a one-second period.
            poll = new Timer(state => Poll(), null, Timeout.Infinite, Timeout.Infinite);
        }

        public event EventHandler<DLNAPlaybackStateEventArgs> PlaybackStateChanged;

        public event EventHandler<DLNACurrentUriChangedEventArgs> CurrentUriChanged;

        public event EventHandler<DLNAPlayToErrorEventArgs> ErrorHappened;

        public event EventHandler<EventArgs> AutoDetectPlayedAgain;

        public string DisplayName => device.DeviceName;

        public string DeviceId => device.DeviceId;

        public bool IsTerminate { get; set; }

        public bool IsLimited { get; set; }

        public bool IsLicenseChecking { get; set; }

        /// <summary>
        /// True when a medium is set and the renderer is paused or stopped.
        /// </summary>
        public bool CanPlay => currentUri != null && !IsPlaying;

        public bool CanPause => transportState == "PLAYING";

        public bool CanNext => playlistIndex + 1 < playlist.Count;

        public bool CanPrevious => playlistIndex > 0;

        public bool CanStop => currentUri != null && !IsStopped;

        public bool CanSeek => currentUri != null;

        public bool CanSetSpeed => false;

        public IEnumerable<double> SupportedSpeeds => Speeds;

        public bool HasIsPlaying => true;

        public bool HasIsPaused => true;

        public bool HasIsStopped => true;

        public bool HasCurrentSpeed => false;

        public bool HasCurrentPosition => currentUri != null;

        /// <summary>
        /// A zero duration, from a missing or unparsable value, counts as no duration.
        /// </summary>
        public bool HasDuration => duration > TimeSpan.Zero;

        public bool IsPlaying => transportState == "PLAYING" || transportState == "TRANSITIONING";

        public bool IsPaused => transportState == "PAUSED_PLAYBACK";

        /// <summary>
        /// Covers every state other than playing or paused, including no media and any unknown
        /// state text.
        /// </summary>
        public bool IsStopped => !IsPlaying && !IsPaused;

        public double CurrentSpeed => 1.0;

        public TimeSpan CurrentPosition => position;

        public TimeSpan Duration => duration;

        public bool CanSetVolume => false;

        public bool HasVolume => false;

        public double Volume => 0;

        public bool CanMute => false;

        public bool HasIsMuted => false;

        public bool IsMuted => false;

        public bool HasClientDeviceCapability(ClientDeviceCapability capability)
        {
            return false;
        }

        public void Play()
        {
            Send(DLNAControllerActionType.Play, MediaPlayerState.Playing, "Play", "Speed", "1");
        }

        public void PlayPlaylistItem(int index)
        {
            // Out-of-range indexes are ignored, so Next and Previous do nothing at the ends of the
            // list.
            if (index >= 0 && index < playlist.Count)
            {
                // The index moves before the medium is set, so it stays on this entry even if
                // setting fails.
                playlistIndex = index;
                if (SetFileUri(playlist[index], 1))
                {
                    Play();
                }
            }
        }

        public void Stop()
        {
            Send(DLNAControllerActionType.Stop, MediaPlayerState.Stopped, "Stop");
        }

        public void Exit()
        {
            // Stop is sent only while playing or paused; polling stops either way.
            if (!IsStopped)
            {
                Stop();
            }

            StopPolling();
        }

        public void Pause()
        {
            Send(DLNAControllerActionType.Pause, MediaPlayerState.Paused, "Pause");
        }

        public void Seek(TimeSpan newPosition)
        {
            // The target state is used only when reporting a failure. Fractions of a second are
            // dropped, so 75.5 seconds is sent as 0:01:15.
            Send(DLNAControllerActionType.Seek, IsPaused ? MediaPlayerState.Paused : MediaPlayerState.Playing, "Seek",
                "Unit", "REL_TIME", "Target", newPosition.ToString(@"h\:mm\:ss", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Speed, volume and mute are not offered, so these methods do nothing.
        /// </summary>
        public void SetSpeed(double speed)
        {
        }

        public void SetVolume(double volume)
        {
        }

        public void SetMute(bool mute)
        {
        }

        public void Previous()
        {
            PlayPlaylistItem(playlistIndex - 1);
        }

        public void Next()
        {
            PlayPlaylistItem(playlistIndex + 1);
        }

        public void SetPlayMode(string playMode)
        {
            Send(DLNAControllerActionType.SetPlayMode, IsPlaying ? MediaPlayerState.Playing : MediaPlayerState.Stopped, "SetPlayMode", "NewPlayMode", playMode);
        }

        public bool SetFileUri(Uri localFileUri, int numberOfAttempts)
        {
            Exception failure = null;
            // At least one attempt is made, and retries follow each other without delay.
            for (int attempt = 0; attempt < Math.Max(1, numberOfAttempts); attempt++)
            {
                try
                {
                    // A local file is published through the device's stream server and the served
                    // address is sent instead; other URIs go to the renderer as they are.
                    Uri address = localFileUri.IsFile ? device.Streams.Publish(localFileUri.LocalPath, device.Address) : localFileUri;
                    MediaRendererDevice.Invoke(device.AVTransport, MediaRendererDevice.AVTransportType, "SetAVTransportURI",
                        "InstanceID", "0", "CurrentURI", address.AbsoluteUri, "CurrentURIMetaData", string.Empty);
                    Uri previous = currentUri;
                    lock (guard)
                    {
                        // currentUri keeps the caller's URI, not the served address, so events and
                        // errors show the local file; clearing errorReported lets the new medium
                        // report its own failure once.
                        currentUri = localFileUri;
                        errorReported = false;
                    }

                    CurrentUriChanged?.Invoke(this, new DLNACurrentUriChangedEventArgs(previous, localFileUri, null, null));
                    // Starts or restarts polling, with the first poll one second from now.
                    poll.Change(1000, 1000);
                    return true;
                }
                catch (Exception e)
                {
                    failure = e;
                }
            }

            // Only the last attempt's exception is reported, and currentUri stays as it was.
            ReportError(DLNAControllerActionType.SetFileUri, MediaPlayerState.Stopped, failure);
            return false;
        }

        public bool SetPlaylist(IEnumerable<Uri> localFileUris, int numberOfAttempts)
        {
            // Copies the list and resets the index without setting or playing a medium; the result
            // only tells whether the list has entries.
            playlist = localFileUris.ToList();
            playlistIndex = -1;
            return playlist.Count > 0;
        }

        public bool SetTimeline(object timeline, string name)
        {
            return false;
        }

        public void Execute(IControllerCommand<IPlayToDeviceController> command)
        {
            command.Execute(this);
        }

        public void CreatePlaylistFile(IEnumerable<IUIMediaItem> mediaItems, int currentIndex)
        {
            SetPlaylist(mediaItems.Select(item => item.Uri), 1);
            // The given index is taken as it is; nothing plays until a playlist item is chosen.
            playlistIndex = currentIndex;
        }

        internal void StopPolling()
        {
            poll.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void Dispose()
        {
            StopPolling();
        }

        private void Send(DLNAControllerActionType type, MediaPlayerState target, string action, params string[] namesAndValues)
        {
            try
            {
                // Every action carries InstanceID 0 ahead of its own argument pairs; Seek, for
                // example, sends InstanceID, Unit and Target.
                MediaRendererDevice.Invoke(device.AVTransport, MediaRendererDevice.AVTransportType, action, new[] { "InstanceID", "0" }.Concat(namesAndValues).ToArray());
                // Polling right away makes the state event reflect the action without waiting for
                // the timer.
                Poll();
            }
            catch (Exception e)
            {
                // The target state tells the error handler what the failed action was meant to
                // reach.
                ReportError(type, target, e);
            }
        }

        /// <summary>
        /// Reads the renderer's state and position and reports them; a renderer that could not play its medium is
        /// reported once as an error of the play.
        /// </summary>
        private void Poll()
        {
            try
            {
                var info = MediaRendererDevice.Invoke(device.AVTransport, MediaRendererDevice.AVTransportType, "GetTransportInfo", "InstanceID", "0");
                var positionInfo = MediaRendererDevice.Invoke(device.AVTransport, MediaRendererDevice.AVTransportType, "GetPositionInfo", "InstanceID", "0");
                bool failed;
                lock (guard)
                {
                    // The replies are stored under the lock because Poll runs both on the timer
                    // thread and after each command on the caller's thread.
                    transportState = info["CurrentTransportState"];
                    position = ParseTime(positionInfo["RelTime"]);
                    duration = ParseTime(positionInfo["TrackDuration"]);
                    // failed is true only for the first ERROR_OCCURRED since the medium was set.
                    failed = info["CurrentTransportStatus"] == "ERROR_OCCURRED" && !errorReported;
                    errorReported |= failed;
                }

                // Events are raised outside the lock, so handlers may call back into the
                // controller.
                PlaybackStateChanged?.Invoke(this, new DLNAPlaybackStateEventArgs(this));
                if (failed)
                {
                    ReportError(DLNAControllerActionType.Play, MediaPlayerState.Playing, new InvalidOperationException("The renderer could not play " + currentUri));
                }
            }
            catch (Exception e)
            {
                // An unreachable renderer reports this on every timer tick until polling stops.
                ReportError(DLNAControllerActionType.UpdatePlaybackState, MediaPlayerState.Error, e);
            }
        }

        private void ReportError(DLNAControllerActionType type, MediaPlayerState target, Exception exception)
        {
            var action = new ControllerAction(type, target) { Exception = exception };
            // Marked as ended at once, so TimeNeeded covers only the moment between creating and
            // reporting.
            action.Ended();
            ErrorHappened?.Invoke(this, new DLNAPlayToErrorEventArgs(action, exception, currentUri));
        }

        private static TimeSpan ParseTime(string value)
        {
            TimeSpan time;
            // Text such as 0:03:25 gives 3 minutes 25 seconds; null, or anything TryParse rejects,
            // gives zero.
            return TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out time) ? time : TimeSpan.Zero;
        }

        /// <summary>
        /// An action sent to the renderer, as the hub's player reads it from an error.
        /// </summary>
        private sealed class ControllerAction : IDLNAControllerAction
        {
            private readonly DateTime created = DateTime.UtcNow;
            private DateTime? ended;

            public ControllerAction(DLNAControllerActionType type, MediaPlayerState targetState)
            {
                Type = type;
                TargetState = targetState;
            }

            public DLNAControllerActionType Type { get; private set; }

            public MediaPlayerState TargetState { get; private set; }

            public Exception Exception { get; set; }

            public TimeSpan Age => DateTime.UtcNow - created;

            /// <summary>
            /// Stops growing once Ended is called; before that it reads the same as Age.
            /// </summary>
            public TimeSpan TimeNeeded => (ended ?? DateTime.UtcNow) - created;

            public void Ended()
            {
                ended = DateTime.UtcNow;
            }
        }
    }
}
