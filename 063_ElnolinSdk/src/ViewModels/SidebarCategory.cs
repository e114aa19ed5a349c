using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Interfaces;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Abstract SidebarCategory, which shoud be used for custom categories
    /// </summary>
    public abstract class SidebarCategory : SidebarItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SidebarCategory class
        /// </summary>
        /// <param name="categoryId">The current category id</param>
        /// <param name="sidebarTitle">The sidebar item's title</param>
        /// <param name="icon">The sidebar item's icon</param>
        /// <param name="viewMode">The resource view mode in the stage</param>
        protected SidebarCategory(string categoryId, string sidebarTitle, string icon, string viewMode)
            : base(icon, viewMode)
        {
            this.SidebarTitle = sidebarTitle;
            this.categoryId = categoryId;
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the SidebarCategory class
        /// </summary>
        /// <param name="categoryId">The current category id</param>
        /// <param name="sidebarTitle">The sidebar item's title</param>
        /// <param name="icon">The sidebar item's icon</param>
        /// <param name="viewMode">The resource view mode in the stage</param>
        /// <param name="itemContext">The item context to displayed</param>
        protected SidebarCategory(string categoryId, string sidebarTitle, string icon, string viewMode, object itemContext)
            : base(icon, viewMode, itemContext)
        {
            this.SidebarTitle = sidebarTitle;
            this.categoryId = categoryId;
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the SidebarCategory class
        /// </summary>
        /// <param name="categoryId">The current category id</param>
        /// <param name="sidebarTitle">The sidebar item's title</param>
        /// <param name="icon">The sidebar item's icon</param>
        /// <param name="viewModelProxy">The ViewModelProxy</param>
        protected SidebarCategory(string categoryId, string sidebarTitle, string icon, ViewModelProxy viewModelProxy)
            : base(icon, viewModelProxy)
        {
            this.SidebarTitle = sidebarTitle;
            this.categoryId = categoryId;
            Initialize();
        }

        /// <summary>
        /// Shared by all three constructors and called after categoryId is set. The handler is
        /// attached before any item can be added, so every later change to items reaches
        /// OnItemsCollectionChanged.
        /// </summary>
        private void Initialize()
        {
            IsFirstExpanded = true;
            HasSeparator = true;
            items.CollectionChanged += Items_CollectionChanged;

            ItemsByAutomationId = new ItemsByAutomationIdIndexer(this.items);
        }
        #endregion

        /// <summary>
        /// Occurs when item in category was changed, added or deleted
        /// </summary>
        public static event EventHandler<CategoryItemChangedEventArgs> CategoryChanged;

        #region Fields

        private bool isExpanded;
        private readonly ObservableCollection<SidebarItem> customItems = new ObservableCollection<SidebarItem>();
        private readonly ObservableCollection<SidebarItem> importedItems = new ObservableCollection<SidebarItem>();
        /// <summary>
        /// The composite collection shown in the sidebar. OnImportsSatisfied sets its Content to
        /// the source lists: importedItems, then customItems, then each provider's Items.
        /// </summary>
        private readonly ObservableCompositeCollection<SidebarItem> items = new ObservableCompositeCollection<SidebarItem>();
        private readonly string categoryId;
        /// <summary>
        /// Filled by MEF, and AllowRecomposition lets the set change after composition. It starts
        /// as an empty array, so synchronising before any import arrives yields no items. Only
        /// exports whose ParentId equals categoryId belong to this category.
        /// </summary>
        [ImportMany(typeof(SidebarItem), AllowRecomposition = true)]
        private IEnumerable<Lazy<SidebarItem, IExportSidebarItemMetadata>> lazyImportedItems = new Lazy<SidebarItem, IExportSidebarItemMetadata>[0];

        /// <summary>
        /// The contract name keeps these providers apart from other IItemsProvider exports. Each
        /// provider's whole Items list becomes one source of the composite collection.
        /// </summary>
        [ImportMany("SidebarItemsProvider", typeof(IItemsProvider), AllowRecomposition = true)]
        private IEnumerable<Lazy<IItemsProvider, IExportSidebarItemMetadata>> lazyImportedProviders = new Lazy<IItemsProvider, IExportSidebarItemMetadata>[0];
        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether SidebarItem has children
        /// </summary>
        public override bool IsCategory
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether SidebarItem is expanded or not
        /// </summary>
        public override bool HasChildren
        {
            get
            {
                // True as soon as any source list holds an item. Change notification for it comes
                // from Items_CollectionChanged and OnImportsSatisfied.
                return this.items.Count > 0;
            }
        }

        /// <summary>
        /// Gets the items in this SidebarItem
        /// </summary>
        public ObservableCompositeCollection<SidebarItem> Items
        {
            get
            {
                return this.items;
            }
        }

        /// <summary>
        /// Gets the items which defined in SidebarViewModel or MainView
        /// </summary>
        public ObservableCollection<SidebarItem> CustomItems
        {
            get { return this.customItems; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether SidebarCategory is Library Category or not
        /// </summary>
        public virtual bool IsLibraryMode { get; set; }

        /// <summary>
        /// Get or set indexer of Item in SidebarCategory.
        /// </summary>
        public ItemsByAutomationIdIndexer ItemsByAutomationId { get; private set; }
        #endregion

        #region Event Handler
        private void Items_CollectionChanged(object sender, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Derived handling runs before Items and HasChildren are reported, so bindings re-read
            // state that has already been updated.
            this.OnItemsCollectionChanged(sender, e);

            this.ReportPropertyChanged("Items");

            this.ReportPropertyChanged("HasChildren");
        }

        /// <summary>
        /// Called when the Items collection was changed
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The event args</param>
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "item")]
        protected virtual void OnItemsCollectionChanged(object sender, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            switch (e.Action)
            {
                case global::System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    // OldStartingIndex is the position of the first removed item. The index is
                    // advanced once per removed item.
                    var index = e.OldStartingIndex;
                    foreach (var item in e.OldItems)
                    {
                        var removedItem = (SidebarItem)item;

                        // Once the selection has been moved, the loop stops and no IsRemoved event
                        // is raised for the remaining removed items.
                        if (this.UpdateSelectionOnItemRemoved((SidebarItem)e.OldItems[0], index++))
                        {
                            return;
                        }

                        // Raised per removed item while the selection is left alone.
                        this.OnCategoryChanged(new CategoryItemChangedEventArgs { IsRemoved = true });
                    }
                    break;

                case global::System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                case global::System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    if (e.NewItems != null)
                    {
                        // OfType skips entries that are not SidebarItem instead of failing on a
                        // cast.
                        var newItems = e.NewItems.OfType<SidebarItem>();
                        foreach (var newItem in newItems)
                        {
                            // Runs for every source (imported, custom or provider), so all items
                            // point back to this category.
                            newItem.Parent = this;
                        }

                        // One IsAdded event per change, not per added item.
                        this.OnCategoryChanged(new CategoryItemChangedEventArgs { IsAdded = true });
                    }
                    break;

                default:
                    break;
            }
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// Gets the current category's id.
        /// </summary>
        public override string CurrentCategoryId
        {
            get
            {
                return this.categoryId;
            }
        }

        /// <summary>
        /// The click event
        /// </summary>
        public override void OnClick()
        {
            this.IsExpanded = !this.isExpanded;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the category is expanded first or not
        /// </summary>
        public bool IsFirstExpanded
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the category is expanded or not
        /// </summary>
        public override bool IsExpanded
        {
            get { return this.isExpanded; }
            set
            {
                // Equal values are ignored, so repeated sets raise neither PropertyChanged nor
                // CategoryChanged.
                if (this.isExpanded != value)
                {
                    this.isExpanded = value;
                    this.ReportPropertyChanged("IsExpanded");
                    // IsExpanded = true marks a change of expansion state, and it is also sent
                    // when collapsing.
                    this.OnCategoryChanged(new CategoryItemChangedEventArgs { IsExpanded = true });
                }
            }
        }

        /// <summary>
        /// Expands the category without raising the CategoryChanged event
        /// </summary>
        public void ExpandedWithoutSelect()
        {
            // Writes the field directly to skip the setter's CategoryChanged event.
            // PropertyChanged is still raised, even when the category was already expanded.
            this.isExpanded = true;
            this.ReportPropertyChanged("IsExpanded");
        }

        /// <summary>
        /// Gets the toggle expanded command
        /// </summary>
        public ICommand ToggleExpandedCommand
        {
            get
            {
                // Each get returns a new command. It toggles through the property, so
                // CategoryChanged is raised.
                return new GenericCommand
                {
                    ExecuteCallback = (param) => this.IsExpanded = !this.IsExpanded
                };
            }
        }

        /// <summary>
        /// Updates the selection after deleting an item.
        /// </summary>
        /// <param name="removedItem">The item to remove</param>
        /// <param name="index">The index of removed item</param>
        /// <returns>Returns a value indicating whether the selection was updated or not</returns>
        private bool UpdateSelectionOnItemRemoved(SidebarItem removedItem, int index)
        {
            // Only the removal of the active item, or of a subcategory holding it at any depth,
            // needs a new selection. Otherwise the caller reports a plain removal.
            if (!removedItem.IsActiveItem && !(removedItem is SidebarCategory && ((SidebarCategory)removedItem).Descendants.Any(item => item.IsActiveItem)))
            {
                return false;
            }

            // Try to select the previous item 
            var newItemIndex = index - 1;

            // Search in Z-order
            for (; newItemIndex >= 0; newItemIndex--)
            {
                // The removed item is already gone from items, so index - 1 is its former
                // predecessor. Hidden items are skipped; for a removal at 3 this checks 2, 1 and 0
                // in turn.
                if (!this.items[newItemIndex].IsHidden)
                {
                    break;
                }
            }

            // If nothing found, search the items with higher indices
            if (newItemIndex < 0)
            {
                // items[index] is now the item that followed the removed one. For a removal at 3
                // the search continues with the former item 4.
                newItemIndex = index;
                for (; newItemIndex < this.items.Count; newItemIndex++)
                {
                    if (!this.items[newItemIndex].IsHidden)
                    {
                        break;
                    }
                }
            }

            // Equals Count when the category is empty or every remaining item is hidden.
            if (newItemIndex < this.items.Count)
            {
                // Make sure library items will not be deleted and switched to stage items, or vice versa.
                SidebarItem itemToSelect;
                // Selection does not cross between library and non-library items. The first item
                // of the removed item's kind is chosen instead, or null if there is none.
                if (removedItem.IsLibraryItem && !items[newItemIndex].IsLibraryItem)
                {
                    itemToSelect = items.FirstOrDefault(item => item.IsLibraryItem);
                }
                else if (!removedItem.IsLibraryItem && items[newItemIndex].IsLibraryItem)
                {
                    itemToSelect = items.FirstOrDefault(item => !item.IsLibraryItem);
                }
                else
                {
                    // otherwiese, normal case.
                    itemToSelect = this.items[newItemIndex];
                }

                this.OnCategoryChanged(new CategoryItemChangedEventArgs { ItemToSelect = itemToSelect });
            }
            else if (!removedItem.IsCategory && !removedItem.IsLibraryItem)
            {
                // If no items are left, select the category
                this.OnCategoryChanged(new CategoryItemChangedEventArgs { ItemToSelect = this });
            }
            else if (Parent != null && Parent.Items.Any())
            {
                // This is reached only for a category or library item with no visible sibling
                // left. The parent is expanded and its first item selected.
                Parent.IsExpanded = true;
                OnCategoryChanged(new CategoryItemChangedEventArgs { ItemToSelect = Parent.Items.First() });
            }

            // Returns true even when no branch raised an event, which still stops the caller's
            // loop.
            return true;
        }

        /// <summary>
        /// Gets sidebar item from items with special itemContext
        /// </summary>
        /// <param name="itemContext">Target itemConext</param>
        /// <returns>SidebarItem Found</returns>
        public SidebarItem FindItem(object itemContext)
        {
            // Object == compares references, and only direct items are searched, not descendants.
            return this.Items.FirstOrDefault(item => item.ItemContext == itemContext);
        }

        /// <summary>
        /// Keeps the exports whose ParentId matches this category and orders them by Priority.
        /// OrderBy is stable, so equal priorities keep export order. The query is deferred, and
        /// reading Value creates each export on first use.
        /// </summary>
        private IEnumerable<T> GetEffectiveItems<T>(IEnumerable<Lazy<T, IExportSidebarItemMetadata>> allItems)
        {
            return allItems.Where(item => item.Metadata.ParentId == this.categoryId)
                .OrderBy(item => item.Metadata.Priority)
                .Select(item => item.Value);
        }

        /// <summary>
        /// Called when imports were satisfied
        /// </summary>
        protected override void OnImportsSatisfied()
        {
            base.OnImportsSatisfied();

            // Synchronize the imported items with the ones that already are in the ItemsList
            SynchronizeLists(this.importedItems, this.lazyImportedItems);

            // Remove the app store category from importedItems and store it in MainView for reuse.
            SidebarItem appStoreCategory = importedItems.FirstOrDefault(item => item.CurrentCategoryId == "Sidebar.EllemexStore");
            // The store category is matched by its fixed category id and handed to MainView, so it
            // never appears among this category's items.
            if (appStoreCategory != null)
            {
                importedItems.Remove(appStoreCategory);
                MainView.SetAppStoreCategory(appStoreCategory);
            }

            // Add lists of items to synchronize with (that are synchronized already)
            var additionalSyncTargets = new List<IList>();
            // The order of these sources sets the display order: imported items, then custom
            // items, then providers by Priority.
            additionalSyncTargets.Add(importedItems);
            additionalSyncTargets.Add(this.customItems);

            // Add results of item providers to synchronize with
            foreach (var provider in GetEffectiveItems(this.lazyImportedProviders))
            {
                additionalSyncTargets.Add(provider.Items);
            }

            // Source lists that are no longer wanted are removed and new ones are appended at the
            // end.
            SynchronizeLists(items.Content, additionalSyncTargets);
            // Reported here whatever the composite collection raised on its own.
            ReportPropertyChanged("HasChildren");
        }

        /// <summary>
        /// Synchronizes two lists so they contain the same items in the same order
        /// </summary>
        /// <typeparam name="TItemType">The type of items contained in the two lists</typeparam>
        /// <param name="target">The list to modify so it contains all items of the reference list</param>
        /// <param name="reference">The reference list containing the items the target list must contain</param>
        private static void SynchronizeLists<TItemType>(IList<TItemType> target, IList<TItemType> reference)
        {
            // Both differences are materialised before target is changed. Except uses default
            // equality and drops duplicates. Kept items stay in place and new ones are appended,
            // so target [A,C] with reference [A,B,C] becomes [A,C,B].
            var itemsToRemove = target.Except(reference).ToArray();
            var itemsToAdd = reference.Except(target).ToArray();

            foreach (var itemToRemove in itemsToRemove)
            {
                target.Remove(itemToRemove);
            }

            foreach (var itemToAdd in itemsToAdd)
            {
                target.Add(itemToAdd);
            }
        }

        /// <summary>
        /// Synchronizes the items list with a list of lazy loaded items
        /// </summary>
        /// <typeparam name="TItemType">The type of the items contained in the list that should be synchronized</typeparam>
        /// <param name="target">The list that should be synchronized</param>
        /// <param name="reference">The reference list with lazy loaded items</param>
        private void SynchronizeLists<TItemType>(IList<TItemType> target, IEnumerable<Lazy<TItemType, IExportSidebarItemMetadata>> reference)
        {
            // First remove all items that are no longer in the list of exported items
            var effectiveItems = this.GetEffectiveItems(reference);
            var toRemove = target.Except(effectiveItems).ToArray();
            foreach (var item in toRemove)
            {
                target.Remove(item);
            }

            // Insert each imported item depending on it's priority
            var sortedLazyImportedItems = reference.Where(item => item.Metadata.ParentId == this.categoryId).OrderBy(item => item.Metadata.Priority);
            // Walks the sorted exports with a running position and inserts any export not already
            // at that position. Target [A,C] with exports [A,B,C] gets B inserted at 1, giving
            // [A,B,C].
            int index = 0;
            foreach (var lazyImportedItem in sortedLazyImportedItems)
            {
                if (target.Count <= index || !(Equals(target[index], lazyImportedItem.Value)))
                {
                    target.Insert(index, lazyImportedItem.Value);
                }

                index++;
            }
        }

        /// <summary>
        /// Retrieves all items that are contained in this sidebar category directly or indirectly
        /// </summary>
        public IEnumerable<SidebarItem> Descendants
        {
            get { return SidebarCategory.GetDescendants(Items); }
        }

        /// <summary>
        /// Gets all descendants of the given items list
        /// </summary>
        /// <param name="items">The list that contains the items</param>
        /// <returns>Returns all descendants of the given items list</returns>
        public static IEnumerable<SidebarItem> GetDescendants(IEnumerable<SidebarItem> items)
        {
            // Depth-first, with each item yielded before its children. The walk is lazy and reads
            // the current Items on every enumeration.
            foreach (var item in items)
            {
                yield return item;
                var category = item as SidebarCategory;
                if (category != null)
                {
                    foreach (var descendant in GetDescendants(category.Items))
                    {
                        yield return descendant;
                    }
                }
            }
        }

        /// <summary>
        /// Raises the CategoryChanged event
        /// </summary>
        /// <param name="e">The event args</param>
        protected void OnCategoryChanged(CategoryItemChangedEventArgs e)
        {
            // The event is static, so handlers receive changes from every category, and the sender
            // tells which one. The null check avoids a throw when no handler is subscribed.
            if (CategoryChanged != null)
            {
                CategoryChanged(this, e);
            }
        }

        /// <summary>
        /// insertionIndex is ignored, and MainView decides with -1 as the position. Missing event
        /// data returns 0.
        /// </summary>
        public override int CanDrop(DragEventArgs e, int insertionIndex)
        {
            if (e == null || e.Data == null)
            {
                return 0;
            }
            return MainView.CanDrop(e, -1);
        }

        public override void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
            // Unlike CanDrop, a null e throws here, while null Data is silently ignored.
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (e.Data != null)
            {
                // Forwarded with position -1 and no target item, whatever was passed in.
                MainView.Drop(e, -1, null);
            }
        }
        #endregion
    }
}
