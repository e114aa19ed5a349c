namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Used to dispatch logic for slideshow and Photobook
    /// </summary>
    public enum SlideshowKind
    {
        /// <summary>
        /// slideshow playlist 
        /// </summary>
        Slideshow = 0,

        /// <summary>
        /// Photobook Playlist
        /// </summary>
        Photobook = 1
    }
}
