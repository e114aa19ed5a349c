/*
 * Presents a flattened, read-only view over a mixed list of single items and collections. Items
 * walks Content in order on every access, yielding each T entry and the T elements of each
 * collection entry. Nothing is cached, so Count, the indexer and IndexOf each enumerate from the
 * start. Collection entries that raise change events are subscribed to. Any change to Content or
 * to such a part raises PropertyChanged for Count and Item[] and then a Reset, so bound views
 * rebuild completely.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Ellemex.Framework.Picker.DataLibrary
{
    /// <summary>
    /// A read-only list that shows its Content flattened: an entry that is a T is one item, an
    /// entry that is a collection contributes its items in order. Changes of Content or of a
    /// collection in it are reported as a reset.
    /// </summary>
    internal class ObservableCompositeCollection<T> : IList<T>, IList, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// Entries may be T items, collections or anything else; null entries and entries that are
        /// neither T nor enumerable add nothing to Items.
        /// </summary>
        private readonly ObservableCollection<object> content = new ObservableCollection<object>();

        public ObservableCompositeCollection(params object[] items)
        {
            foreach (var item in items)
            {
                content.Add(item);
                Subscribe(item);
            }
            // Attached only after the initial entries are added, so each of them is subscribed
            // once, by the loop, and not again by Content_CollectionChanged, and no reset fires
            // during construction.
            content.CollectionChanged += Content_CollectionChanged;
        }

        public ObservableCollection<object> Content
        {
            get { return content; }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        private IEnumerable<T> Items
        {
            get
            {
                foreach (var entry in content)
                {
                    // A T entry is yielded whole even if it is enumerable itself; for example,
                    // when T is string, a string entry stays one item instead of being read as its
                    // characters.
                    if (entry is T)
                    {
                        yield return (T)entry;
                    }
                    else if (entry is IEnumerable)
                    {
                        foreach (var item in ((IEnumerable)entry).OfType<T>())
                        {
                            yield return item;
                        }
                    }
                }
            }
        }

        private void Subscribe(object entry)
        {
            var notifier = entry as INotifyCollectionChanged;
            // T entries aren't watched even if they raise change events, which matches Items
            // treating them as single items.
            if (!(entry is T) && notifier != null)
            {
                notifier.CollectionChanged += Part_CollectionChanged;
            }
        }

        private void Unsubscribe(object entry)
        {
            // Unlike Subscribe there is no T check here; removing a handler that was never
            // attached has no effect on a standard event.
            var notifier = entry as INotifyCollectionChanged;
            if (notifier != null)
            {
                notifier.CollectionChanged -= Part_CollectionChanged;
            }
        }

        private void Content_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Old entries are unsubscribed before new ones are subscribed, so an entry replaced by
            // itself ends up subscribed exactly once.
            if (e.OldItems != null)
            {
                foreach (var entry in e.OldItems)
                {
                    Unsubscribe(entry);
                }
            }
            if (e.NewItems != null)
            {
                foreach (var entry in e.NewItems)
                {
                    Subscribe(entry);
                }
            }
            OnReset();
        }

        private void Part_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnReset();
        }

        private void OnReset()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Count"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public T this[int index]
        {
            get
            {
                if (index < 0)
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                foreach (var item in Items)
                {
                    // The post-decrement counts down during the walk: for index 2 the checks see
                    // 2, 1 and then 0, and the third item is returned; an index at or past the end
                    // runs out of items and throws.
                    if (index-- == 0)
                    {
                        return item;
                    }
                }
                throw new ArgumentOutOfRangeException("index");
            }
            set { throw new NotSupportedException(); }
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        public int Count
        {
            get { return Items.Count(); }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        public int IndexOf(T item)
        {
            int index = 0;
            foreach (var current in Items)
            {
                if (EqualityComparer<T>.Default.Equals(current, item))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        int IList.IndexOf(object value)
        {
            // The is test is false for null, so IList.IndexOf(null) gives -1 even when the typed
            // IndexOf could match a null item.
            return value is T ? IndexOf((T)value) : -1;
        }

        public bool Contains(T item)
        {
            return IndexOf(item) != -1;
        }

        bool IList.Contains(object value)
        {
            return ((IList)this).IndexOf(value) != -1;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            // The array needs room for Count items from arrayIndex; otherwise the write throws
            // part way, after the items that fit are copied.
            foreach (var item in Items)
            {
                array[arrayIndex++] = item;
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            foreach (var item in Items)
            {
                array.SetValue(item, index++);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(T item)
        {
            // Content is the only way to change what this view shows; every edit through the list
            // interfaces is rejected.
            throw new NotSupportedException();
        }

        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }
    }
}
