namespace SelleVan.Common
{
    /// <summary>
    /// Kind of title.
    /// </summary>
    public enum TitleType
    {
        None
    }
}
