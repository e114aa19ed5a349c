using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The hub's sidebar: the items exported at its root (no parent: the app store category, which goes to the main view,
    /// the library's categories and the online storage) and their entries. Selecting an entry (in the
    /// sidebar or through <see cref="SelectedItem"/>) opens its view; the entry last selected in each top category is
    /// remembered apart for the library entries and for the watched-folder entries, so that a category switching between
    /// its library and folder modes can return to it.
    /// </summary>
    [Export]
    public class SidebarViewModel : SidebarCategory
    {
        private readonly Dictionary<SidebarItem, SidebarItem> previousLibraryItems = new Dictionary<SidebarItem, SidebarItem>();
        private readonly Dictionary<SidebarItem, SidebarItem> previousFolderItems = new Dictionary<SidebarItem, SidebarItem>();
        private readonly HashSet<SidebarItem> attachedItems = new HashSet<SidebarItem>();
        private SidebarItem selectedItem;

        public SidebarViewModel()
            : base(SidebarValues.RootId, string.Empty, null, "MainViewMode.Undefined")
        {
        }

        public override string AutomationId
        {
            get { return "Sidebar"; }
        }

        /// <summary>
        /// The entry selected; setting it deselects the previous one and opens the entry's view.
        /// </summary>
        public SidebarItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (selectedItem == value)
                {
                    return;
                }

                var previous = selectedItem;
                selectedItem = value;
                if (previous != null)
                {
                    previous.IsSelected = false;
                }

                if (value != null)
                {
                    value.IsSelected = true;
                    Remember(value);
                    value.OpenCommand.Execute(null);
                }

                ReportPropertyChanged(nameof(SelectedItem));
            }
        }

        /// <summary>
        /// Selects the library entry last selected in the category; false when there is none.
        /// </summary>
        public bool SetPreviousSelectedItem(SidebarCategory category)
        {
            return SelectPrevious(previousLibraryItems, category);
        }

        /// <summary>
        /// Selects the watched-folder entry last selected in the category; false when there is none.
        /// </summary>
        public bool SetPreviousSelectedFolderItem(SidebarCategory category)
        {
            return SelectPrevious(previousFolderItems, category);
        }

        protected override void OnImportsSatisfied()
        {
            base.OnImportsSatisfied();
            Attach(this);
        }

        private bool SelectPrevious(Dictionary<SidebarItem, SidebarItem> previousItems, SidebarCategory category)
        {
            SidebarItem previous;
            if (category == null || !previousItems.TryGetValue(category, out previous) || !category.Descendants.Contains(previous))
            {
                return false;
            }

            SelectedItem = previous;
            return true;
        }

        /// <summary>
        /// Keeps the entry as the last selected one of its top category (library or folder entries apart).
        /// </summary>
        private void Remember(SidebarItem item)
        {
            var topCategory = item;
            while (topCategory.Parent != null && topCategory.Parent != this)
            {
                topCategory = topCategory.Parent;
            }

            if (topCategory == item)
            {
                return;
            }

            (item.IsLibraryItem ? previousLibraryItems : previousFolderItems)[topCategory] = item;
        }

        /// <summary>
        /// Hears of the selection of the entry and, for a category, of its entries, also of those added later.
        /// </summary>
        private void Attach(SidebarItem item)
        {
            if (!attachedItems.Add(item))
            {
                return;
            }

            item.PropertyChanged += Item_PropertyChanged;
            var category = item as SidebarCategory;
            if (category != null)
            {
                ((INotifyCollectionChanged)category.Items).CollectionChanged += CategoryItems_CollectionChanged;
                foreach (var child in category.Items.ToList())
                {
                    Attach(child);
                }
            }
        }

        private void CategoryItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems.OfType<SidebarItem>())
                {
                    Attach(item);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var item in ((IEnumerable<SidebarItem>)sender).ToList())
                {
                    Attach(item);
                }
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var item = sender as SidebarItem;
            if (e.PropertyName == "IsSelected" && item != null && item != this && item.IsSelected)
            {
                SelectedItem = item;
            }
        }
    }
}
