namespace Elnolin.Views
{
    /// <summary>
    /// The context menu of a "marked" album's sidebar entry (the items exported for its id).
    /// </summary>
    public class ImageVideoMarkedSidebarItemContextMenu : ImageVideoSidebarContextMenu
    {
        public ImageVideoMarkedSidebarItemContextMenu(string contextMenuId)
            : base(contextMenuId)
        {
        }
    }
}
