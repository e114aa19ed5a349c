namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Playlist type.
    /// </summary>
    public enum PlaylistType
    {
        /// <summary>
        /// Normal list.
        /// </summary>
        NormalList = 0,

        /// <summary>
        /// Burn list.
        /// </summary>
        BurnList = 1,

        /// <summary>
        /// Album list.
        /// </summary>
        AlbumList = 2,

        /// <summary>
        /// Music Video marked list.
        /// </summary>
        MusicMarkedList = 3,

        /// <summary>
        /// Album marked list.
        /// </summary>
        AlbumMarkedList = 4,

        /// <summary>
        /// PhotoAlbum list.
        /// </summary>
        PhotoAlbumList = 5,

        /// <summary>
        /// VideoAlbum list.
        /// </summary>
        VideoAlbumList = 6,

        /// <summary>
        /// MovieAlbum list.
        /// </summary>
        MovieAlbumList = 7,

        /// <summary>
        /// TVShow list.
        /// </summary>
        TVShowAlbumList = 8,
        
        /// <summary>
        /// Photo marked list.
        /// </summary>
        PhotoMarkedList = 9,

        /// <summary>
        /// Video marked list.
        /// </summary>
        VideoMarkedList = 10,

        /// <summary>
        /// Music Imported list.
        /// </summary>
        MusicImportedList = 11
    }
}
