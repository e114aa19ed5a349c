namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// How media items are laid out in a list: as tiles or as detail rows.
    /// </summary>
    public enum MediaItemDisplayMode
    {
        Tile,
        Detail,

        // The name the browser's timeline uses for its thumbnails (large pictures or video posters).
        LargeImageOrVideoPosterAndMetadata = Tile,

        // The names the hub's movie album, movie smart album and places views use for their
        // thumbnail layouts.
        Thumbnail = Tile,
        Fit = Tile,
        AutoDisplays = Tile,

        // The name the face views use for their item layout.
        MediaItem = Tile
    }
}
