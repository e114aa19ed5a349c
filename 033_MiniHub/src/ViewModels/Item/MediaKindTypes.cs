namespace MiniHub.ViewModels.Item
{
    /// <summary>
    /// Stored media kinds of smart albums (SmartAlbum.MediaKindType): the library's
    /// SmartAlbumMediaKindType numbers.
    /// </summary>
    public static class MediaKindTypes
    {
        public const long Picture = 0;
        public const long Video = 1;
        public const long Movie = 2;
        public const long TVShow = 3;
    }
}
