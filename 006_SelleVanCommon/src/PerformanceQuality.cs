namespace SelleVan.Common
{
    /// <summary>
    /// The performance class a content template is made for; only the high class is told apart
    /// (it is the HD version of a theme).
    /// </summary>
    public enum PerformanceQuality
    {
        PerformanceHigh = 1,
    }
}
