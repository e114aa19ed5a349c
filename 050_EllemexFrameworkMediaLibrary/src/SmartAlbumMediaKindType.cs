namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Smart Album Media Kind Type
    /// </summary>
    public enum SmartAlbumMediaKindType
    {
        /// <summary>
        /// Photo
        /// </summary>
        Photo = 0,

        /// <summary>
        /// Video
        /// </summary>
        Video = 1,

        /// <summary>
        /// Movie
        /// </summary>
        Movie = 2,

        /// <summary>
        /// TVShow
        /// </summary>
        TVShow = 3
    }
}
