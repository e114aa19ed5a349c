namespace MiniHub.ViewModels.Item
{
    /// <summary>
    /// Stored kinds of smart albums (SmartAlbum.AlbumType) that the album lists read: the same
    /// numbers as the library's SmartAlbumType (RecentlyAdded 1, RecentlyModified 2, the rated
    /// album 3, a user's own smart album 8).
    /// </summary>
    public static class AlbumTypes
    {
        public const int RecentlyAdded = 1;
        public const int RecentlyModified = 2;
        public const int Rated = 3;
        public const int PreviewSelection = 8;
    }
}
