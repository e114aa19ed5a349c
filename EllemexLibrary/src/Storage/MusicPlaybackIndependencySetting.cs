using Ellemex.Library.Helper;

namespace Ellemex.Library.Storage
{
    /// <summary>
    /// The setting of the music playback that runs apart from the library views.
    /// </summary>
    public static class MusicPlaybackIndependencySetting
    {
        /// <summary>
        /// How the music playback repeats; each mode carries the number of the playlist's repeat
        /// mode (none 0, the current item 1, the whole list 2).
        /// </summary>
        public enum MusicPlaybackRepeatMode
        {
            [Generic(0)]
            None,
            [Generic(1)]
            SingleFile,
            [Generic(2)]
            All,
        }
    }
}
