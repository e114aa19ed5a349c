namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Album sorting mode
    /// </summary>
    public enum AlbumSortingMode
    {
        /// <summary>
        /// manually in M.A.P.
        /// </summary>
        Manually,

        /// <summary>
        /// album date
        /// </summary>
        Date,

        /// <summary>
        /// album type
        /// </summary>
        Type,

        /// <summary>
        /// album name
        /// </summary>
        Name,

        /// <summary>
        /// album file name
        /// </summary>
        FileName,

        ByAge = Date,
        Manual = Manually,
        Arbitrary = Manually,

        // The names the playlist views use for the modes above.
        PlaylistSortManually = Manually,
        PlaylistDateDescending = Date,
        PlaylistTypeAscending = Type,
        PlaylistTitleAscending = Name,
        PlaylistFilenameAscending = FileName
    }
}
