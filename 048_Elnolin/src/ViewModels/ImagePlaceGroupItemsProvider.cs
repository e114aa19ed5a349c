/*
 * Feeds the Photo sidebar category with the place-group entries of the image places view model,
 * which MEF injects through the constructor; Items returns that view model's SidebarItems each
 * time it is read.
 */
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Interfaces;
using System.Collections;
using System.ComponentModel.Composition;

namespace Elnolin.ViewModels
{
    [ExportSidebarItemsProvider(Resources.SidebarCategory.Photo, 4107)]
    public sealed class ImagePlaceGroupItemsProvider : IItemsProvider
    {
        private ImageVideoPlacesViewModel imageVideoPlacesView;

        [ImportingConstructor]
        public ImagePlaceGroupItemsProvider(ImagePlacesViewModel imageVideoPlacesView)
        {
            this.imageVideoPlacesView = imageVideoPlacesView;
        }

        IList IItemsProvider.Items
        {
            get
            {
                return imageVideoPlacesView.SidebarItems;
            }
        }
    }
}
