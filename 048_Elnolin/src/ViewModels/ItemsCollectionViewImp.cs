/*
 * Keeps a WPF collection view of library items in step with add, remove and modify events.
 * ItemsCollectionViewImp is a strategy with two forms: one builds a default view with group and
 * sort descriptions, the other builds a CustomCollectionView from a group factory and comparer.
 * LibraryItemsViewModel creates its view once through the strategy. It then routes every later
 * change back through the same strategy. GroupItemsViewModel filters incoming items down to the
 * ones whose group name matches a fixed name. The edit methods cast SourceCollection back to
 * CustomObservableCollection, so they only accept views made by CreateCollectionView.
 */
using System;
using System.Collections.Generic;
using Elnolin.Sdk.ViewModels;
using System.Windows.Data;
using System.ComponentModel;
using Ellemex.Library.Extensions;
using System.Linq;
using Elnolin.Sdk.Helper;
using System.Collections;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Each derived class must pair CreateCollectionView with edit methods that understand the
    /// source collection it built, because the edit methods receive only the view.
    /// </summary>
    public abstract class ItemsCollectionViewImp
    {
        public abstract ICollectionView CreateCollectionView(IEnumerable<LibraryItemViewModel> items);

        public abstract void AddItems(ICollectionView collectionView, IEnumerable<LibraryItemViewModel> items);

        public abstract void RemoveItems(ICollectionView collectionView, IEnumerable<LibraryItemViewModel> items);

        public abstract void ClearItems(ICollectionView collectionView);
    }

    public class ItemsListCollectionViewImp : ItemsCollectionViewImp
    {
        /// <summary>
        /// Both sequences may be null or empty; CreateCollectionView then adds no grouping or
        /// sorting.
        /// </summary>
        private readonly IEnumerable<GroupDescription> groupDescriptions;
        private readonly IEnumerable<SortDescription> sortDescriptions;

        public ItemsListCollectionViewImp(IEnumerable<GroupDescription> groupDescriptions, IEnumerable<SortDescription> sortDescriptions)
        {
            this.groupDescriptions = groupDescriptions;
            this.sortDescriptions = sortDescriptions;
        }

        /// <summary>
        /// Starts from a new CustomObservableCollection, empty when IsNullOrEmpty reports true for
        /// items, and takes the default view that CollectionViewSource returns for it. Because the
        /// collection is new on each call, each call yields a separate view.
        /// </summary>
        public override ICollectionView CreateCollectionView(IEnumerable<LibraryItemViewModel> items)
        {
            var collectionView = CollectionViewSource.GetDefaultView(items.IsNullOrEmpty() ? new CustomObservableCollection<LibraryItemViewModel>() : new CustomObservableCollection<LibraryItemViewModel>(items));

            // Descriptions are added in the order the sequences yield them, so the first group
            // description is the outermost level and the first sort description has the highest
            // priority.
            if (!groupDescriptions.IsNullOrEmpty())
            {
                foreach (var groupDescription in groupDescriptions)
                {
                    collectionView.GroupDescriptions.Add(groupDescription);
                }
            }

            if (!sortDescriptions.IsNullOrEmpty())
            {
                foreach (var sortDescription in sortDescriptions)
                {
                    collectionView.SortDescriptions.Add(sortDescription);
                }
            }

            return collectionView;
        }

        public override void AddItems(ICollectionView collectionView, IEnumerable<LibraryItemViewModel> items)
        {
            if (collectionView == null)
            {
                throw new ArgumentNullException("collectionView");
            }

            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // The cast throws InvalidCastException for a view whose source collection is not a
            // CustomObservableCollection.
            CustomObservableCollection<LibraryItemViewModel> sourceCollecion = (CustomObservableCollection<LibraryItemViewModel>)collectionView.SourceCollection;
            // Count() enumerates items once and the add enumerates it again, so items must yield
            // the same elements twice. With 11 items the whole range is added and ReportReset is
            // called once. With 10 or fewer, each Add raises its own change.
            if (items.Count() > 10)
            {
                sourceCollecion.AddInternalRange(items);
                sourceCollecion.ReportReset();
            }
            else
            {
                foreach (var item in items)
                {
                    sourceCollecion.Add(item);
                }
            }
        }

        public override void RemoveItems(ICollectionView collectionView, IEnumerable<LibraryItemViewModel> items)
        {
          if (collectionView == null)
          {
            throw new ArgumentNullException("collectionView");
          }

          if (items == null)
          {
            throw new ArgumentNullException("items");
          }

          CustomObservableCollection<LibraryItemViewModel> sourceCollecion = (CustomObservableCollection<LibraryItemViewModel>)collectionView.SourceCollection;
          if (items.Count() > 10)
          {
            // Removal follows the same rule as AddItems: more than 10 items are removed as one
            // range followed by a single ReportReset.
            sourceCollecion.RemoveInternalRange(items);
            sourceCollecion.ReportReset();
          }
          else
          {
            foreach (var item in items)
            {
              sourceCollecion.Remove(item);
            }
          }
        }

        public override void ClearItems(ICollectionView collectionView)
        {
            if (collectionView == null)
            {
                throw new ArgumentNullException("collectionView");
            }

            ((CustomObservableCollection<LibraryItemViewModel>)collectionView.SourceCollection).Clear();
        }
    }

    /// <summary>
    /// Builds views that group and sort through a CustomCollectionView given a group factory and
    /// comparer. Here every add and remove goes one item at a time, whatever the count.
    /// </summary>
    public class CustomCollectionViewImp : ItemsCollectionViewImp
    {
        private ICustomGroupFactory factory;
        private IComparer sort;

        public CustomCollectionViewImp(ICustomGroupFactory factory, IComparer sort)
        {
            this.factory = factory;
            this.sort = sort;
        }

        public override ICollectionView CreateCollectionView(IEnumerable<LibraryItemViewModel> items)
        {
            // The factory, comparer and false flag are passed through unchanged; an empty
            // collection is used when IsNullOrEmpty reports true for items.
            return new CustomCollectionView(items.IsNullOrEmpty() ? new CustomObservableCollection<LibraryItemViewModel>() : new CustomObservableCollection<LibraryItemViewModel>(items), factory, sort, false);
        }

        public override void AddItems(ICollectionView collectionView, IEnumerable<LibraryItemViewModel> items)
        {
            if (collectionView == null)
            {
                throw new ArgumentNullException("collectionView");
            }

            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            CustomObservableCollection<LibraryItemViewModel> sourceCollecion = (CustomObservableCollection<LibraryItemViewModel>)collectionView.SourceCollection;
            foreach (var item in items)
            {
                sourceCollecion.Add(item);
            }
        }

        public override void RemoveItems(ICollectionView collectionView, IEnumerable<LibraryItemViewModel> items)
        {
          if (collectionView == null)
          {
            throw new ArgumentNullException("collectionView");
          }

          if (items == null)
          {
            throw new ArgumentNullException("items");
          }

          CustomObservableCollection<LibraryItemViewModel> sourceCollecion = (CustomObservableCollection<LibraryItemViewModel>)collectionView.SourceCollection;
          foreach (var item in items)
          {
            sourceCollecion.Remove(item);
          }
        }

        public override void ClearItems(ICollectionView collectionView)
        {
            if (collectionView == null)
            {
                throw new ArgumentNullException("collectionView");
            }

            ((CustomObservableCollection<LibraryItemViewModel>)collectionView.SourceCollection).Clear();
        }
    }

    /// <summary>
    /// Base for item lists shown through a collection view. The constructor builds the view at
    /// once, and derived classes keep it current through the OnItems methods, which call the same
    /// ItemsCollectionView strategy.
    /// </summary>
    public abstract class LibraryItemsViewModel : ViewModelBase, IDisposable
    {
        private ICollectionView collectionView;

        protected ItemsCollectionViewImp ItemsCollectionView
        {
            get; set;
        }

        /// <summary>
        /// The setter is private and raises CollectionView only when the reference changes. In this
        /// code it is set once, in the constructor.
        /// </summary>
        public ICollectionView CollectionView
        {
            get
            {
                return collectionView;
            }
            private set
            {
                if (collectionView != value)
                {
                    collectionView = value;

                    ReportPropertyChanged("CollectionView");
                }
            }
        }

        /// <summary>
        /// Throws for a null strategy before building the view, so CollectionView is set by the
        /// time a derived constructor body runs.
        /// </summary>
        protected LibraryItemsViewModel(ItemsCollectionViewImp itemsCollectionView, IEnumerable<LibraryItemViewModel> items)
        {
            if (itemsCollectionView == null)
            {
                throw new ArgumentNullException("itemsCollectionView");
            }

            ItemsCollectionView = itemsCollectionView;
            CollectionView = ItemsCollectionView.CreateCollectionView(items);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Empty here; derived classes override it to release their own resources, with isDisposing
        /// true when called from Dispose.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
        }

        public abstract void OnItemsAdded(IEnumerable<LibraryItemViewModel> items);

        public abstract void OnItemsRemoved(IEnumerable<LibraryItemViewModel> items);

        public abstract void OnItemsModified(IEnumerable<LibraryItemViewModel> items);
    }

    /// <summary>
    /// Holds only the items of one group. An item belongs when groupDescription.GroupNameFromItem,
    /// at level 0 with the current culture, returns a value equal to groupName.
    /// </summary>
    public class GroupItemsViewModel : LibraryItemsViewModel
    {
        private readonly GroupDescription groupDescription;
        private readonly object groupName;

        public GroupItemsViewModel(ItemsCollectionViewImp itemsCollectionView, IEnumerable<LibraryItemViewModel> items, GroupDescription groupDescription, object groupName)
            : base(itemsCollectionView, items)
        {
            // These checks run after the base constructor has already created the view from items.
            if (groupDescription == null)
            {
                throw new ArgumentNullException("groupDescription");
            }

            if (groupName == null)
            {
                throw new ArgumentNullException("groupName");
            }

            this.groupDescription = groupDescription;
            this.groupName = groupName;
        }

        public override void OnItemsAdded(IEnumerable<LibraryItemViewModel> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // The filtered list is materialised, so AddItems counts and enumerates a fixed list
            // rather than re-running GroupNameFromItem.
            IList<LibraryItemViewModel> toAddItems = items
                .Where(item => groupName.Equals(groupDescription.GroupNameFromItem(item, 0, System.Globalization.CultureInfo.CurrentCulture)))
                .ToList();
            ItemsCollectionView.AddItems(CollectionView, toAddItems);
        }

        public override void OnItemsRemoved(IEnumerable<LibraryItemViewModel> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // A snapshot of the current contents lets Remove be called only for items the group
            // holds; items from other groups are skipped.
            IEnumerable<LibraryItemViewModel> internalItems = CollectionView.SourceCollection
                .Cast<LibraryItemViewModel>()
                .ToList();

            IEnumerable<LibraryItemViewModel> toRemoveItems = items
                .Where(item => internalItems.Contains(item))
                .ToList();
            ItemsCollectionView.RemoveItems(CollectionView, toRemoveItems);
        }

        public override void OnItemsModified(IEnumerable<LibraryItemViewModel> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            IEnumerable<LibraryItemViewModel> internalItems = CollectionView.SourceCollection
                .Cast<LibraryItemViewModel>()
                .ToList();

            IList<LibraryItemViewModel> toRemoveItems = new List<LibraryItemViewModel>();
            IList<LibraryItemViewModel> toAddItems = new List<LibraryItemViewModel>();
            // Each item is re-grouped and checked against the snapshot. For example, an item now
            // named for this group but absent is added, and an item present whose name changed is
            // removed. Items that already match, or that are neither present nor belonging, are
            // left alone.
            foreach (var item in items)
            {
                bool belongs = groupName != null && groupName.Equals(groupDescription.GroupNameFromItem(item, 0, System.Globalization.CultureInfo.CurrentCulture));
                bool isExist = internalItems.Contains(item);
                if (belongs && !isExist)
                {
                    toAddItems.Add(item);
                }
                else if (!belongs & isExist)
                {
                    toRemoveItems.Add(item);
                }
            }

            // Adds run before removals, and both lists may be empty, in which case the loops do
            // nothing.
            ItemsCollectionView.AddItems(CollectionView, toAddItems);
            ItemsCollectionView.RemoveItems(CollectionView, toRemoveItems);
        }
    }
}
