namespace Elnolin.Views
{
    /// <summary>
    /// The context menu of a smart album's sidebar entry (the items exported for its id).
    /// </summary>
    public class SmartAlbumSidebarContextMenu : ImageVideoSidebarContextMenu
    {
        public SmartAlbumSidebarContextMenu(string contextMenuId)
            : base(contextMenuId)
        {
        }
    }
}
