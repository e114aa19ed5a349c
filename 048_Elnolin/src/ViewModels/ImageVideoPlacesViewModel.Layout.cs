using System.Windows;
using Elnolin.Helper;

namespace Elnolin.ViewModels
{
    public partial class ImageVideoPlacesViewModel
    {
        /// <summary>
        /// The size of the stacked thumbnail that stands for a place on the map. No file states it: the
        /// smallest thumbnail size of the SDK.
        /// </summary>
        private const double HTMLThumbnailWidth = Elnolin.Sdk.Helper.ThumbnailHelper.MinThumbnailSize;

        private const double HTMLThumbnailHeight = Elnolin.Sdk.Helper.ThumbnailHelper.MinThumbnailSize;

        public static readonly DependencyProperty PlaceGroupMaxHeightProperty =
            DependencyPropertyFactory.Register<ImageVideoPlacesViewModel, double>(o => o.PlaceGroupMaxHeight);

        public static readonly DependencyProperty IsLimitedFunctionalityProperty =
            DependencyPropertyFactory.Register<ImageVideoPlacesViewModel, bool>(o => o.IsLimitedFunctionality);

        /// <summary>
        /// Whether the selection holds items that only part of the commands can handle (as the
        /// timeline's: the taskbar binds it).
        /// </summary>
        public bool IsLimitedFunctionality
        {
            get { return (bool)GetValue(IsLimitedFunctionalityProperty); }
            set { SetValue(IsLimitedFunctionalityProperty, value); }
        }
    }
}
