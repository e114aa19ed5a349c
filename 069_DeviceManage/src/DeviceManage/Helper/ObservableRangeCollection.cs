/*
 * Extends ObservableCollection so a batch of items can be added, removed or swapped in with one
 * change notification instead of one per item. Each range method edits the protected Items list
 * directly, which bypasses the per-item events. It then raises Count and Item[] property changes,
 * followed by a single Reset collection change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace DeviceManage.Helper
{
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public ObservableRangeCollection() : base()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        /// <summary>
        /// 采取累计的方式触发事件
        /// </summary>
        /// <param name="collection"></param>
        public void AddRange(IEnumerable<T> collection)
        {
            // A null argument throws before any change, while an empty sequence still raises all
            // three notifications.
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            foreach (var item in collection)
            {
                this.Items.Add(item); ;
            }

            this.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            this.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            // Reset tells bound views to reread the whole list, since no single Add or Remove
            // event describes a batch.
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }


        /// <summary>
        /// 采取累计的方式触发事件
        /// </summary>
        /// <param name="collection"></param>
        public void RemoveRange(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            foreach (var item in collection)
            {
                // Items.Remove returns false for an item that is not present, and that result is
                // ignored; each occurrence in the argument removes at most one matching entry.
                this.Items.Remove(item); ;
            }
            this.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            this.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void Replace(T item)
        {
            // Replaces the whole contents with just this one item.
            this.ReplaceRange(new T[] { item });
        }

        /// <summary>
        /// 采取累计的方式触发事件
        /// </summary>
        public void ReplaceRange(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // Clearing and refilling before notifying means listeners see only the final contents,
            // never the empty state.
            this.Items.Clear();

            foreach (var item in collection)
            {
                this.Items.Add(item); ;
            }
            this.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            this.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
