/*
 * Exports a sidebar items provider under the TV show category key with order 4103; its items are
 * the CustomItems list of the injected TV show smart album browsing view model.
 */
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Interfaces;
using System.Collections;
using System.ComponentModel.Composition;

namespace Elnolin.ViewModels
{
    [ExportSidebarItemsProvider("SidebarCategory.TVShow", 4103)]
    public class TVShowSmartAlbumItemsProvider : IItemsProvider
    {
        readonly TVShowSmartAlbumBrowsingViewModel albumCategory;

        [ImportingConstructor]
        public TVShowSmartAlbumItemsProvider(TVShowSmartAlbumBrowsingViewModel albumCategory)
        {
            this.albumCategory = albumCategory;
        }

        IList IItemsProvider.Items => albumCategory.CustomItems;
    }
}
