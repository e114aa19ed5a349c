namespace SelleVan.Common
{
    /// <summary>
    /// Orientation of the imported video.
    /// </summary>
    public enum VideoType
    {
        Unknown,
        Vertical,
        portrait
    }
}
