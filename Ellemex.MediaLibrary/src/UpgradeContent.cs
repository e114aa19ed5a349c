namespace Ellemex.MediaLibrary
{
    /// <summary>
    /// A part of the library that an upgrade of the database brings up to date; the indexing
    /// manager runs one upgrade task for each.
    /// </summary>
    public enum UpgradeContent
    {
        Thumbnails,
        Metadata,
        TimeSource,
        AlbumInformation,
        SmartAlbumInformation,
        NewTagInformation,
        WatchFolderInformation,
        MimeTypeTable,
        RemoveUnsupportedFiles,
        GPSInfo,
        PlaceType,
    }
}
