/*
 * Feeds the Video sidebar category with the place-group entries of the video places view model,
 * which MEF injects through the constructor; Items returns that view model's SidebarItems each
 * time it is read.
 */
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Interfaces;
using System.Collections;
using System.ComponentModel.Composition;

namespace Elnolin.ViewModels
{
    [ExportSidebarItemsProvider(Resources.SidebarCategory.Video, 4107)]
    public sealed class VideoPlaceGroupItemsProvider : IItemsProvider
    {
        private ImageVideoPlacesViewModel imageVideoPlacesView;

        [ImportingConstructor]
        public VideoPlaceGroupItemsProvider(VideoPlacesViewModel imageVideoPlacesView)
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
