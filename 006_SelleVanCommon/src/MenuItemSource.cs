using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SelleVan.Common
{
    /// <summary>
    /// The data behind one menu item: its header, its command and its sub-items.
    /// </summary>
    public class MenuItemSource
    {
        private readonly ObservableCollection<MenuItemSource> items = new ObservableCollection<MenuItemSource>();

        public object Header { get; set; }

        public ICommand Command { get; set; }

        public ObservableCollection<MenuItemSource> Items
        {
            get { return items; }
        }
    }
}
