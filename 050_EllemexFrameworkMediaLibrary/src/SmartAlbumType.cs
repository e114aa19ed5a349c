namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Smart album type
    /// </summary>
    public enum SmartAlbumType
    {
        /// <summary>
        /// ALL
        /// </summary>
        None = 0,

        /// <summary>
        /// recently added
        /// </summary>
        RecentlyAdded = 1,

        /// <summary>
        /// recently modified
        /// </summary>
        RecentlyModified = 2,

        /// <summary>
        /// rating=1
        /// </summary>
        Rating1 = 3,

        /// <summary>
        /// rating>=2
        /// </summary>
        Rating2 = 4,

        /// <summary>
        /// rating>=3
        /// </summary>
        Rating3 = 5,

        /// <summary>
        /// rating>=4
        /// </summary>
        Rating4 = 6,

        /// <summary>
        /// rating=5
        /// </summary>
        Rating5 = 7,

        /// <summary>
        /// normal album
        /// </summary>
        Normal = 8,

        /// <summary>
        /// empty album
        /// </summary>
        Empty = 9,

        Added = RecentlyAdded,
        Modified = RecentlyModified
    }
}
