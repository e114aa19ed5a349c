using System.Collections;
using System.ComponentModel.Composition;
using Ellemex.Library.Diagnostics;
using Ellemex.MediaUI.DataServices;
using Ellemex.MediaUI.ExpressionFramework;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Interfaces;
using Ellemex.MediaUI;
using Ellemex.MediaUI.Controls;
using Ellemex.MediaUI.DataModel;
using Error = Ellemex.Library.Error;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Registers for the photo sidebar under key 0x100F; the video provider below uses the same key
    /// under its own category.
    /// </summary>
    [ExportSidebarItemsProvider("SidebarCategory.Photo", 0x100F/*MHP18-788 Add all folders to video and photo list, not just data disc folders, MHP22-9524 - Add item "Set Up Folders" in the popup right click menu for Onescreen/Manage folders*/)]
    public class ImageFolderItemsProvider : IItemsProvider
    {
        private readonly ImageLibraryViewModel folderCategory;

        [ImportingConstructor]
        public ImageFolderItemsProvider()
        {
            // Folders are loaded once at construction, before the sidebar first reads Items.
            ImageLibraryViewModel imageCategory = CompositionHelper.Default.Container.GetExportedValue<ImageLibraryViewModel>();
            this.folderCategory = imageCategory;
            imageCategory.LoadFolders();
        }

        #region IItemsProvider Member

        IList IItemsProvider.Items
        {
            get
            {
                // Returns the view model's own list, not a copy, so later changes to CustomItems
                // show up in the sidebar.
                return this.folderCategory.CustomItems;
            }
        }
        #endregion
    }

    [ExportSidebarItemsProvider("SidebarCategory.Video", 0x100F/*MHP18-788 Add all folders to video and photo list, not just data disc folders*/)]
    public class VideoFolderItemsProvider : IItemsProvider
    {
        private readonly VideoLibraryViewModel folderCategory;

        [ImportingConstructor]
        public VideoFolderItemsProvider()
        {
            // Same as the photo provider: folders load once when MEF creates this provider.
            VideoLibraryViewModel videoCategory = CompositionHelper.Default.Container.GetExportedValue<VideoLibraryViewModel>();
            this.folderCategory = videoCategory;
            videoCategory.LoadFolders();
        }

        #region IItemsProvider Member

        IList IItemsProvider.Items
        {
            get
            {
                return this.folderCategory.CustomItems;
            }
        }
        #endregion
    }
}
