/*
 * Stands in for a play-to device that is absent. Every capability and state flag reads false
 * except IsStopped, every position, duration, speed and volume reads zero, every command returns
 * without effect, and every file or playlist request returns false. The events keep no handlers,
 * so code that holds this controller can call and subscribe as it would on a live device, with no
 * null checks.
 */
namespace MediaController.PlayTo
{
    using System;
    using System.Collections.Generic;
    using Ellemex.MediaLibrary;
    using Elnolin.Sdk.Helper;

    /// <summary>
    /// The controller of a device that is gone (a play-to player uses it when it has none, or after
    /// it let go of its device): it can do nothing, reports nothing and takes no file.
    /// </summary>
    public class DeadDummyPlayToController : IPlayToDeviceController
    {
        /// <summary>
        /// One shared empty array serves every instance, so SupportedSpeeds is never null and
        /// yields no speeds.
        /// </summary>
        private static readonly double[] NoSpeeds = new double[0];

        #region IPlayToDeviceState

        public bool CanPlay => false;

        public bool CanPause => false;

        public bool CanNext => false;

        public bool CanPrevious => false;

        public bool CanStop => false;

        public bool CanSeek => false;

        public bool CanSetSpeed => false;

        public IEnumerable<double> SupportedSpeeds => NoSpeeds;

        public bool HasIsPlaying => false;

        public bool HasIsPaused => false;

        public bool HasIsStopped => false;

        public bool HasCurrentSpeed => false;

        public bool HasCurrentPosition => false;

        public bool HasDuration => false;

        public bool IsPlaying => false;

        public bool IsPaused => false;

        /// <summary>
        /// This is the only state flag that reads true: the device reports itself stopped, while
        /// HasIsStopped still says the value is not a reported one.
        /// </summary>
        public bool IsStopped => true;

        public double CurrentSpeed => 0;

        public TimeSpan CurrentPosition => TimeSpan.Zero;

        public TimeSpan Duration => TimeSpan.Zero;

        public bool CanSetVolume => false;

        public bool HasVolume => false;

        public double Volume => 0;

        public bool CanMute => false;

        public bool HasIsMuted => false;

        public bool IsMuted => false;

        #endregion

        /// <summary>
        /// No capability is available, whichever one is asked for.
        /// </summary>
        public bool HasClientDeviceCapability(ClientDeviceCapability capability)
        {
            return false;
        }

        public string DisplayName => string.Empty;

        public string DeviceId => string.Empty;

        // A gone device raises no event.
        public event EventHandler<DLNAPlaybackStateEventArgs> PlaybackStateChanged { add { } remove { } }

        /// <summary>
        /// The empty add and remove accessors store no handler, so subscribing keeps nothing alive
        /// and unsubscribing needs no matching subscription.
        /// </summary>
        public event EventHandler<DLNACurrentUriChangedEventArgs> CurrentUriChanged { add { } remove { } }

        public event EventHandler<DLNAPlayToErrorEventArgs> ErrorHappened { add { } remove { } }

        public event EventHandler<EventArgs> AutoDetectPlayedAgain { add { } remove { } }

        /// <summary>
        /// Play and the commands that follow return at once, throw nothing and change no state,
        /// whatever arguments they get.
        /// </summary>
        public void Play()
        {
        }

        public void PlayPlaylistItem(int index)
        {
        }

        public void Stop()
        {
        }

        public void Exit()
        {
        }

        public void Pause()
        {
        }

        public void Seek(TimeSpan newPosition)
        {
        }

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
        }

        public void Next()
        {
        }

        public void SetPlayMode(string playMode)
        {
        }

        /// <summary>
        /// Returns false without any attempt, whatever numberOfAttempts is; SetPlaylist and
        /// SetTimeline behave the same way.
        /// </summary>
        public bool SetFileUri(Uri localFileUri, int numberOfAttempts)
        {
            return false;
        }

        public bool SetPlaylist(IEnumerable<Uri> localFileUris, int numberOfAttempts)
        {
            return false;
        }

        public bool SetTimeline(object timeline, string name)
        {
            return false;
        }

        /// <summary>
        /// Commands for the gone device are dropped.
        /// </summary>
        public void Execute(IControllerCommand<IPlayToDeviceController> command)
        {
        }

        public void CreatePlaylistFile(IEnumerable<IUIMediaItem> mediaItems, int currentIndex)
        {
        }

        /// <summary>
        /// These flags only keep what is set on them; nothing in this class reads them.
        /// </summary>
        public bool IsTerminate { get; set; }

        public bool IsLimited { get; set; }

        public bool IsLicenseChecking { get; set; }
    }
}
