using System.Diagnostics;
using Ellemex.Library.Helper;
using Elnolin.Helper;

namespace Elnolin.ViewModels
{
    internal static class PlaylistPlaybackExtensions
    {
        /// <summary>
        /// The playlist repeat mode the repeat mode stands for (its attribute value), as
        /// VideoPlaybackExtensions does for videos.
        /// </summary>
        public static PlaylistRepeatMode ToPlaylistRepeatMode(this PlaylistPlaybackRepeatMode mode)
        {
            if (EnumAttributeHelper.TryGetAttribute(mode, out GenericAttribute attribute))
            {
                return (PlaylistRepeatMode)attribute.Value;
            }

            Trace.Fail("Undefined repeat mode.");
            return PlaylistRepeatMode.None;
        }
    }
}
