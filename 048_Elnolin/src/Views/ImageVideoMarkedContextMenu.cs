namespace Elnolin.Views
{
    /// <summary>
    /// The context menu of a "marked" album's items (the items exported for the view's mode).
    /// </summary>
    public class ImageVideoMarkedContextMenu : ViewModeContextMenu
    {
    }
}
