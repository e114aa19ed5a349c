/*
 * Presents several source lists as one flat, read-only list and forwards their changes as
 * CollectionChanged events, with indexes shifted into the joined list. The content collection
 * holds the sources in order, and its own change event drives OnContentChanged. OnContentChanged
 * keeps attached in step with content, subscribing OnSourceChanged to each source that reports
 * changes and unsubscribing sources that have left. Every joined index is found by walking content
 * and summing the Count of the sources before it, so lookups take time in proportion to the number
 * of sources. The list itself can't be changed through IList or IList<T>; it changes only through
 * Content or through the sources themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Ellemex.Library
{
    /// <summary>
    /// A read-only view that joins the source lists of <see cref="Content"/> into one list, in their
    /// order. Adding or removing a source list, and adding or removing items of a source list that
    /// reports its changes, raise CollectionChanged at the place of the items in the joined list.
    /// </summary>
    public class ObservableCompositeCollection<T> : IList<T>, IList, INotifyCollectionChanged
    {
        /// <summary>
        /// Its order is the order of the joined list, and it is the only state that the indexer,
        /// Count and the offsets read.
        /// </summary>
        private readonly ObservableCollection<IList> content = new ObservableCollection<IList>();
        /// <summary>
        /// Sources that are currently subscribed. Except yields distinct items, so a list placed
        /// twice in content is attached once and stays attached while one copy remains.
        /// </summary>
        private readonly List<IList> attached = new List<IList>();

        public ObservableCompositeCollection()
        {
            // The handler is subscribed before any source is added, so the sources added by the
            // params constructor are attached the same way.
            content.CollectionChanged += OnContentChanged;
        }

        /// <summary>
        /// Starts with the given sources in order: a list is a source list, any other item a list of
        /// itself (a tree node heading the collection of its subtrees).
        /// </summary>
        public ObservableCompositeCollection(params object[] items)
            : this()
        {
            // A null array gives an empty collection. No outside handler can exist yet, so the
            // events these adds raise reach nobody.
            foreach (var item in items ?? new object[0])
            {
                // An item that isn't an IList becomes a one-item List<T>. The cast throws if the
                // item isn't a T, and a null item becomes a list holding null when T is a
                // reference type.
                content.Add(item as IList ?? new List<T> { (T)item });
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// The source lists.
        /// </summary>
        public IList<IList> Content
        {
            // Returns the live content, not a copy, so adding or removing here changes the joined
            // list and raises its events.
            get { return content; }
        }

        public int Count
        {
            // Recomputed on every read by summing the Count of each source.
            get { return content.Sum(list => list.Count); }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public T this[int index]
        {
            get
            {
                // Subtracts each source's Count until the index falls inside a source. Example:
                // with sources of 3 and 2 items, index 4 is not below 3, so it becomes 1, which
                // gives the second item of the second source.
                foreach (var list in content)
                {
                    if (index < list.Count)
                    {
                        // The cast throws if a source holds an item that isn't a T.
                        return (T)list[index];
                    }
                    index -= list.Count;
                }
                // Reached when index is at least Count, or when there are no sources.
                throw new ArgumentOutOfRangeException("index");
            }
            set { throw new NotSupportedException(); }
        }

        public int IndexOf(T item)
        {
            // Returns the first match in source order, using each source's own IndexOf equality.
            // Example: with sources [a, b] and [c], IndexOf(c) is 0 + 2 = 2.
            int offset = 0;
            foreach (var list in content)
            {
                int index = list.IndexOf(item);
                if (index >= 0)
                {
                    return offset + index;
                }
                offset += list.Count;
            }
            return -1;
        }

        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            // Items are written one by one in joined order, so an array that is too short throws
            // part way through, with the earlier slots already written.
            foreach (var item in this)
            {
                array[arrayIndex++] = item;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // ToList takes a snapshot of content, so adding or removing a source during
            // enumeration doesn't disturb the outer loop. Each source's own items are still read
            // lazily from the live list.
            return content.ToList().SelectMany(list => list.Cast<T>()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Finds the joined index of the first item of source, matched by reference, or returns -1
        /// when source isn't in content.
        /// </summary>
        private int OffsetOf(IList source)
        {
            int offset = 0;
            foreach (var list in content)
            {
                if (ReferenceEquals(list, source))
                {
                    return offset;
                }
                offset += list.Count;
            }
            return -1;
        }

        private void OnContentChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Subscriptions are brought up to date before any event is raised. ToList copies each
            // difference because Attach and Detach change attached while Except is still reading
            // it.
            foreach (var list in attached.Except(content).ToList())
            {
                Detach(list);
            }
            foreach (var list in content.Except(attached).ToList())
            {
                Attach(list);
            }

            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems.Count == 1)
            {
                // One event per item: the views of WPF take no range actions.
                var list = (IList)e.NewItems[0];
                // Example: appending a 2-item source after sources holding 3 items gives offset 3
                // and Add events at 3 and 4.
                int offset = OffsetOf(list);
                for (int i = 0; i < list.Count; i++)
                {
                    Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, list[i], offset + i));
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems.Count == 1)
            {
                var list = (IList)e.OldItems[0];
                // The removed source is already gone from content, so its offset is the sum of the
                // Counts before its old position. Events run from last to first, so each index is
                // still valid when a listener applies it at once. Example: removing a 2-item
                // source at offset 3 raises Remove at 4, then at 3.
                int offset = content.Take(e.OldStartingIndex).Sum(other => other.Count);
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, list[i], offset + i));
                }
            }
            else
            {
                // Replace, Move, Reset and multi-source changes become one Reset, which makes
                // listeners read the whole list again.
                Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// A source that doesn't implement INotifyCollectionChanged is still tracked, but its later
        /// changes raise nothing.
        /// </summary>
        private void Attach(IList list)
        {
            attached.Add(list);
            var observable = list as INotifyCollectionChanged;
            if (observable != null)
            {
                observable.CollectionChanged += OnSourceChanged;
            }
        }

        private void Detach(IList list)
        {
            attached.Remove(list);
            var observable = list as INotifyCollectionChanged;
            if (observable != null)
            {
                observable.CollectionChanged -= OnSourceChanged;
            }
        }

        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The offset sums only the sources before the sender, so it is right even though the
            // sender's Count has already changed. A sender that is no longer in content gives -1,
            // and its late events are dropped.
            int offset = OffsetOf((IList)sender);
            if (offset < 0)
            {
                return;
            }
            // Only a known starting index can be shifted. Example: a source at offset 3 that adds
            // an item at its index 1 gives Add at 4. Everything else becomes Reset.
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewStartingIndex >= 0)
            {
                Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.NewItems, offset + e.NewStartingIndex));
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldStartingIndex >= 0)
            {
                Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, e.OldItems, offset + e.OldStartingIndex));
            }
            else
            {
                Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        private void Raise(NotifyCollectionChangedEventArgs e)
        {
            // The handler is copied first, so a handler removed on another thread between the
            // check and the call can't leave a null to invoke.
            var handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Every mutator throws, so the joined list changes only through Content and the sources.
        /// </summary>
        void ICollection<T>.Add(T item) { throw new NotSupportedException(); }
        void ICollection<T>.Clear() { throw new NotSupportedException(); }
        bool ICollection<T>.Remove(T item) { throw new NotSupportedException(); }
        void IList<T>.Insert(int index, T item) { throw new NotSupportedException(); }
        void IList<T>.RemoveAt(int index) { throw new NotSupportedException(); }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        bool IList.IsFixedSize { get { return false; } }
        bool ICollection.IsSynchronized { get { return false; } }
        /// <summary>
        /// Locking SyncRoot locks the content collection, not the sources.
        /// </summary>
        object ICollection.SyncRoot { get { return content; } }
        int IList.Add(object value) { throw new NotSupportedException(); }
        void IList.Clear() { throw new NotSupportedException(); }
        /// <summary>
        /// A value that isn't a T, including null, counts as absent.
        /// </summary>
        bool IList.Contains(object value) { return value is T && Contains((T)value); }
        int IList.IndexOf(object value) { return value is T ? IndexOf((T)value) : -1; }
        void IList.Insert(int index, object value) { throw new NotSupportedException(); }
        void IList.Remove(object value) { throw new NotSupportedException(); }
        void IList.RemoveAt(int index) { throw new NotSupportedException(); }
        void ICollection.CopyTo(Array array, int index)
        {
            foreach (var item in this)
            {
                // SetValue throws if the array's element type can't hold a T.
                array.SetValue(item, index++);
            }
        }
    }
}
