using Ellemex.Library.Helper;
using Elnolin.Helper;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The repeat modes of a video's playback (VideoPlaybackExtensions); each carries the playlist repeat mode it stands for.
    /// </summary>
    public enum VideoPlaybackRepeatMode
    {
        [Generic(PlaylistRepeatMode.None)]
        None,

        [Generic(PlaylistRepeatMode.SingleFile)]
        SingleFile,

        [Generic(PlaylistRepeatMode.All)]
        All
    }
}
