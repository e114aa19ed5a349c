/*
 * Shows backed-up cloud image and video items in a date-grouped GroupingCollectionView, filtered
 * to photos or videos and ordered by a chosen item sort mode. Items from CloudItems pass through
 * FilterItems, are split around a start date and handed to the view, whose events drive selection,
 * the top visible group and a NavigationCalendar. The grouping, timeline order, filter and item
 * sort choices are stored in Settings or through KwikViewHelper, and changing any of them rebuilds
 * the view. While the view model is inactive, a rebuild only records its description and start
 * date, and OnActivated later replays it; OnDeactivated cancels an unfinished population so that
 * activation can restart it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin;
using Elnolin.Helper;
using Elnolin.Interaction;
using Elnolin.Properties;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Backup;
using Elnolin.Sdk.GroupingList;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Liq;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Xml;
using FilterModes = Elnolin.Helper.ImageVideoFilterModes;

namespace Elnolin.ViewModels
{
    [Export]
    [ExportViewModel("MainViewMode.BackItUpImageAndVideoBrowsing")]
    public sealed class BackItUpImageVideoBrowsingViewModel : BackItUpBrowsingViewModelBase,
        IHeaderBarControlsSupported
    {
        /// <summary>
        /// True only after PopulationFinished fired for a population that was not cancelled. Every
        /// CreateCollectionView resets it to false, and it decides whether deactivation cancels and
        /// activation rebuilds.
        /// </summary>
        private bool isPopulationFinished;
        /// <summary>
        /// Group description stored by CreateCollectionView while inactive. Non-null means a
        /// rebuild is pending; OnActivated replays it and clears it, and RefreshCollectionView uses
        /// it when no view exists yet.
        /// </summary>
        private OrderedGroupDescription orderGroupDescription;
        /// <summary>
        /// Start date stored together with orderGroupDescription for the deferred rebuild.
        /// </summary>
        private DateTime queryStartDate;
        public static readonly DependencyProperty TopGroupProperty = DependencyProperty.Register("TopGroup",
            typeof(Group), typeof(BackItUpImageVideoBrowsingViewModel));

        public static readonly DependencyProperty NavigationCalendarProperty =
            DependencyProperty.Register("NavigationCalendar", typeof(NavigationCalendar),
                typeof(BackItUpImageVideoBrowsingViewModel));

        public static readonly DependencyProperty SortingModeProperty = DependencyProperty.Register("SortingMode",
            typeof(CalendarSortingMode), typeof(BackItUpImageVideoBrowsingViewModel));

        /// <summary>
        /// Its change callback saves the new grouping and regroups the current view in place.
        /// </summary>
        public static readonly DependencyProperty GroupingModeProperty = DependencyProperty.Register("GroupingMode",
            typeof(CalendarGroupingMode), typeof(BackItUpImageVideoBrowsingViewModel),
            new FrameworkPropertyMetadata(
                delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
                {
                    ((BackItUpImageVideoBrowsingViewModel)sender).GroupingMode_Changed((CalendarGroupingMode)e.NewValue);
                }));

        /// <summary>
        /// Its change callback moves every event subscription from the old view to the new one, so
        /// only the displayed view reaches the handlers.
        /// </summary>
        public static readonly DependencyProperty CollectionViewProperty = DependencyProperty.Register("CollectionView",
            typeof(GroupingCollectionView), typeof(BackItUpImageVideoBrowsingViewModel),
            new FrameworkPropertyMetadata(
                delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
                {
                    ((BackItUpImageVideoBrowsingViewModel)sender).CollectionView_Changed((GroupingCollectionView)e.OldValue,
                        (GroupingCollectionView)e.NewValue);
                }));

        /// <summary>
        /// Only these two modes are offered. A stored mode outside this list fails MoveCurrentTo in
        /// FilteringModes, which then selects the first entry.
        /// </summary>
        private static readonly FilterModes[] RawFilterModes = new FilterModes[2]
        {
            FilterModes.Photos,
            FilterModes.Videos
        };

        private ICollectionView filteringModes;
        private static readonly ItemSortMode[] RawItemSortingModes = new ItemSortMode[2]
        {
            ItemSortMode.Date,
            ItemSortMode.Name
        };

        private ICollectionView itemsSortingModes;

        public BackItUpImageVideoBrowsingViewModel()
        {
            // The view-mode key used here is the same one used by OnThumbnailSizeChanged and by
            // the sort-mode helpers.
            ThumbnailSize = (int)KwikViewHelper.Value.GetThumbnailSize("MainViewMode.BackItUpImageAndVideoBrowsing");
            // Setting this runs GroupingMode_Changed, which writes the value back and saves.
            // CollectionView is still null at this point, so no regrouping happens.
            GroupingMode = Settings.Default.BIU_ImageVideoView_GroupingMode;
            SortingMode = (Settings.Default.IsTimelineSortAscending
                ? CalendarSortingMode.Ascending
                : CalendarSortingMode.Descending);
            // Keeps SortingMode in step when the timeline order setting changes elsewhere.
            Settings.Default.PropertyChanged += Settings_PropertyChanged;
        }

        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsTimelineSortAscending")
            {
                SortingMode = (Settings.Default.IsTimelineSortAscending
                    ? CalendarSortingMode.Ascending
                    : CalendarSortingMode.Descending);
                // Rebuilds from the date of the current top group, so the new order keeps roughly
                // the same position on screen.
                CreateCollectionView(LocalExtensions.CreateGroupDescription(GroupingMode, SortingMode, CurrentSortMode),
                    StartDateTime);
            }
        }

        protected override IEnumerable<string> MediaTypes
        {
            get
            {
                yield return "image";
                yield return "video";
            }
        }

        public Group TopGroup
        {
            get { return (Group)GetValue(TopGroupProperty); }
            set { SetValue(TopGroupProperty, value); }
        }

        /// <summary>
        /// The date of the topmost visible group when its header is date based, otherwise the
        /// current time. For example, a top group dated 1 March makes a rebuild split the items at
        /// 1 March.
        /// </summary>
        private DateTime StartDateTime
        {
            get
            {
                var dateTime = DateTime.Now;
                if (TopGroup != null && TopGroup.Header is DateBasedGroupName)
                {
                    dateTime = (TopGroup.Header as DateBasedGroupName).Date;
                }

                return dateTime;
            }
        }

        /// <summary>
        /// Picks the end of the timeline that matches the order. Descending gives MaxValue, so
        /// every item falls in the "before" sequence, newest first. Ascending gives MinValue, so
        /// every item falls in the "from" sequence, oldest first.
        /// </summary>
        private DateTime DefaultStartDateForCollectionView
        {
            get
            {
                if (SortingMode != CalendarSortingMode.Descending)
                {
                    return DateTime.MinValue;
                }

                return DateTime.MaxValue;
            }
        }

        public NavigationCalendar NavigationCalendar
        {
            get { return (NavigationCalendar)GetValue(NavigationCalendarProperty); }
            set { SetValue(NavigationCalendarProperty, value); }
        }

        public CalendarSortingMode SortingMode
        {
            get { return (CalendarSortingMode)GetValue(SortingModeProperty); }
            set { SetValue(SortingModeProperty, value); }
        }

        public override CalendarGroupingMode GroupingMode
        {
            get { return (CalendarGroupingMode)GetValue(GroupingModeProperty); }
            set { SetValue(GroupingModeProperty, value); }
        }

        private void GroupingMode_Changed(CalendarGroupingMode newValue)
        {
            // Saves the GroupingMode property, which already holds newValue because the callback
            // runs after the value is set.
            Settings.Default.BIU_ImageVideoView_GroupingMode = GroupingMode;
            Settings.Default.Save();
            if (CollectionView != null)
            {
                // Replacing the description regroups the existing view without repopulating it.
                CollectionView.GroupDescription =
                    (OrderedGroupDescription)LocalExtensions.CreateGroupDescription(newValue, SortingMode, CurrentSortMode);
            }
        }

        public GroupingCollectionView CollectionView
        {
            get { return (GroupingCollectionView)GetValue(CollectionViewProperty); }
            set { SetValue(CollectionViewProperty, value); }
        }

        public override int CollectionViewItemCount
        {
            get
            {
                if (CollectionView != null)
                {
                    return CollectionView.Count;
                }

                return 0;
            }
        }

        private void CollectionView_Changed(GroupingCollectionView oldValue, GroupingCollectionView newValue)
        {
            // The old view is cancelled before it is unhooked, so a discarded view stops
            // populating and its late events cannot reach this instance.
            if (oldValue != null)
            {
                oldValue.CancelPopulation();
                oldValue.NewDataAvailable -= CollectionView_NewDataAvailable;
                oldValue.PopulationFinished -= CollectionView_PopulationFinished;
                oldValue.SelectedItemsChanged -= CollectionView_SelectedItemsChanged;
                oldValue.CollectionChanged -= CollectionView_CollectionChanged;
                oldValue.PropertyChanged -= CollectionView_PropertyChanged;
            }

            if (newValue != null)
            {
                newValue.NewDataAvailable += CollectionView_NewDataAvailable;
                newValue.PopulationFinished += CollectionView_PopulationFinished;
                newValue.SelectedItemsChanged += CollectionView_SelectedItemsChanged;
                newValue.CollectionChanged += CollectionView_CollectionChanged;
                newValue.PropertyChanged += CollectionView_PropertyChanged;
                // Syncs the selection immediately. The CollectionView property already returns
                // newValue inside the callback, so the handler reads the new view.
                CollectionView_SelectedItemsChanged(newValue, EventArgs.Empty);
                OnCollectionViewChanged(newValue);
            }
        }

        private void CollectionView_PopulationFinished(object sender, EventArgs e)
        {
            var groupingCollectionView = (GroupingCollectionView)sender;
            // A cancelled population leaves the flag false, which lets OnActivated restart it
            // later.
            isPopulationFinished = !groupingCollectionView.IsPopulationCanceled;
            // The indicator stays on only while the files manager has not loaded its items and the
            // view is still empty.
            SetShowIndicator(!FilesManager.IsItemsLoaded && CollectionViewItemCount == 0);
            ReportPropertyChanged("CollectionViewItemCount");
        }

        private void CollectionView_CollectionChanged(object sender, CollectionChangedEventArgs e)
        {
        }

        private void CollectionView_NewDataAvailable(object sender, EventArgs e)
        {
            var arg = ((GroupingCollectionView)sender).IsPopulationCanceled;
        }

        private void CollectionView_SelectedItemsChanged(object sender, EventArgs e)
        {
            // Keeps only IUIMediaItem entries from the view's selection before passing them to the
            // base class.
            var items = CollectionView.SelectedItems.OfType<IUIMediaItem>().ToList();
            SetSelectedItems(items);
        }

        private void CollectionView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Maps the top item to its group. A GroupIndex outside the current Groups range, such
            // as -1, sets TopGroup to null, and StartDateTime then falls back to the current time.
            if (e.PropertyName == "TopItem")
            {
                var collectionView = CollectionView;
                if (collectionView != null)
                {
                    var readOnlyCollection = collectionView.Groups;
                    var count = readOnlyCollection.Count;
                    var topItem = collectionView.TopItem;
                    TopGroup = (topItem.GroupIndex >= 0 && topItem.GroupIndex < count)
                        ? readOnlyCollection[topItem.GroupIndex]
                        : null;
                }
            }
        }

        private void OnCollectionViewChanged(GroupingCollectionView newValue)
        {
            // Disposes the previous calendar before a new one is bound to the new view with the
            // current sorting mode.
            if (this.NavigationCalendar != null)
            {
                this.NavigationCalendar.Dispose();
            }

            this.NavigationCalendar = new NavigationCalendar(newValue, SortingMode);
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            // Replays a rebuild that was deferred while hidden, or restarts a population that was
            // cancelled while hidden. The stored description is cleared once it has been used.
            if (!this.isPopulationFinished && orderGroupDescription != null)
            {
                CreateCollectionView(orderGroupDescription, queryStartDate);
                orderGroupDescription = null;
            }
            else if (!this.isPopulationFinished && CollectionView != null && CollectionView.IsPopulationCanceled)
            {
                RefreshCollectionView();
            }
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            if (CollectionView != null)
            {
                // Cancels only a population still in progress; a finished view is left as it is.
                CollectionView.IsPopulationCanceled = !this.isPopulationFinished;
            }
        }

        protected override void OnThumbnailSizeChanged(int newValue)
        {
            KwikViewHelper.Value.SetThumbnailSize("MainViewMode.BackItUpImageAndVideoBrowsing", newValue);
        }

        protected override void OnCollectionChanged(bool isReset, IEnumerable<IUIMediaItem> addedItems,
            IEnumerable<IUIMediaItem> removedItems)
        {
            // Rebuilds fully on a reset or when no view exists yet. The non-short-circuit | is
            // harmless here because both operands are simple reads.
            if ((CollectionView == null) | isReset)
            {
                CreateCollectionView(LocalExtensions.CreateGroupDescription(GroupingMode, SortingMode, CurrentSortMode),
                    DateTime.MaxValue);
                if (CollectionView != null)
                {
                    // Suspends adjustment while items are still loading. OnLoadItemsFinished turns
                    // it back on.
                    CollectionView.DoAdjust = false;
                }
            }
            else
            {
                // Incremental path: only the filtered added and removed items are applied to the
                // existing view.
                CollectionView.UpdateContent(FilterItems(addedItems).Cast<object>(), FilterItems(removedItems).Cast<object>(),
                    MainViewModelBase.EmptyItemsList);
            }
        }

        protected override void OnLoadItemsFinished()
        {
            base.OnLoadItemsFinished();
            if (CollectionView != null)
            {
                CollectionView.DoAdjust = true;
            }
        }

        /// <summary>
        /// Builds a view around startDate. Items at or after it are ordered oldest first, and
        /// earlier items newest first, so both sequences run outward from startDate. For example,
        /// with startDate 1 June and items dated 1 May, 10 June and 1 July, the first sequence is
        /// 10 June, 1 July and the second is 1 May. When inactive, only the description and the
        /// date are stored.
        /// </summary>
        private void CreateCollectionView(OrderedGroupDescription description, DateTime startDate)
        {
            this.isPopulationFinished = false;
            if (IsActive)
            {
                // Assigning the property runs CollectionView_Changed, which cancels and unhooks
                // the previous view before Populate starts.
                CollectionView = new GroupingCollectionView(description);
                var groupingCollectionView = CollectionView;
                var itemsFromStartDate = from item in FilterItems(CloudItems).OrderBy(item => item.ItemCreationTime)
                    where item.ItemCreationTime >= startDate
                    select item;
                var itemsBeforeStartDate = from item in FilterItems(CloudItems)
                    .OrderByDescending(item => item.ItemCreationTime)
                    where item.ItemCreationTime < startDate
                    select item;
                groupingCollectionView.Populate(itemsFromStartDate.AsQueryable(), itemsBeforeStartDate.AsQueryable());
            }
            else
            {
                orderGroupDescription = description;
                queryStartDate = startDate;
            }

            // Raised in both branches, so bindings update the count even when the rebuild was
            // deferred.
            ReportPropertyChanged("CollectionViewItemCount");
        }

        /// <summary>
        /// Chooses a rebuild in this order: the current view's own description starting at its top
        /// item's date, else a stored deferred description, else a fresh description starting at
        /// MaxValue.
        /// </summary>
        private void RefreshCollectionView()
        {
            GroupingCollectionView groupingCollectionView = this.CollectionView;
            if (groupingCollectionView != null)
            {
                var iuiMediaItem = (IUIMediaItem)this.CollectionView.TopItemAsObject;
                // With no top item, the view restarts from the end of the timeline that matches
                // SortingMode.
                DateTime startDate = (iuiMediaItem == null)
                    ? this.DefaultStartDateForCollectionView
                    : iuiMediaItem.ItemCreationTime;
                this.CreateCollectionView(groupingCollectionView.GroupDescription, startDate);
                return;
            }

            if (this.orderGroupDescription != null)
            {
                this.CreateCollectionView(this.orderGroupDescription, this.queryStartDate);
                return;
            }

            this.CreateCollectionView(LocalExtensions.CreateGroupDescription(this.GroupingMode, this.SortingMode, this.CurrentSortMode), DateTime.MaxValue);
        }

        /// <summary>
        /// Header bar placement names returned for IHeaderBarControlsSupported.
        /// </summary>
        public IEnumerable<string> Positions => new List<string>() { "PositionRight4" };

        /// <summary>
        /// Built on first read. The handler is attached after the initial positioning, so that
        /// positioning neither saves settings nor rebuilds the view.
        /// </summary>
        public IEnumerable FilteringModes
        {
            get
            {
                if (this.filteringModes == null)
                {
                    this.filteringModes = CollectionViewSource.GetDefaultView(RawFilterModes);
                    if (!this.filteringModes.MoveCurrentTo(Settings.Default.BIUFilteringMode))
                    {
                        this.filteringModes.MoveCurrentToFirst();
                    }

                    this.filteringModes.CurrentChanged += FilteringModes_CurrentChanged;
                }
                return this.filteringModes;
            }
        }

        private void FilteringModes_CurrentChanged(object sender, EventArgs e)
        {
            // A null current item is treated as All, which FilterItems passes through unfiltered.
            // Comparing with the stored mode avoids a rebuild when nothing changed.
            var biUFilteringMode = (FilterModes)(this.filteringModes.CurrentItem ?? FilterModes.All);
            if (Settings.Default.BIUFilteringMode == biUFilteringMode)
            {
                return;
            }

            Settings.Default.BIUFilteringMode = biUFilteringMode;
            Settings.Default.Save();
            RefreshCollectionView();
        }

        /// <summary>
        /// Reads the filter setting when called, not when the returned sequence is enumerated.
        /// Photos keep images, Videos keep videos, and any other mode keeps everything.
        /// </summary>
        private IEnumerable<IUIMediaItem> FilterItems(IEnumerable<IUIMediaItem> items)
        {
            if (Settings.Default.BIUFilteringMode == FilterModes.Photos)
            {
                return items.Where(it => it.MediaKind == MediaKind.Image);
            }

            if (Settings.Default.BIUFilteringMode == FilterModes.Videos)
            {
                return items.Where(it => it.MediaKind == MediaKind.Video);
            }

            return items;
        }

        public override bool IsItemsSortingVisible => true;

        /// <summary>
        /// Created lazily, the same way as FilteringModes. The stored default sort mode is selected
        /// before the handler is attached, with a fallback to the first entry.
        /// </summary>
        public override ICollectionView ItemsSortingModes
        {
            get
            {
                if (this.itemsSortingModes == null)
                {
                    this.itemsSortingModes = CollectionViewSource.GetDefaultView(RawItemSortingModes);
                    if (!this.itemsSortingModes.MoveCurrentTo(SortingHelper.GetDefaultSortMode(
                            KwikViewHelper.Value, "MainViewMode.BackItUpImageAndVideoBrowsing")))
                    {
                        this.itemsSortingModes.MoveCurrentToFirst();
                    }

                    this.itemsSortingModes.CurrentChanged += ItemSortingModes_CurrentChanged;
                }

                return this.itemsSortingModes;
            }
        }

        private void ItemSortingModes_CurrentChanged(object sender, EventArgs e)
        {
            // A null current item is treated as CreationDateAndTime. Unchanged modes return early,
            // so no rebuild or save happens.
            var sortMode = (ItemSortMode)(this.itemsSortingModes.CurrentItem ?? ItemSortMode.CreationDateAndTime);
            if (SortingHelper.GetDefaultSortMode(KwikViewHelper.Value,
                    "MainViewMode.BackItUpImageAndVideoBrowsing") == sortMode)
            {
                return;
            }

            // Rebuilds first. CurrentSortMode already reads the newly selected item, so the new
            // description uses the new sort mode, and saving afterwards makes the next comparison
            // see it.
            this.CreateCollectionView(LocalExtensions.CreateGroupDescription(this.GroupingMode, this.SortingMode, this.CurrentSortMode), this.StartDateTime);
            SortingHelper.SaveDefaultSortMode(this.CurrentSortMode, KwikViewHelper.Value,
                "MainViewMode.BackItUpImageAndVideoBrowsing");
        }

        /// <summary>
        /// The getter goes through ItemsSortingModes, so reading it creates the sorting view if
        /// needed. The setter accepts only values in the list: moving to one of them runs
        /// ItemSortingModes_CurrentChanged, and any other value is only traced as a warning.
        /// </summary>
        public ItemSortMode CurrentSortMode
        {
            get { return (ItemSortMode)this.ItemsSortingModes.CurrentItem; }
            set
            {
                if (this.itemsSortingModes.Contains(value))
                {
                    this.itemsSortingModes.MoveCurrentTo(value);
                    return;
                }

                System.Diagnostics.Trace.TraceWarning("Try to set sort mode to an undefined value : " + value);
            }
        }
    }
}
