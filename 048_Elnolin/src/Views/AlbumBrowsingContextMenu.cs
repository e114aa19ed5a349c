namespace Elnolin.Views
{
    /// <summary>
    /// The context menu of an album's items (the items exported for the view's mode).
    /// </summary>
    public class AlbumBrowsingContextMenu : ViewModeContextMenu
    {
    }
}
