/*
 * Mirrors an observable source collection as a read-only collection of wrappers. The constructor
 * wraps every current item. After that, each CollectionChanged event from the source is applied to
 * the inner list at the same indexes, so position i always holds the wrapper of source item i. New
 * wrappers come from the wrap function, while Move keeps existing ones. A reset rebuilds every
 * wrapper from the source.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// A read-only list that follows a source collection and holds one wrapper per source item,
    /// made by the given function, in the source's order.
    /// </summary>
    public class ObservableWrappedCollection<TSource, TWrapper> : ReadOnlyObservableCollection<TWrapper>
    {
        private readonly IList<TSource> source;
        private readonly Func<TSource, TWrapper> wrap;

        public ObservableWrappedCollection(ObservableCollection<TSource> source, Func<TSource, TWrapper> wrap)
            : base(new ObservableCollection<TWrapper>(source.Select(wrap)))
        {
            this.source = source;
            this.wrap = wrap;
            // The subscription lets the source hold this collection alive; nothing here
            // unsubscribes.
            source.CollectionChanged += Source_CollectionChanged;
        }

        private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Items is the ObservableCollection passed to base, so the cast holds. Editing it
            // raises this read-only collection's own change events.
            var wrappers = (ObservableCollection<TWrapper>)Items;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        wrappers.Insert(e.NewStartingIndex + i, wrap((TSource)e.NewItems[i]));
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        // Removing at the same start index each time drops a contiguous block. For
                        // example, 2 old items at index 3 mean index 3 is removed twice.
                        wrappers.RemoveAt(e.OldStartingIndex);
                    }
                    break;

                case NotifyCollectionChangedAction.Move:
                    // Only one item is moved, from the old index to the new one.
                    wrappers.Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;

                case NotifyCollectionChangedAction.Replace:
                    // Only the first new item is used, at the new starting index.
                    wrappers[e.NewStartingIndex] = wrap((TSource)e.NewItems[0]);
                    break;

                default:
                    // A Reset, such as from Clear on the source, and any other action rebuild
                    // every wrapper from the source's current contents.
                    wrappers.Clear();
                    foreach (var item in source)
                    {
                        wrappers.Add(wrap(item));
                    }
                    break;
            }
        }
    }
}
