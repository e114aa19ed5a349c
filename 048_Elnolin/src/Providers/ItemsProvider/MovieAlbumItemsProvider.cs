/*
 * Exposes the custom items of the injected MovieAlbumBrowsingViewModel as a sidebar items
 * provider, registered through an export attribute under a sidebar category key.
 */
using System.Collections;
using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Interfaces;
using Elnolin.ViewModels;

namespace Elnolin.Providers.ItemsProvider
{
    [ExportSidebarItemsProvider("SidebarCategory.Movie", 4105)]
    public class MovieAlbumItemsProvider : IItemsProvider
    {
        private readonly MovieAlbumBrowsingViewModel albumCategory;

        [ImportingConstructor]
        public MovieAlbumItemsProvider(MovieAlbumBrowsingViewModel albumCategory)
        {
            this.albumCategory = albumCategory;
        }

        #region IItemsProvider Members
        /// <summary>
        /// Explicit implementation, so Items is reachable only through an IItemsProvider reference;
        /// each read goes back to the view model's CustomItems.
        /// </summary>
        IList IItemsProvider.Items => albumCategory.CustomItems;

        #endregion
    }
}
