namespace SelleVan.Common
{
    /// <summary>
    /// Editing view of a title.
    /// </summary>
    public enum TitleViewMode
    {
        None,
        Easy,
        Advanced
    }
}
