namespace Elnolin.Resources
{
    /// <summary>
    /// Ids of the sidebar categories that sidebar items and item providers are exported into (the
    /// strings the library categories register under).
    /// </summary>
    internal static class SidebarCategory
    {
        public const string Photo = "SidebarCategory.Photo";

        public const string Video = "SidebarCategory.Video";
    }
}
