namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Smart album sort mode
    /// </summary>
    public enum SmartAlbumSortMode
    {
        /// <summary>
        /// sort by date
        /// </summary>
        Date = 0,

        /// <summary>
        /// sort by name
        /// </summary>
        Name = 1,

        /// <summary>
        /// sort by type
        /// </summary>
        Type = 2,

        /// <summary>
        /// sort by path
        /// </summary>
        FileName = 3,

        // The names the hub's movie and TV show smart albums are created with.
        SongsTitleSortOrder = Name,
        AddedAscending = Date
    }
}
