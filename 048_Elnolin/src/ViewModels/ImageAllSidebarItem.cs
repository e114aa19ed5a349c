using Elnolin.Resources;
using Elnolin.Sdk.Attributes;
using static Elnolin.Sdk.CompositionHelper;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Represents an image library sidebar item.
    /// </summary>
    [ExportSidebarItem("SidebarCategory.Photo", 4101)]
    public class ImageAllSidebarItem : ImageVideoAllSidebarItem
    {
        // Creates a new instance of ImageAllSidebarItem.
        public ImageAllSidebarItem()
            : base(
                Strings.IDS_ALL_PHOTOS, legacydef.MainViewModeIds.ImageLibrary,
                Default.Container.GetExportedValue<ImageBrowsingViewModel>(),
                "SidebarContextMenuId.ImageCreateNew")
        {
        }
    }
}
