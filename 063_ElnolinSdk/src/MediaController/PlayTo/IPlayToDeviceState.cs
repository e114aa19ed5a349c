/*
 * Capabilities and current values of a PlayTo device's playback. Each Can flag matches a command
 * on IPlayToDeviceController, such as CanSeek for Seek and CanMute for SetMute. Each reported
 * value except SupportedSpeeds has a Has flag with the same stem, so HasDuration goes with
 * Duration and HasIsMuted with IsMuted.
 */
namespace MediaController.PlayTo
{
    using System;
    using System.Collections.Generic;
    using Elnolin.Sdk.Helper;

    public interface IPlayToDeviceState
    {
        bool CanPlay { get; }

        bool CanPause { get; }

        bool CanNext { get; }

        bool CanPrevious { get; }

        bool CanStop { get; }

        bool CanSeek { get; }

        bool CanSetSpeed { get; }

        IEnumerable<double> SupportedSpeeds { get; }

        bool HasIsPlaying { get; }

        bool HasIsPaused { get; }

        bool HasIsStopped { get; }

        bool HasCurrentSpeed { get; }
        
        bool HasCurrentPosition { get; }

        bool HasDuration { get; }

        bool IsPlaying { get; }

        bool IsPaused { get; }

        bool IsStopped { get; }

        double CurrentSpeed { get; }

        TimeSpan CurrentPosition { get; }

        TimeSpan Duration { get; }

        bool CanSetVolume { get; }

        bool HasVolume { get; }

        double Volume { get; }

        bool CanMute { get; }

        bool HasIsMuted { get; }

        bool IsMuted { get; }
    }
}
