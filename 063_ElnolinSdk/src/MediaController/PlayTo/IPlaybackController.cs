/*
 * Player contract and its saved state. SaveState returns an IPlaybackControllerState that
 * ReadState accepts, and RemoveEvents returns an IPlayerEvents that SetEvents accepts. These pairs
 * let a caller carry state and events from one player to another. IPlaylistControllerState adds
 * the playlist's items to the saved state.
 */
using System;
using System.Collections.Generic;
using Ellemex.MediaLibrary;
using Elnolin.Helper;

namespace MediaController.PlayTo
{
    public interface IPlaybackController
    {
        bool IsStarting { get; }

        bool IsPlaying { get; }
        
        bool IsPaused { get; }

        bool IsStopped { get; }

        bool IsInErrorState { get; }

        IUIMediaItem CurrentItem { get; }

        TimeSpan Position { get; }

        IPlaybackControllerState SaveState();

        void ReadState(IPlaybackControllerState theState);

        IPlayerEvents RemoveEvents();

        void SetEvents(IPlayerEvents events);
    }

    public interface IPlaylistControllerState : IPlaybackControllerState
    {
        System.Collections.IEnumerable Items { get; }
    }

    public interface IPlaybackControllerState
    {
        Ellemex.MediaLibrary.IUIMediaItem CurrentItem { get; }

        TimeSpan Position { get; }

        Elnolin.Features.Playback.MediaPlayerState State { get; set; }

        bool IsShuffleActive { get; }

        bool IsRepeatActive { get; }

        bool IsActive { get; }

        bool IsDummy { get; }

        PlaylistRepeatMode RepeatMode { get; }
    }
}
