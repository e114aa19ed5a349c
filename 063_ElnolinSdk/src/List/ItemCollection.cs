/*
 * Wraps an arbitrary items source as a read-only list with change notification. SetItemsSource
 * checks whether the source is a CustomCollectionView, a CollectionView, another ICollectionView,
 * an IList or a plain enumerable. It caches typed references that the indexer, IndexOf and the
 * count logic check in fixed orders. Source changes, group-description changes and the view's
 * Count property reach ReceiveWeakEvent through weak event managers, which route them to handlers
 * that refresh Count and IsGrouping and raise this object's own events. Every mutating member
 * throws NotSupportedException. Replacing or clearing the source removes the old listeners first
 * and ends with a Reset.
 */
#pragma warning disable SA1633
#pragma warning disable CA1707
#pragma warning disable CA1716
#pragma warning disable CA1720
#pragma warning disable CA1707
#pragma warning disable SA1649
#pragma warning disable SA1602
#pragma warning disable CA1010
#pragma warning disable SA1201
namespace Elnolin.Sdk.List
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using Elnolin.Sdk.Helper;

    /// <summary>
    /// The items collection class.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
    public class ItemCollection : IEnumerable<object>, IList, IList<object>, INotifyCollectionChanged, IWeakEventListener, INotifyPropertyChanged
    {
        /// <summary>
        /// The source as given; _view, _list, _customView and _collectionView are casts of it made
        /// together in SetItemsSource, and null in one of them means the source is not of that
        /// type.
        /// </summary>
        private IEnumerable _itemsSource;
        private ICollectionView _view;
        private CustomCollectionView _customView;
        private IList _list;
        private CollectionView _collectionView;
        /// <summary>
        /// Backs IsGrouping; Groups is only ever changed alongside it in that setter.
        /// </summary>
        private bool _isGrouping;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemCollection"/> class.
        /// </summary>
        /// <param name="itemsSource">the items source.</param>
        public ItemCollection(IEnumerable itemsSource)
        {
            // With a null source the collection starts empty with Count 0 and no listeners.
            this.SetItemsSource(itemsSource);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemCollection"/> class.
        /// </summary>
        public ItemCollection()
            : this(null)
        {
        }

        /// <summary>
        /// Gets the list of groups used by the Grouping item container generator to generate item containers corresponding to groups.
        /// </summary>
        public ReadOnlyObservableCollection<object> Groups { get; private set; }

        /// <summary>
        /// Gets a value indicating whether whether this instance is grouping.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public bool IsGrouping
        {
            get
            {
                return this._isGrouping;
            }

            private set
            {
                // Groups comes from the view only while grouping and is null otherwise. A
                // notification fires when the flag flips or when the Groups instance changes under
                // the same flag, and both names are always reported together.
                bool oldValue = this._isGrouping;
                ReadOnlyObservableCollection<object> oldGroups = this.Groups;
                ReadOnlyObservableCollection<object> groups = value ? (this._view == null ? null : this._view.Groups) : null;
                if (oldValue != value || !ReferenceEquals(oldGroups, groups))
                {
                    this._isGrouping = value;
                    this.Groups = groups;
                    this.ReportPropertyChanged("Groups");
                    this.ReportPropertyChanged("IsGrouping");
                }
            }
        }

        /// <summary>
        /// Gets TThe count.
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Gets the item at the specified index.
        /// </summary>
        public object this[int index]
        {
            get
            {
                // Lookup order is custom view, then IList, then CollectionView; an out-of-range
                // index fails however that source fails.
                if (this._customView != null)
                {
                    return this._customView.GetItemAt(index);
                }

                if (this._list != null)
                {
                    return this._list[index];
                }

                if (this._collectionView != null)
                {
                    return this._collectionView.GetItemAt(index);
                }

                // Reached for sources with no indexed access, such as a plain iterator or an
                // ICollectionView that is none of the types above.
                throw new InvalidOperationException("the source collection should support get item by index!!!!!!!!!!!!!");
            }
        }

        /// <summary>
        /// clear the item source.
        /// </summary>
        public void ClearItemsSource()
        {
            // Does nothing when there is no source; otherwise it repeats the teardown done in
            // SetItemsSource and leaves every cached cast null.
            if (this._itemsSource != null)
            {
                INotifyCollectionChanged observable = this._itemsSource as INotifyCollectionChanged;
                if (observable != null)
                {
                    CollectionChangedEventManager.RemoveListener(observable, this);
                }

                if (this._view != null)
                {
                    if (this._customView != null)
                    {
                        // Removal names "Count" so that it matches the property filter used when
                        // the listener was added.
                        PropertyChangedEventManager.RemoveListener(this._customView, this, "Count");
                        this._customView = null;
                    }
                    else if (this._collectionView != null)
                    {
                        PropertyChangedEventManager.RemoveListener(this._collectionView, this, "Count");
                        this._collectionView = null;
                    }

                    CollectionChangedEventManager.RemoveListener(this._view.GroupDescriptions, this);
                }

                this._view = null;
                this._list = null;
                this._itemsSource = null;
                // Setting false also nulls Groups and raises both property notifications if
                // grouping was on.
                this.IsGrouping = false;
                // Count is reported only when it was nonzero, but the Reset below is raised
                // regardless.
                if (this.Count != 0)
                {
                    this.Count = 0;
                    this.ReportPropertyChanged("Count");
                }

                this.ReportCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Sets the items source.
        /// </summary>
        /// <param name="itemsSource">the itemsource</param>
        public void SetItemsSource(IEnumerable itemsSource)
        {
            // Assigning the same instance again is a no-op and raises no Reset.
            if (ReferenceEquals(this._itemsSource, itemsSource))
            {
                return;
            }

            // Kept so that Count is reported only if the new source changes it.
            int oldCount = this.Count;

            // remove previous event listeners
            INotifyCollectionChanged observable = this._itemsSource as INotifyCollectionChanged;
            if (observable != null)
            {
                CollectionChangedEventManager.RemoveListener(observable, this);
            }

            // Old view listeners are detached before the new source is wired, so events from the
            // previous source no longer reach this object.
            if (this._view != null)
            {
                if (this._customView != null)
                {
                    PropertyChangedEventManager.RemoveListener(this._customView, this, "Count");
                    this._customView = null;
                }
                else if (this._collectionView != null)
                {
                    PropertyChangedEventManager.RemoveListener(this._collectionView, this, "Count");
                    this._collectionView = null;
                }

                CollectionChangedEventManager.RemoveListener(this._view.GroupDescriptions, this);
            }

            // add new event listeners
            observable = itemsSource as INotifyCollectionChanged;
            if (observable != null)
            {
                // Through the weak event manager the source holds only a weak reference to this
                // listener, so subscribing does not keep this collection alive.
                CollectionChangedEventManager.AddListener(observable, this);
            }

            // Both casts can succeed at once, or both can be null for a plain enumerable.
            this._list = itemsSource as IList;
            this._view = itemsSource as ICollectionView;
            this._itemsSource = itemsSource;
            if (this._view != null)
            {
                // A custom view takes precedence over a CollectionView for the count and the Count
                // listener.
                this._customView = this._view as CustomCollectionView;
                this._collectionView = this._view as CollectionView;
                if (this._customView != null)
                {
                    this.Count = this._customView.Count;
                    PropertyChangedEventManager.AddListener(this._customView, this, "Count");
                }
                else if (this._collectionView != null)
                {
                    this.Count = this._collectionView.Count;
                    PropertyChangedEventManager.AddListener(this._collectionView, this, "Count");
                }
                else
                {
                    // For any other ICollectionView the count is taken once, here, and no Count
                    // property listener is added.
                    if (this._view is ICollection col)
                    {
                        this.Count = col.Count;
                    }
                    else
                    {
                        // Enumerating walks the whole view; OfType<object> skips null elements, so
                        // they are not counted.
                        this.Count = this._view.OfType<object>().Count();
                    }
                }

                // Watching GroupDescriptions lets adding or removing a description toggle
                // IsGrouping later.
                CollectionChangedEventManager.AddListener(this._view.GroupDescriptions, this);

                // Grouping is on when the view has any group description or already exposes
                // Groups; one PropertyGroupDescription yields IsGrouping true and Groups equal to
                // the view's Groups.
                this.IsGrouping = this._view.GroupDescriptions.Any() || this._view.Groups != null;
            }
            else
            {
                if (itemsSource is ICollection col)
                {
                    this.Count = col.Count;
                }
                else if (itemsSource != null)
                {
                    // A plain enumerable is counted by a single full pass, and nulls are excluded
                    // here too.
                    this.Count = itemsSource.OfType<object>().Count();
                }
                else
                {
                    this.Count = 0;
                }

                this.IsGrouping = false;
            }

            // Going from 5 items to another source of 5 items raises no Count notification, but
            // the Reset below still fires.
            if (oldCount != this.Count)
            {
                this.ReportPropertyChanged("Count");
            }

            this.ReportCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// return the zero base index of an item.
        /// </summary>
        /// <param name="item">the item</param>
        /// <returns>the index</returns>
        public int IndexOf(object item)
        {
            // With no source nothing can be found.
            if (this._itemsSource == null)
            {
                return -1;
            }

            // Here CollectionView is tried before IList, the reverse of the indexer's order.
            if (this._customView != null)
            {
                return this._customView.IndexOf(item);
            }

            if (this._view is CollectionView colView)
            {
                return colView.IndexOf(item);
            }

            if (this._list != null)
            {
                return this._list.IndexOf(item);
            }

            // The fallback scan compares with Equals and returns the first match. Because OfType
            // skips nulls, for a source [a, null, b] IndexOf(b) returns 1.
            int i = 0;

            foreach (object o in this._itemsSource.OfType<object>())
            {
                if (Equals(item, o))
                {
                    return i;
                }

                i++;
            }

            return -1;
        }

        // View's CollectionChanged event handler
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // For an ICollection source the count is read directly, then the custom view, then a
            // CollectionView. Count is reported even when unchanged, and the original event args
            // are forwarded with this object as sender.
            if (this._itemsSource is ICollection col)
            {
                this.Count = col.Count;
                this.ReportPropertyChanged("Count");
            }
            else if (this._customView != null)
            {
                this.Count = this._customView.Count;
                this.ReportPropertyChanged("Count");
            }
            else if (this._view is CollectionView cv)
            {
                this.Count = cv.Count;
                this.ReportPropertyChanged("Count");
            }

            this.ReportCollectionChanged(e);
        }

        private void OnGroupDescriptionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Reached only after ReceiveWeakEvent has confirmed that _view is non-null and is the
            // sender's owner.
            this.IsGrouping = this._view.GroupDescriptions.Any() || this._view.Groups != null;
        }

        // This view's PropertyChanged handler
        private void OnViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reached only through the "Count" property listener, which is registered only for a
            // custom view or a CollectionView.
            if (this._customView != null)
            {
                this.Count = this._customView.Count;
            }
            else
            {
                var view = this._view as CollectionView;
                this.Count = view.Count;
            }

            this.ReportPropertyChanged("Count");
        }

        #region IEnumerable<object>

        public IEnumerator<object> GetEnumerator()
        {
            if (this._itemsSource == null)
            {
                // With no source, an empty list's enumerator gives a zero-length enumeration.
                return new List<object>().GetEnumerator();
            }

            // Enumerates the source itself, which is the view when one was given; null elements
            // are skipped.
            return this._itemsSource.OfType<object>().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        System.Collections.Generic.IEnumerator<object> System.Collections.Generic.IEnumerable<object>.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region IList Members

        /// <summary>
        /// Every mutating member of both list interfaces ends here.
        /// </summary>
        private static void ReadOnlyNotSupported()
        {
            throw new NotSupportedException("Collection is read-only.");
        }

        int IList<object>.IndexOf(object item)
        {
            return this.IndexOf(item);
        }

        void IList<object>.Insert(int index, object item)
        {
            ReadOnlyNotSupported();
        }

        void IList<object>.RemoveAt(int index)
        {
            ReadOnlyNotSupported();
        }

        object IList<object>.this[int index]
        {
            get
            {
                return this[index];
            }

            set
            {
                ReadOnlyNotSupported();
            }
        }

        void ICollection<object>.Add(object item)
        {
            ReadOnlyNotSupported();
        }

        void ICollection<object>.Clear()
        {
            ReadOnlyNotSupported();
        }

        /// <summary>
        /// Determines whether [contains] [the specified item].
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        ///   <c>true</c> if [contains] [the specified item]; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(object item)
        {
            return this.IndexOf(item) != -1;
        }

        void ICollection<object>.CopyTo(object[] array, int arrayIndex)
        {
            // Cast keeps null elements, unlike OfType, so the copy can hold more entries than
            // enumeration yields; Array.Copy throws if the target is too small from arrayIndex.
            object[] items = Enumerable.ToArray(Enumerable.Cast<object>(this._itemsSource));
            Array.Copy(items, 0, array, arrayIndex, items.Length);
        }

        int ICollection<object>.Count
        {
            get { return this.Count; }
        }

        /// <summary>
        /// Gets the read only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return true; }
        }

        bool ICollection<object>.Remove(object item)
        {
            ReadOnlyNotSupported();
            return false;
        }

        int System.Collections.IList.Add(object value)
        {
            ReadOnlyNotSupported();
            return 0;
        }

        void System.Collections.IList.Clear()
        {
            ReadOnlyNotSupported();
        }

        bool System.Collections.IList.Contains(object value)
        {
            return this.IndexOf(value) != -1;
        }

        int System.Collections.IList.IndexOf(object value)
        {
            return this.IndexOf(value);
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            ReadOnlyNotSupported();
        }

        /// <summary>
        /// just false.
        /// </summary>
        public bool IsFixedSize
        {
            // The collection reports read-only but not fixed-size.
            get { return false; }
        }

        /// <summary>
        /// just true.
        /// </summary>
        bool System.Collections.IList.IsReadOnly
        {
            get { return true; }
        }

        void System.Collections.IList.Remove(object value)
        {
            ReadOnlyNotSupported();
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            ReadOnlyNotSupported();
        }

        object System.Collections.IList.this[int index]
        {
            get
            {
                return this[index];
            }

            set
            {
                ReadOnlyNotSupported();
            }
        }

        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            // Unlike the generic CopyTo, the non-generic one always throws.
            ReadOnlyNotSupported();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is synchronized.
        /// </summary>
        /// <value><c>true</c> if this instance is synchronized; otherwise, <c>false</c>.</value>
        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// self.
        /// </summary>
        public object SyncRoot
        {
            get { return this; }
        }

        int System.Collections.ICollection.Count
        {
            get { return this.Count; }
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { return this; }
        }

        #endregion

        #region INotifyCollectionChanged Members

        /// <summary>
        /// Collection changed.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private void ReportCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // The handler is copied to a local first so that an unsubscribe between the null check
            // and the call cannot leave a null delegate to invoke.
            NotifyCollectionChangedEventHandler handler = this.CollectionChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #region IWeakEventListener Members

        /// <inheritdoc />
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Events are matched by manager type and sender identity. Returning false tells the
            // manager that the event was not handled by this listener.
            if (managerType == typeof(CollectionChangedEventManager))
            {
                if (sender == this._itemsSource)
                {
                    this.OnCollectionChanged(sender, (NotifyCollectionChangedEventArgs)e);
                    return true;
                }
                else if (this._view != null && ReferenceEquals(this._view.GroupDescriptions, sender))
                {
                    this.OnGroupDescriptionsCollectionChanged(sender, (NotifyCollectionChangedEventArgs)e);
                    return true;
                }
            }
            else if (managerType == typeof(PropertyChangedEventManager) && sender == this._view)
            {
                this.OnViewPropertyChanged(sender, (PropertyChangedEventArgs)e);
                return true;
            }

            return false;
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Extra names are raised in order after the first; the callers in this class pass one name
        /// at a time.
        /// </summary>
        private void ReportPropertyChanged(string propName, params string[] more)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
                foreach (string name in more)
                {
                    handler(this, new PropertyChangedEventArgs(name));
                }
            }
        }

        #endregion
    }
}
