namespace Elnolin.Views
{
    /// <summary>
    /// The context menu of an album's sidebar entry (the items exported for its id).
    /// </summary>
    public class AlbumSidebarContextMenu : ImageVideoSidebarContextMenu
    {
        public AlbumSidebarContextMenu(string contextMenuId)
            : base(contextMenuId)
        {
        }
    }
}
