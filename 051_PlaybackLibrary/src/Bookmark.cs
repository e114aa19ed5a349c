using System.Runtime.InteropServices.ComTypes;

namespace PlaybackLibrary
{
    /// <summary>
    /// A bookmark of a disc: the disc's media id and the stream holding the player's state.
    /// </summary>
    public class Bookmark
    {
        public string MediaId { get; set; }

        public IStream BookmarkStream { get; set; }
    }
}
