using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace ZennoRo
{
    /// <summary>
    /// Supports a data collection that allows the range of elements to be 
    /// added/removed with a single Reset change notification.
    /// <remarks>
    /// MSDN:
    /// Existing controls in the .NET Framework and in your own applications may 
    /// not interpret a Reset notification correctly when the change is 
    /// NotifyCollectionChangedAction.Reset and the IList of changed items is present. 
    /// For maximum compatibility with controls in the .NET Framework, and in your own
    /// applications, you should raise separate NotifyCollectionChangedAction.Add 
    /// or NotifyCollectionChangedAction.Remove events instead of one 
    /// NotifyCollectionChangedAction.Replace notification for one item.
    /// </remarks>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RangeObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Inserts an item into the right position.
        /// </summary>
        /// <param name="item">The object to add to the collection.</param>
        public void AddOrderBy(T item)
        {
            // Null items are ignored and never added.
            if (item == null)
                return;

            IComparable<T> comparable = item as IComparable<T>;
            // Items that do not implement IComparable<T> are appended at the end, so ordering
            // holds only if every item is comparable.
            if (Count <= 0 || comparable == null)
            {
                Add(item);
            }
            else
            {
                // Binary search for an insertion point between a neighbour that is not greater and
                // one that is not smaller. Example: inserting 5 into [1,3,7] gives index 2, the
                // result [1,3,5,7].
                int left = 0;
                int right = Count - 1;
                int index = 0;
                while (left <= right)
                {
                    index = (left + right) / 2;
                    if (comparable.CompareTo(this.ElementAt(index)) >= 0)
                    {
                        // The item is not smaller than the last element, so it goes at the end.
                        if ((index + 1) >= Count)
                        {
                            index++;
                            break;
                        }
                        if (comparable.CompareTo(this.ElementAt(index + 1)) <= 0)
                        {
                            index++;
                            break;
                        }
                        left = index + 1;
                    }
                    else if ((index - 1) >= 0)
                    {
                        if (comparable.CompareTo(this.ElementAt(index - 1)) >= 0)
                        {
                            break;
                        }
                        right = index - 1;
                    }
                    else
                    {
                        // The item is smaller than the element at index 0, so it goes first.
                        break;
                    }
                }
                Insert(index, item);
            }
        }

        /// <summary>
        /// Adds the elements of the specified collection to the end of the ObservableCollection(Of T).
        /// </summary>
        public void AddRange(IEnumerable<T> rangeData)
        {
            if (rangeData == null)
            {
                return;
            }
            // Raises one Add notification for each item, not a single Reset.
            foreach (var data in rangeData)
            {
                this.Add(data);
            }
        }

        /// <summary>
        /// remove the elements of the specified collection from ObservableCollection(Of T).
        /// </summary>
        /// <param name="rangeData"></param>
        public void RemoveRange(IEnumerable<T> rangeData)
        {
            if (rangeData == null)
            {
                return;
            }
            foreach (var data in rangeData)
            {
                // Items not in the collection are skipped; only the first equal match is removed
                // each time.
                this.Remove(data);
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
        }
    }
}
