/*
 * Declares the contract that a playback controller drives, so the same calls work on either
 * player. The speed, volume and start-and-state groups take requests, while the getters and events
 * report back. The Play overloads range from no argument up to a uri with a start position, a
 * pause flag and rendering options. The playlist methods take the items together with an index
 * among them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Ellemex.MediaLibrary;
using Elnolin.Helper;
using NeMF;
using PlaybackLibrary;
using CurrentUriChangedEventArgs = MediaController.PlayTo.DLNACurrentUriChangedEventArgs;

namespace Elnolin.Features.Playback
{
    /// <summary>
    /// A media player a playback controller plays through: the local player (Player, over the
    /// playback thread) or a play-to device (DLNAPlayer). Start and state methods are implicit state
    /// changes; State, Position and the other properties report through PropertyChanged.
    /// </summary>
    public interface IPlayer : IDisposable
    {
        #region Speeds

        IEnumerable<double> AvailableSpeeds { get; }

        /// <summary>
        /// RequestSpeed, LastRequestedSpeed and Speed are separate members, so the last requested
        /// speed and the reported speed can differ.
        /// </summary>
        double LastRequestedSpeed { get; }

        double Speed { get; }

        void RequestSpeed(double newSpeed);

        #endregion

        #region Capabilities and media information

        bool CanSeek { get; }

        bool IsBusy { get; }

        TimeSpan Duration { get; }

        TimeSpan Position { get; }

        MediaPlayerState State { get; }

        RenderingTargetType TargetType { get; }

        IntPtr TargetWindow { get; set; }

        string RenderingMode { get; }

        IEnumerable<string> RenderingModes { get; }

        ImageSource RenderingSurfaceSource { get; }

        ObservableCollection<object> Subtitles { get; }

        ObservableCollection<PlayerSettingViewModel> VideoLanguages { get; }

        bool IsRepeatActive { get; set; }

        #endregion

        #region Volume

        double Volume { get; }

        bool Mute { get; }

        bool CanSetVolume { get; }

        bool HasVolume { get; }

        bool CanMute { get; }

        bool HasMute { get; }

        void SetVolume(double value);

        void SetMute(bool value);

        #endregion

        #region Start and state methods

        void Play();

        void Play(Uri mediaUri);

        void Play(Uri mediaUri, TimeSpan startPosition);

        void Play(Uri mediaUri, TimeSpan startPosition, bool isPaused);

        /// <summary>
        /// The defaults for isHDR and isPlaybackWithSuperResolution are taken from this declaration
        /// whenever a call is made through IPlayer, whatever defaults an implementation declares.
        /// </summary>
        void Play(Uri mediaUri, TimeSpan startPosition, bool isPaused, int videoRotation, bool isHighDefinitionUpscaleEnabled,
            bool isFrameRateOptimizationEnabled, bool isAutoColorEnabled, HDRMetaData hDRMetaData, bool isHDR = false, bool isPlaybackWithSuperResolution = false);

        void PlayPlaylist(IEnumerable<IUIMediaItem> mediaItems, int index);

        void PlayPlaylistItem(int index);

        void SetPlaylist(IEnumerable<IUIMediaItem> mediaItems, int index);

        void Pause();

        /// <summary>
        /// Stop returns an EventWaitHandle rather than nothing, so a caller receives a handle it
        /// can wait on.
        /// </summary>
        EventWaitHandle Stop();

        void Next();

        void Previous();

        void SetPlayMode(string playMode);

        void Seek(TimeSpan newPosition);

        #endregion

        #region Settings

        void SetAudioOutputMode(AudioOutputMode mode);

        void OffsetSubtitle(int delayTime);

        #endregion

        #region Events

        event EventHandler<PlaybackFailedEventArgs> PlaybackFailed;

        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Both players raise this with the DLNA event-args type named in the alias above,
        /// including the local player.
        /// </summary>
        event EventHandler<CurrentUriChangedEventArgs> CurrentUriChanged;

        event EventHandler<EventArgs> OffsetSubtitleEvent;

        event EventHandler<MediaPlayerSetupEventArgs> Setup;

        #endregion
    }
}
