/*
 * Feeds the places view model's sidebar items into the photo/video sidebar category, registered
 * with the value 4106. The view model arrives through composition at construction, and each read
 * of Items forwards to its SidebarItems.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel.Composition;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.Attributes;

namespace Elnolin.ViewModels
{
    [ExportSidebarItemsProvider("SidebarCategory.PhotoVideo", 4106)]
    public sealed class PlaceGroupItemsProvider : IItemsProvider
    {
        ImageVideoPlacesViewModel imageVideoPlacesView;

        /// <summary>
        /// MEF calls this constructor and fills the parameter from the container's
        /// ImageVideoPlacesViewModel export.
        /// </summary>
        [ImportingConstructorAttribute]
        public PlaceGroupItemsProvider(ImageVideoPlacesViewModel imageVideoPlacesView)
        {
            this.imageVideoPlacesView = imageVideoPlacesView;
        }

        /// <summary>
        /// Implemented explicitly, so Items is reachable only through an IItemsProvider reference.
        /// </summary>
        IList IItemsProvider.Items
        {
            get
            {
                return imageVideoPlacesView.SidebarItems;
            }
        }
    }
}
