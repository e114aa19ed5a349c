using Elnolin.Resources;
using Elnolin.Sdk.Attributes;
using static Elnolin.Sdk.CompositionHelper;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Represents a video library sidebar item.
    /// </summary>
    [ExportSidebarItem("SidebarCategory.Video", 4101)]
    public class VideoAllSidebarItem : ImageVideoAllSidebarItem
    {
        // Creates a new instance of VideoAllSidebarItem.
        public VideoAllSidebarItem()
            : base(
                Strings.IDS_ALL_VIDEOS, legacydef.MainViewModeIds.VideoLibrary,
                Default.Container.GetExportedValue<VideoBrowsingViewModel>(),
                "SidebarContextMenuId.VideoCreateNew")
        {
        }
    }
}
