/*
 * Code-behind for the sidebar context menu, which only loads its markup.
 */
using System.Windows.Controls;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for BackItUpSidebarContextMenu.xaml
    /// </summary>
    public partial class BackItUpSidebarContextMenu : ContextMenu
    {
        public BackItUpSidebarContextMenu()
        {
            InitializeComponent();
        }
    }
}
