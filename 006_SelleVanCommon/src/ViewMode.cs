namespace SelleVan.Common
{
    /// <summary>
    /// How a library view shows its items.
    /// </summary>
    public enum ViewMode
    {
        ThumbnailMode
    }
}
