using Elnolin.Sdk.ViewModels;
using Elnolin.Views;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The sidebar category of the image or the video library ("SidebarCategory.Photo" or "SidebarCategory.Video"):
    /// it holds the library's entries (library mode) and its watched folders (folder mode), and offers the library's
    /// create-new menu.
    /// </summary>
    public abstract class ImageVideoLibrarySidebarCategory : SidebarCategory
    {
        protected ImageVideoLibrarySidebarCategory(string categoryId, string sidebarTitle)
            : base(categoryId, sidebarTitle, null, "MainViewMode.Undefined")
        {
            ContextMenu = new ImageVideoSidebarContextMenu(categoryId == "SidebarCategory.Video" ? "SidebarContextMenuId.VideoCreateNew" : "SidebarContextMenuId.ImageCreateNew");
        }

        public override string AutomationId
        {
            get { return CurrentCategoryId; }
        }
    }
}
