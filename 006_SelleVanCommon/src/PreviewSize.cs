namespace SelleVan.Common
{
    /// <summary>
    /// Preview quality.
    /// </summary>
    public enum PreviewSize
    {
        QualityMedium,
        Normal,
        High,
        Custom
    }
}
