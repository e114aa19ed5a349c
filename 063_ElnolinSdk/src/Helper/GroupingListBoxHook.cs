/*
 * Keeps a window of library items around the visible range of a grouping list box registered with
 * ListViewDisplayHelper.Instance, and swaps it as the visible range or the data changes. A
 * PropertyBinding follows the box's ItemsSource. TopItem/LastItem changes and collection changes
 * inside the visible range of the current GroupingCollectionView all go through BeginInvalid,
 * which merges them into one dispatcher pass. That pass flattens the (group, item) bounds to
 * positions in Items and replaces the cached window only when a visible item is not yet cached. A
 * non-local or DVD video first item, or Dispose, ends in Destroy, which detaches the hook for
 * good.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.GroupingList;
using Elnolin.Sdk.ViewModels;
using Ellemex.Library;

namespace Elnolin.Sdk.Helper
{
    class GroupingListBoxHook : IDisposable
    {
        private GroupingListBox groupingListBox;
        /// <summary>
        /// Items last handed to AddItems; this same list is given to RemoveItems before it is
        /// replaced or cleared.
        /// </summary>
        IList<LibraryItemViewModel> cacheItems = new List<LibraryItemViewModel>();
        /// <summary>
        /// True while a dispatcher pass is queued, so a burst of events schedules only one pass.
        /// </summary>
        bool isInvalid;
        /// <summary>
        /// Set once by Destroy; after that, queued passes return at once and later Destroy calls do
        /// nothing.
        /// </summary>
        bool notCareThisListBox;
        PropertyBinding<GroupingCollectionView> groupingListItemsSources;

        public GroupingListBoxHook(GroupingListBox listBox)
        {
            if( listBox == null )
            {
                throw new ArgumentNullException("listBox");
            }
            this.groupingListBox = listBox;

            this.groupingListItemsSources = new PropertyBinding<GroupingCollectionView>(this.groupingListBox, GroupingListBox.ItemsSourceProperty);
            // A view that is already set when the hook is created is hooked here; later
            // replacements are handled by groupingListItemsSources_ValueChanged.
            if( this.groupingListItemsSources.Value != null )
            {
                this.groupingListItemsSources.Value.PropertyChanged += GroupingCollectionView_PropertyChanged;
                this.groupingListItemsSources.Value.CollectionChanged += GroupingCollectionView_CollectionChanged;

                this.BeginInvalid();
            }
            this.groupingListItemsSources.ValueChanged += groupingListItemsSources_ValueChanged;
        }

        private void GroupingCollectionView_CollectionChanged(object sender, CollectionChangedEventArgs e)
        {
            if( e == null )
            {
                throw new ArgumentNullException("e");
            }

            var view = this.groupingListItemsSources.Value;
            if( view == null )
            {
                return;
            }
            var topItem = view.TopItem;
            var lastItem = view.LastItem;

            // Without both bounds the visible range is unknown, so every change, Reset included,
            // is ignored until TopItem or LastItem changes.
            if( !topItem.IsValid || !lastItem.IsValid )
            {
                return;
            }

            switch( e.Change )
            {
                case CollectionChange.Reset:
                    this.BeginInvalid();
                    break;
                case CollectionChange.GroupAdded:
                case CollectionChange.GroupRemoved:
                    // Group changes count when their group index lies within the visible groups,
                    // bounds included.
                    if( e.Index.GroupIndex >= topItem.GroupIndex && e.Index.GroupIndex <= lastItem.GroupIndex )
                    {
                        this.BeginInvalid();
                    }
                    break;
                case CollectionChange.ItemAdded:
                case CollectionChange.ItemRemoved:
                    // Item changes count in groups strictly between the bounds, in the top group
                    // at or after TopItem, or in the last group at or before LastItem. With top
                    // (2,5) and last (4,3), a change at (3,0) or (2,7) invalidates, while one at
                    // (2,4) or (4,4) does not.
                    if( e.Index.GroupIndex > topItem.GroupIndex && e.Index.GroupIndex < lastItem.GroupIndex )
                    {
                        this.BeginInvalid();
                        break;
                    }
                    if( e.Index.GroupIndex == topItem.GroupIndex && e.Index.ItemIndex >= topItem.ItemIndex )
                    {
                        this.BeginInvalid();
                        break;
                    }
                    if( e.Index.GroupIndex == lastItem.GroupIndex && e.Index.ItemIndex <= lastItem.ItemIndex )
                    {
                        this.BeginInvalid();
                        break;
                    }
                    break;
                // Any other change kind is treated as touching the visible range.
                default:
                    this.BeginInvalid();
                    break;
            }
        }

        void groupingListItemsSources_ValueChanged(object sender, PropertyChangedEventArgs<GroupingCollectionView> e)
        {
            // The old view is unhooked and its cached items unregistered before the new view is
            // hooked and its window built.
            if( e.OldValue != null )
            {
                e.OldValue.PropertyChanged -= GroupingCollectionView_PropertyChanged;
                e.OldValue.CollectionChanged -= GroupingCollectionView_CollectionChanged;

                if( this.cacheItems.Any() )
                {
                    ListViewDisplayHelper.Instance.RemoveItems(this.cacheItems);
                    this.cacheItems = new List<LibraryItemViewModel>();
                }
            }
            if( e.NewValue != null )
            {
                e.NewValue.PropertyChanged += GroupingCollectionView_PropertyChanged;
                e.NewValue.CollectionChanged += GroupingCollectionView_CollectionChanged;

                this.BeginInvalid();
            }
        }

        private void GroupingCollectionView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if( e == null )
            {
                throw new ArgumentNullException("e");
            }
            // Only the visible bounds matter; other property changes are ignored.
            if( e.PropertyName == "TopItem" || e.PropertyName == "LastItem" )
            {
                this.BeginInvalid();
            }
        }

        /// <summary>
        /// The flag is cleared at the start of the queued pass, so events raised during or after
        /// that pass queue a fresh one.
        /// </summary>
        private void BeginInvalid()
        {
            if( this.isInvalid )
                return;
            this.isInvalid = true;

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.isInvalid = false;
                // A pass queued before Destroy still runs and must stop here, because Destroy has
                // set the binding to null.
                if( this.notCareThisListBox )
                    return;

                var sourceView = this.groupingListItemsSources.Value;
                if( sourceView == null )
                {
                    return;
                }

                int topIndex = GetRawIndexFromCompoundIndex(sourceView.TopItem);
                int lastIndex = GetRawIndexFromCompoundIndex(sourceView.LastItem);
                // -1 marks an invalid bound; see GetRawIndexFromCompoundIndex.
                if( topIndex < 0 || lastIndex < 0 )
                    return;

                var fullItems = sourceView.Items.OfType<LibraryItemViewModel>();
                if( !fullItems.Any() )
                {
                    return;
                }

                // Both bounds are inclusive: top 10 and last 24 give Skip(10).Take(15), fifteen
                // items.
                var items = fullItems.Skip(topIndex).Take(lastIndex - topIndex + 1).ToList();

                var availableItem = items.FirstOrDefault();
                if( availableItem == null )
                {
                    return;
                }
                // The first visible item decides for the whole list: a non-local or DVD video item
                // detaches the hook permanently instead of only skipping this pass.
                if( !availableItem.IsLocalFile || availableItem.MediaKind == MediaKind.DVD_Video )
                {
                    this.Destroy();
                    return;
                }

                // The window is rebuilt only when nothing is cached or some visible item (compared
                // with ==) is missing from the cache, so moving inside the cached window makes no
                // calls to ListViewDisplayHelper.
                if( !this.cacheItems.Any() || !items.All(visibleItem => this.cacheItems.Any(item => item == visibleItem)) )
                {
                    if( this.cacheItems.Any() )
                    {
                        ListViewDisplayHelper.Instance.RemoveItems(this.cacheItems);
                    }
                    // Old items are unregistered first; the new window reaches 100 items beyond
                    // each end of the visible slice, clamped to the list by
                    // ListViewDisplayHelperExtensions.Take.
                    this.cacheItems = fullItems.Take(topIndex, items.Count(), 100).ToList();
                    if( this.cacheItems.Any() )
                    {
                        ListViewDisplayHelper.Instance.AddItems(this.cacheItems);
                    }
                }

            }));
        }

        /// <summary>
        /// Adds the ItemCount of every group before the index's group to its item index: with group
        /// sizes 3, 4 and 5, index (2,1) gives 3 + 4 + 1 = 8. An invalid index gives -1.
        /// </summary>
        int GetRawIndexFromCompoundIndex(CompoundIndex index)
        {
            if( !index.IsValid )
            {
                return -1;
            }
            int rawIndex = 0;
            foreach( var group in this.groupingListItemsSources.Value.Groups.Take(index.GroupIndex) )
            {
                rawIndex += group.ItemCount;
            }
            rawIndex += index.ItemIndex;

            return rawIndex;
        }

        /// <summary>
        /// Dispose(false) does nothing, so finalization touches no other objects.
        /// </summary>
        ~GroupingListBoxHook()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            if( isDisposing )
            {
                this.Destroy();
            }
        }

        /// <summary>
        /// Runs once because of notCareThisListBox: it unregisters cached items, unhooks the view
        /// and the binding, disposes the binding and drops the list box reference.
        /// </summary>
        void Destroy()
        {
            if( this.notCareThisListBox )
                return;
            this.notCareThisListBox = true;

            if( this.cacheItems.Any() )
            {
                ListViewDisplayHelper.Instance.RemoveItems(this.cacheItems);
                this.cacheItems.Clear();
            }

            if( this.groupingListItemsSources != null )
            {
                if( this.groupingListItemsSources.Value != null )
                {
                    this.groupingListItemsSources.Value.PropertyChanged -= GroupingCollectionView_PropertyChanged;
                    this.groupingListItemsSources.Value.CollectionChanged -= GroupingCollectionView_CollectionChanged;
                }
                this.groupingListItemsSources.ValueChanged -= groupingListItemsSources_ValueChanged;
                this.groupingListItemsSources.Dispose();
                this.groupingListItemsSources = null;
            }

            this.groupingListBox = null;
        }
    }
}
