/*
 * Code-behind for the place-group view's context menu; the constructor only builds the menu
 * defined in XAML.
 */
using Ellemex.Library.Extensions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for PlaceGroupViewContextMenu.xaml
    /// </summary>
    public partial class PlaceGroupViewContextMenu : ContextMenu
    {
        public PlaceGroupViewContextMenu()
        {
            InitializeComponent();
        }
    }
}
