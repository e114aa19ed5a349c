namespace Ellemex.Library
{
    /// <summary>
    /// Ids of the sidebar's "create new" context menu buttons (the menu items exported for them
    /// name these ids); the hub's sidebar entries hand them to their context menus.
    /// </summary>
    public static class SidebarContextMenuId
    {
        public const string ImageCreateNew = "SidebarContextMenuId.ImageCreateNew";

        public const string VideoCreateNew = "SidebarContextMenuId.VideoCreateNew";
    }
}
