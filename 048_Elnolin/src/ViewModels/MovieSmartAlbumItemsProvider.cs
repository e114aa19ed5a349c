/*
 * Supplies the movie sidebar category with items by returning the CustomItems of the imported
 * MovieSmartAlbumBrowsingViewModel. MEF passes that view model in through the importing
 * constructor.
 */
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Interfaces;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Ellemex.SdkLibrary.AttributedModel;

namespace Elnolin.ViewModels
{
    [ExportSidebarItemsProvider("SidebarCategory.Movie", 4103)]
    public class MovieSmartAlbumItemsProvider : IItemsProvider
    {
        readonly MovieSmartAlbumBrowsingViewModel albumCategory;

        [ImportingConstructor]
        public MovieSmartAlbumItemsProvider(MovieSmartAlbumBrowsingViewModel albumCategory)
        {
            this.albumCategory = albumCategory;
        }
        /// <summary>
        /// Each get reads CustomItems again, so the sidebar sees whatever list the view model holds
        /// at that moment.
        /// </summary>
        IList IItemsProvider.Items
        {
            get
            {
                return this.albumCategory.CustomItems;
            }
        }
    }
}
