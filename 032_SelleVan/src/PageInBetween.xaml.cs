using System.Windows.Controls;

namespace SelleVan
{
    /// <summary>
    /// The start page's edit-type menus (PageStart.SelectPageContent adds it over the start page's
    /// view model): the capture/import, edit and create/export menus.
    /// </summary>
    public partial class PageInBetween : UserControl
    {
        public PageInBetween()
        {
            InitializeComponent();
        }
    }
}
