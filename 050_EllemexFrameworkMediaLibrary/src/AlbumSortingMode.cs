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

        ByAge = Date
    }
}
