using System.Windows;
using Elnolin.Helper;

namespace Elnolin.ViewModels
{
    public partial class ImageVideoPlacesViewModel
    {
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
