using Ellemex.Library.Helper;
using Elnolin.Helper;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The repeat modes of the music playback (its repeat-mode list); each carries the playlist repeat mode it stands for.
    /// </summary>
    public enum PlaylistPlaybackRepeatMode
    {
        [Generic(PlaylistRepeatMode.None)]
        None,

        [Generic(PlaylistRepeatMode.SingleFile)]
        SingleFile,

        [Generic(PlaylistRepeatMode.All)]
        All
    }
}
