namespace SelleVan.Common
{
    /// <summary>
    /// Aspect ratio of a title.
    /// </summary>
    public enum OptionsAspectRatio
    {
        None
    }
}
