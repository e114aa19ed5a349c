/*
 * Exposes a source enumerable as a WPF ICollectionView. The view keeps a flat ArrayList and an
 * item-to-index dictionary, both filled by walking the item tree of a root CustomGroup that does
 * the grouping. Source changes arrive through a weak CollectionChanged listener: ReceiveWeakEvent
 * calls OnSourceCollectionCollectionChanged, which calls AddItems, RemoveUpdatedItems or
 * Initialize and then raises Count/IsEmpty and a Reset. Setting Filter or Order, calling Refresh,
 * or disposing the last DeferRefresh scope rebuilds everything through Initialize.
 * PlayerCommandTask is a small Task that hands each processing chunk to a ControllerCommandQueue.
 */
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Runs at Normal priority and keeps no state of its own beyond the queue it forwards each
    /// chunk to.
    /// </summary>
    internal class PlayerCommandTask<TController> : Task where TController : class
    {
        private Elnolin.Sdk.Helper.ControllerCommandQueue<TController> parent;

        public PlayerCommandTask(Elnolin.Sdk.Helper.ControllerCommandQueue<TController> parent)
            : base(Ellemex.Framework.SmmBasics.TaskPriority.Normal)
        {
            this.parent = parent;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            try
            {
                return this.parent.ProcessChunk();
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
            return false;
        }
    }

    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface", Justification = "It is only used in binding")]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "CustomCollectionView is a more suitable name here")]
    public class CustomCollectionView : ICollectionView, IEnumerable, INotifyCollectionChanged, INotifyPropertyChanged, System.Windows.IWeakEventListener
    {
        /// <summary>
        /// Flat, ordered list of leaf items; GetItemAt, GetEnumerator, Count and the
        /// current-position members all index into it.
        /// </summary>
        ArrayList internalCollection = new ArrayList();
        /// <summary>
        /// Maps each item to its position in internalCollection and must be kept in step with it.
        /// Because every insert checks ContainsKey, an item that appears twice keeps only its first
        /// position.
        /// </summary>
        Dictionary<object, int> internalCollectionMap = new Dictionary<object, int>();
        IEnumerable sourceCollection;
        CustomGroup customGroup;

        /// <summary>
        /// When true, the initial build and Add events pass CustomSort to the root group; when
        /// false they pass null.
        /// </summary>
        bool isSourceCollectionDisorder = false;
        ICustomGroupFactory customGroupFactory;

        /// <summary>
        /// -1 means before the first item; rebuilds leave the value unchanged.
        /// </summary>
        int currentPosition = -1;
        /// <summary>
        /// Number of open DeferRefresh scopes; Initialize does nothing while it is above zero.
        /// </summary>
        int deferLevel;

        Predicate<object> filter;
        /// <summary>
        /// When set, GetFilteredItems applies this delegate to the whole sequence in place of the
        /// comparer sort.
        /// </summary>
        Func<IEnumerable<object>, IEnumerable<object>> order;

        ObservableCollection<GroupDescription> groupDescriptions = new ObservableCollection<GroupDescription>();
        SortDescriptionCollection sortDescriptions = new SortDescriptionCollection();

        public int Count
        {
            get
            {
                return this.internalCollection.Count;
            }
        }

        public IComparer CustomSort { get; private set; } //not ICollectionView member

        public ICustomGroupFactory CustomGroupFactory //not ICollectionView member
        {
            get
            {
                return this.customGroupFactory;
            }
            set
            {
                if (this.customGroupFactory != value)
                {
                    this.customGroupFactory = value;
                    // A null factory falls back to a BottomGroup. The new root starts empty, so
                    // the view is rebuilt, this time always with CustomSort, unlike the
                    // constructor.
                    this.customGroup = (this.customGroupFactory != null) ? this.customGroupFactory.CreateCustomGroup(string.Empty, 0) : new BottomGroup(string.Empty, Ellemex.Framework.SmmContracts.ThumbnailSize.Size152x152);
                    this.Initialize(this.CustomSort);
                }
            }
        }

        /// <summary>
        /// Treats the source as unordered, so the initial build and later adds are sorted with
        /// customSort.
        /// </summary>
        public CustomCollectionView(IEnumerable sourceCollection, ICustomGroupFactory customGroupFactory,
            IComparer customSort, bool deferInitialization) : this(sourceCollection, customGroupFactory, customSort, deferInitialization, true)
        {
        }

        public CustomCollectionView(IEnumerable sourceCollection, ICustomGroupFactory customGroupFactory,
            IComparer customSort, bool deferInitialization, bool isSourceCollectionDisorder)
        {
            this.isSourceCollectionDisorder = isSourceCollectionDisorder;
            this.sourceCollection = sourceCollection;
            this.customGroupFactory = customGroupFactory;
            this.CustomSort = customSort;
            // The root group must exist before the listener is attached, because any event goes
            // straight into it.
            this.customGroup = (customGroupFactory != null) ? customGroupFactory.CreateCustomGroup(string.Empty, 0) : new BottomGroup(string.Empty, Ellemex.Framework.SmmContracts.ThumbnailSize.Size152x152);

            INotifyCollectionChanged inotifyCollection = sourceCollection as INotifyCollectionChanged;
            if (inotifyCollection != null)
            {
                // The weak event manager keeps the source from holding the view alive; events come
                // back through ReceiveWeakEvent.
                CollectionChangedEventManager.AddListener(inotifyCollection, this);
            }

            // With deferred initialization the view stays empty until Refresh, a
            // Filter/Order/CustomGroupFactory change or a Reset from the source.
            if (!deferInitialization)
            {
                this.Initialize(isSourceCollectionDisorder ? customSort : null);
            }
        }

        void OnSourceCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add sorts only for an unordered source, while Replace always passes CustomSort.
            // Reset returns because Initialize raises its own notifications. Move and any other
            // action are ignored and raise nothing.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.AddItems(e.NewItems, this.isSourceCollectionDisorder ? this.CustomSort : null);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.RemoveUpdatedItems(e.OldItems);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    this.RemoveUpdatedItems(e.OldItems);
                    this.AddItems(e.NewItems, this.CustomSort);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    this.Initialize(this.CustomSort);
                    return;
                default:
                    return;
            }

            // Raised after every Add, Remove and Replace, even when AddItems or RemoveUpdatedItems
            // returned early with no change.
            this.ReportPropertiesChanged("Count", "IsEmpty");
            this.ReportCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Filters the new items and hands them to the root group. Because the group may insert
        /// them anywhere, the flat list and the map are then rebuilt from the whole group tree
        /// rather than appended to.
        /// </summary>
        void AddItems(IEnumerable newItems, IComparer sort)
        {
            if (newItems == null)
            {
                return;
            }

            // A null sort here means only the Order delegate can reorder; the comparer is applied
            // by the group instead.
            IEnumerable<object> toBeAdded = this.GetFilteredItems(newItems.OfType<object>(), null);
            if (!toBeAdded.Any())
            {
                return;
            }

            // The flat list and map are rebuilt from scratch from the grouped items, in group
            // order; new items that no group holds are appended after them.
            this.internalCollection.Clear();
            this.internalCollectionMap.Clear();

            this.customGroup.AddItems(toBeAdded, sort);
            this.GetResultList(this.customGroup.Items);
            // Example: the groups hold [a,b] and c goes to no group; the walk yields a0 and b1,
            // then this loop adds c2.
            foreach (object item in toBeAdded)
            {
                if (!this.internalCollectionMap.ContainsKey(item))
                {
                    this.internalCollectionMap.Add(item, this.internalCollectionMap.Count);
                    this.internalCollection.Add(item);
                }
            }
        }

        /// <summary>
        /// Takes the removed items from the root group and from the flat list. ArrayList.Remove
        /// drops the first equal entry. The map is then reindexed because later positions shift:
        /// removing b from [a,b,c] gives a→0, c→1.
        /// </summary>
        void RemoveUpdatedItems(IEnumerable newItems)
        {
            if (newItems == null)
            {
                return;
            }

            List<object> toBeRemoved = newItems.OfType<object>().ToList();
            if (!toBeRemoved.Any())
            {
                return;
            }

            foreach (object item in this.customGroup.RemoveUpdatedItems(toBeRemoved))
            {
                this.internalCollection.Remove(item);
            }

            this.internalCollectionMap.Clear();
            int index = 0;
            foreach (object item in this.internalCollection)
            {
                this.internalCollectionMap[item] = index++;
            }
        }

        /// <summary>
        /// Full rebuild: clear both indexes, reset the root group, refilter the whole source and
        /// flatten the group tree. Count/IsEmpty and a Reset are raised even when nothing passes
        /// the filter.
        /// </summary>
        void Initialize(IComparer sort)
        {
            if (this.deferLevel > 0)
            {
                return;
            }

            this.internalCollectionMap.Clear();
            this.internalCollection.Clear();
            this.customGroup.Reset();

            IEnumerable<object> toBeAdded = this.GetFilteredItems(sourceCollection.OfType<object>(), null);
            if (toBeAdded.Any())
            {
                this.customGroup.AddItems(toBeAdded, sort);
                this.GetResultList(this.customGroup.Items);
            }

            this.ReportPropertiesChanged("Count", "IsEmpty");
            this.ReportCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Applies the filter, then either the Order delegate or, when no Order is set and sort is
        /// non-null, a comparer sort; Order wins when both exist. ToList makes the result a list,
        /// so the Any check and the later enumeration do not run the filter and ordering twice.
        /// </summary>
        IEnumerable<object> GetFilteredItems(IEnumerable<object> source, IComparer sort)
        {
            source = this.filter == null ? (IEnumerable<object>)source : source.Where(item => this.filter(item));
            if (this.order == null)
            {
                if (sort != null)
                {
                    var comparer = new CustomComparer(sort);
                    source = source.OrderBy(item => item, comparer);
                }
            }
            else
            {
                source = this.order(source);
            }
            return source.ToList();
        }

        /// <summary>
        /// Depth-first walk: nested CustomGroups are recursed into and leaves are appended in the
        /// order met, so each map value equals the list position. For example, groups G1[x,y] and
        /// G2[z] give x→0, y→1, z→2.
        /// </summary>
        void GetResultList(IEnumerable items)
        {
            foreach (object item in items)
            {
                CustomGroup customGroup = item as CustomGroup;
                if (customGroup != null)
                {
                    this.GetResultList(customGroup.Items);
                }
                else
                {
                    if (!this.internalCollectionMap.ContainsKey(item))
                    {
                        this.internalCollectionMap.Add(item, this.internalCollectionMap.Count);
                        this.internalCollection.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Dictionary lookup using the item's Equals/GetHashCode; a null or unknown item gives -1.
        /// </summary>
        public int IndexOf(object item)
        {
            if (item == null)
            {
                return -1;
            }

            int index = -1;
            if (this.internalCollectionMap != null &&
                this.internalCollectionMap.TryGetValue(item, out index))
            {
                return index;
            }

            return -1;
        }

        /// <summary>
        /// No range check of its own; ArrayList throws ArgumentOutOfRangeException outside
        /// 0..Count-1.
        /// </summary>
        public object GetItemAt(int index)
        {
            return this.internalCollection[index];
        }

        //INotifyCollectionChanged members
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected void ReportCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, e);
            }
        }

        public bool CanFilter
        {
            get
            {
                return true;
            }
        }

        public bool CanGroup
        {
            get
            {
                return true;
            }
        }

        public bool CanSort
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Linear scan calling Equals on each element, unlike IndexOf, which uses the map.
        /// </summary>
        public bool Contains(object item)
        {
            foreach (object element in this)
            {
                if (element.Equals(item))
                {
                    return true;
                }
            }

            return false;
        }

        public CultureInfo Culture
        {
            get;
            set;
        }

        public event EventHandler CurrentChanged;
        public event CurrentChangingEventHandler CurrentChanging;

        public object CurrentItem
        {
            get
            {
                // Positions outside the list, including the initial -1, give null instead of
                // throwing.
                if ((this.currentPosition < 0) || (this.currentPosition >= this.internalCollection.Count))
                {
                    return null;
                }
                return this.internalCollection[this.currentPosition];
            }
        }

        public int CurrentPosition
        {
            get
            {
                return this.currentPosition;
            }
            set
            {
                // Both events fire only on a real change and without any range check; callers such
                // as the MoveCurrentTo methods check the range first.
                if (this.currentPosition != value)
                {
                    if (this.CurrentChanging != null)
                    {
                        this.CurrentChanging(this, new CurrentChangingEventArgs());
                    }
                    this.currentPosition = value;
                    if (this.CurrentChanged != null)
                    {
                        this.CurrentChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Only the first level detaches the source listener, so changes made while deferred are
        /// not applied one by one. Disposing the scope that brings the level back to zero
        /// reattaches the listener and rebuilds from scratch. With two nested scopes, the inner
        /// Dispose only lowers the level to 1.
        /// </summary>
        public IDisposable DeferRefresh()
        {
            this.deferLevel++;
            if (this.deferLevel == 1)
            {
                INotifyCollectionChanged inotifyCollection = this.sourceCollection as INotifyCollectionChanged;
                if (inotifyCollection != null)
                {
                    CollectionChangedEventManager.RemoveListener(inotifyCollection, this);
                }
            }

            return new DeferOperation(() =>
            {
                this.deferLevel--;
                if (this.deferLevel == 0)
                {
                    INotifyCollectionChanged inotifyCollection = this.sourceCollection as INotifyCollectionChanged;
                    if (inotifyCollection != null)
                    {
                        CollectionChangedEventManager.AddListener(inotifyCollection, this);
                    }

                    this.Initialize(this.CustomSort);
                }
            });
        }

        public Predicate<object> Filter
        {
            get
            {
                return this.filter;
            }
            set
            {
                // The rebuild is skipped only when both the old and new filter are null, so
                // assigning the same non-null delegate again still rebuilds.
                if (this.filter != null || value != null)
                {
                    this.filter = value;
                    this.Initialize(this.CustomSort);
                }
            }
        }

        public Func<IEnumerable<object>, IEnumerable<object>> Order
        {
            get
            {
                return this.order;
            }
            set
            {
                // Compared with delegate equality, so a new delegate for the same method and
                // target counts as unchanged.
                if (this.order != value)
                {
                    this.order = value;
                    this.Initialize(this.CustomSort);
                }
            }
        }

        public ObservableCollection<GroupDescription> GroupDescriptions
        {
            get
            {
                return this.groupDescriptions;
            }
        }

        public ReadOnlyObservableCollection<object> Groups
        {
            get
            {
                // Null when the root group is bottom-level, meaning there is no grouping;
                // otherwise the root's child items.
                return this.customGroup.IsBottomLevel ? null : this.customGroup.Items;
            }
        }

        public bool IsCurrentAfterLast
        {
            get
            {
                // With an empty list and position -1, this is false while IsCurrentBeforeFirst is
                // true.
                return (this.currentPosition >= this.internalCollection.Count);
            }
        }

        public bool IsCurrentBeforeFirst
        {
            get
            {
                return (this.currentPosition < 0);
            }
        }

        public bool IsEmpty
        {
            get
            {
                return (this.internalCollection.Count == 0);
            }
        }

        public bool MoveCurrentTo(object item)
        {
            int index = this.IndexOf(item);
            if (index < 0)
            {
                return false;
            }

            this.CurrentPosition = index;
            return true;
        }

        public bool MoveCurrentToFirst()
        {
            if (this.internalCollection.Count == 0)
            {
                return false;
            }

            this.CurrentPosition = 0;
            return true;
        }

        public bool MoveCurrentToLast()
        {
            if (this.internalCollection.Count == 0)
            {
                return false;
            }

            this.CurrentPosition = this.internalCollection.Count - 1;
            return true;
        }

        public bool MoveCurrentToNext()
        {
            // Stops on the last item and does not move to Count. From -1 on a non-empty list it
            // moves to 0.
            if (this.currentPosition >= (this.internalCollection.Count - 1))
            {
                return false;
            }

            this.CurrentPosition++;
            return true;
        }

        public bool MoveCurrentToPosition(int position)
        {
            // Only 0..Count-1 is accepted; an empty list rejects every position.
            if ((position < 0) || (position > (this.internalCollection.Count - 1)))
            {
                return false;
            }

            this.CurrentPosition = position;
            return true;
        }

        public bool MoveCurrentToPrevious()
        {
            // Stops at 0 and never moves back to -1.
            if (this.currentPosition <= 0)
            {
                return false;
            }

            this.CurrentPosition--;
            return true;
        }

        public void Refresh()
        {
            this.Initialize(this.CustomSort);
        }

        public SortDescriptionCollection SortDescriptions
        {
            get
            {
                return this.sortDescriptions;
            }
        }

        public IEnumerable SourceCollection
        {
            get
            {
                return this.sourceCollection;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return this.internalCollection.GetEnumerator();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void ReportPropertiesChanged(params string[] properties)
        {
            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            // The local copy keeps the loop working if a handler unsubscribes during it.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                foreach (string property in properties)
                {
                    handler(this, new PropertyChangedEventArgs(property));
                }
            }
        }

        public virtual bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Returns true only for collection changes from its own source; false tells the
            // manager the event was not handled.
            if ((managerType == typeof(CollectionChangedEventManager)) && (sender == this.sourceCollection))
            {
                this.OnSourceCollectionCollectionChanged(sender, (NotifyCollectionChangedEventArgs)e);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the stored action on every Dispose call, so each call lowers the defer level once.
        /// </summary>
        private sealed class DeferOperation : IDisposable
        {
            Action action;

            public DeferOperation(Action action)
            {
                this.action = action;
            }

            public void Dispose()
            {
                if (this.action != null)
                {
                    this.action();
                }
            }
        }

        /// <summary>
        /// Wraps a non-generic IComparer so that it can be passed to Enumerable.OrderBy.
        /// </summary>
        private class CustomComparer : IComparer<object>
        {
            private IComparer comparer;

            public CustomComparer(IComparer comparer)
            {
                this.comparer = comparer;
            }

            int IComparer<object>.Compare(object x, object y)
            {
                return this.comparer.Compare(x, y);
            }
        }
    }
}
