namespace SelleVan.Common
{
    /// <summary>
    /// File format of a saved snapshot.
    /// </summary>
    public enum SavedPictureFormat
    {
        Png,
        Jpeg,
        Tiff,
        Gif
    }
}
