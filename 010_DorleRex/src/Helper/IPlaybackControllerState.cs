/*
 * Read-only view of playback: current item, position, shuffle, repeat, activity and dummy flags;
 * only State can also be set by callers.
 */
using DorleRex.Playback;
using DorleRex.ViewModels;
using System;

namespace DorleRex.Helper
{
    public interface IPlaybackControllerState
    {
        IUIMediaItem CurrentItem { get; }

        TimeSpan Position { get; }

        MediaPlayerState State { get; set; }

        bool IsShuffleActive { get; }

        bool IsRepeatActive { get; }

        bool IsActive { get; }

        bool IsDummy { get; }
    }
}
