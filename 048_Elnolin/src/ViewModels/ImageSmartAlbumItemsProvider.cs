/*
 * Registers two MEF-exported sidebar item providers, one for the photo category and one for video.
 * Each one exposes the custom items of the smart album manager that is injected into it.
 */
using System.Collections;
using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Interfaces;

namespace Elnolin.ViewModels
{
    [ExportSidebarItemsProvider("SidebarCategory.Photo", 4103)]
    public class ImageSmartAlbumItemsProvider : IItemsProvider
    {
        /// <summary>
        /// Typed as the shared base, so both providers read CustomItems the same way whichever
        /// manager was injected.
        /// </summary>
        private readonly SmartAlbumManagerViewModel albumCategory;

        [ImportingConstructor]
        public ImageSmartAlbumItemsProvider(ImageSmartAlbumManagerViewModel albumCategory)
        {
            this.albumCategory = albumCategory;
        }

        /// <summary>
        /// Explicit implementation, so Items is reachable only through an IItemsProvider reference,
        /// and each access reads CustomItems afresh from the manager.
        /// </summary>
        IList IItemsProvider.Items => albumCategory.CustomItems;
    }

    [ExportSidebarItemsProvider("SidebarCategory.Video", 4103)]
    public class VideoSmartAlbumItemsProvider : IItemsProvider
    {
        private readonly SmartAlbumManagerViewModel albumCategory;

        [ImportingConstructor]
        public VideoSmartAlbumItemsProvider(VideoSmartAlbumManagerViewModel albumCategory)
        {
            this.albumCategory = albumCategory;
        }

        IList IItemsProvider.Items => albumCategory.CustomItems;
    }
}
