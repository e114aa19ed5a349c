/*
 * Maps a video repeat mode to the playlist repeat mode held in its enum attribute.
 */
using System.Diagnostics;
using Ellemex.Library.Helper;
using Elnolin.Helper;

namespace Elnolin.ViewModels;

internal static class VideoPlaybackExtensions
{
    public static PlaylistRepeatMode ToPlaylistRepeatMode(this VideoPlaybackRepeatMode mode)
    {
        if (EnumAttributeHelper.TryGetAttribute(mode, out GenericAttribute attribute))
        {
            return (PlaylistRepeatMode)attribute.Value;
        }
        // Modes lacking the attribute raise a trace failure, then fall back to None.
        Trace.Fail("Undefined repeat mode.");
        return PlaylistRepeatMode.None;
    }
}
