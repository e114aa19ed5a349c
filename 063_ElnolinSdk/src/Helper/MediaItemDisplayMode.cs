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
        LargeImageOrVideoPosterAndMetadata = Tile
    }
}
