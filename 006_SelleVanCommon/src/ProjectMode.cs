namespace SelleVan.Common
{
    /// <summary>
    /// Kind of project last used.
    /// </summary>
    public enum ProjectMode
    {
        Easy,
        Advanced,
        ExpressMovie,
        AdvancedMovie,
        DragDrop
    }
}
