/*
 * Track view model enums: thumbnail and audio display states, and whether a track is a video,
 * audio or effect track.
 */
using System.Windows;
using MotionTracker.Helper;

namespace MotionTracker.EditingUI
{
    public enum ThumbNailStatus
    {
        None,
        Beginning,
        BeginningEnd,
        FilmStrip,
        AudioNothing,
        AudioWaveform,
        AudioEnvelope
    }

    public enum TrackViewModelType
    {
        VideoTrack,
        AudioTrack,
        EffectTrack
    }
}
