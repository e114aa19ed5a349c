namespace SelleVan.Common
{
    /// <summary>
    /// How a picture-in-picture clip is placed on the timeline.
    /// </summary>
    public enum StretchType
    {
        Normal,
        Insert,
        Overwrite,
        Split
    }
}
