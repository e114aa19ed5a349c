/*
 * Context menu for the place-group sidebar whose createNew element receives the caller's
 * identifier as its ContextMenuName when the menu is built.
 */
using Ellemex.Library.Extensions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for PlaceGroupSidebarContextMenu.xaml
    /// </summary>
    public partial class PlaceGroupSidebarContextMenu : ContextMenu
    {
        public PlaceGroupSidebarContextMenu(string createNewButtonId)
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates createNew.
            createNew.ContextMenuName = createNewButtonId;
        }
    }
}
