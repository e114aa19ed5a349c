/*
 * Enums for the assets view's display mode and for the media kinds a track can be added for.
 */
using System.Windows.Controls;

namespace MotionTracker.EditingUI
{
    public enum AssetsViewMode
    {
        Unknown,
        ThumbnailMode,
        ListMode
    }

    public enum AddTrackType
    {
        Video,
        Audio,
        VideoAudio
    }
}
