namespace SelleVan.Common
{
    /// <summary>
    /// How a picture-in-picture clip is stretched.
    /// </summary>
    public enum StretchOption
    {
        None
    }
}
