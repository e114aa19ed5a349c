namespace Elnolin.Views
{
    /// <summary>
    /// The context menu of a library's "All" sidebar entry (the items exported for its id).
    /// </summary>
    public class ImageVideoAllSidebarItemContextMenu : ImageVideoSidebarContextMenu
    {
        public ImageVideoAllSidebarItemContextMenu(string contextMenuId)
            : base(contextMenuId)
        {
        }
    }
}
