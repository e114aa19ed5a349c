/*
 * Hidden photo entry with the same title, view mode and browsing view model as the all-photos
 * item, but with no context menu. Because IsLibraryItem returns false, ImageLibrarySidebarCategory
 * shows it only in folder mode, and its category selects it as the folder-mode fallback.
 */
using Elnolin.Resources;
using Elnolin.Sdk.Attributes;
using static Elnolin.Sdk.CompositionHelper;
using Elnolin.Sdk.ViewModels;
using System.Windows;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Represents Image Watched Folders sidebar item.
    /// </summary>
    [ExportSidebarItem("SidebarCategory.Photo", 4110)]
    public class ImageWatchedFoldersSidebarItem : ImageVideoAllSidebarItem
    {
        // Creates a new instance of ImageWatchedFoldersSidebarItem.
        public ImageWatchedFoldersSidebarItem()
            : base(
                Strings.IDS_ALL_PHOTOS, legacydef.MainViewModeIds.ImageLibrary,
                Default.Container.GetExportedValue<ImageBrowsingViewModel>(), "")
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
