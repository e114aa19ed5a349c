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
        // The names the browser's album list maps to its normal smart albums (a user's own album
        // and a sub-album).
        BookMark = Normal,
        Child = Empty,
        // The hub's TV show smart albums: a user's filtered album; the default albums lie below it
        // (the movie view's bound 8).
        Filter = Normal,
        Modified = RecentlyModified,

        // The names the hub's smart-album views use.
        Recent_Added = RecentlyAdded,
        Recent_Modified = RecentlyModified,

        /// <summary>
        /// rated items (any rating): the rating album, whose row the browser finds by AlbumType 3
        /// </summary>
        Rated = Rating1,

        /// <summary>
        /// items of a tag
        /// </summary>
        Tag = 11,

        Tagged = Tag,

        /// <summary>
        /// disliked items
        /// </summary>
        DisLikes = 12,

        /// <summary>
        /// items of a genre
        /// </summary>
        Genres = 13
    }
}
