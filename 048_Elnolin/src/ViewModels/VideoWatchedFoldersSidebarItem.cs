/*
 * Hidden video entry with the same title, view mode and browsing view model as the all-videos
 * item, but with no context menu. Because IsLibraryItem returns false, VideoLibrarySidebarCategory
 * shows it only in folder mode and selects it as the folder-mode fallback.
 */
using Elnolin.Resources;
using Elnolin.Sdk.Attributes;
using static Elnolin.Sdk.CompositionHelper;
using Elnolin.Sdk.ViewModels;
using System.Windows;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Represents Video Watched Folders sidebar item.
    /// </summary>
    [ExportSidebarItem("SidebarCategory.Video", 4110)]
    public class VideoWatchedFoldersSidebarItem : ImageVideoAllSidebarItem
    {
        // Creates a new instance of VideoWatchedFoldersSidebarItem.
        public VideoWatchedFoldersSidebarItem()
            : base(Strings.IDS_ALL_VIDEOS, legacydef.MainViewModeIds.VideoLibrary,
                Default.Container.GetExportedValue<VideoBrowsingViewModel>(), "")
        {
            // Starts hidden to match the category's initial library mode.
            IsVisible = false;
            ContextMenu = null;
        }

        public override bool IsLibraryItem
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns 0 for every drag, whatever the insertion index.
        /// </summary>
        public override int CanDrop(DragEventArgs e, int insertionIndex)
        {
            return 0;
        }
    }
}
