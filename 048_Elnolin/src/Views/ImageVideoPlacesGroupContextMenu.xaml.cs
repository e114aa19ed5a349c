/*
 * Code-behind for the image and video place-group context menu; the constructor only builds the
 * menu defined in XAML.
 */
using Ellemex.Library.Extensions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for ImageVideoPlacesGroupContextMenu.xaml
    /// </summary>
    public partial class ImageVideoPlacesGroupContextMenu : ContextMenu
    {
        public ImageVideoPlacesGroupContextMenu()
        {
            InitializeComponent();
        }
    }
}
