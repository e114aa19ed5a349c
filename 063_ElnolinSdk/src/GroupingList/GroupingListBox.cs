using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;
using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.GroupingList
{
    /// <summary>
    /// The list of the grouped (timeline) views: the items of its ItemsSource (a grouping collection view) in
    /// <see cref="ListItem"/> containers, shown as tiles or detail rows (DisplayMode); the items selected in
    /// the list are selected in the view. It tells whether there is content left to scroll to
    /// (CanScrollContent, reported through PropertyChanged) and scrolls on behalf of UI automation. The items in sight
    /// are the view's TopItem and LastItem (which the calendar and the thumbnails follow); a TopItem that the view is
    /// given elsewhere (a month chosen in the calendar) is scrolled to the top.
    /// </summary>
    public class GroupingListBox : ListBox
    {
        public static readonly DependencyProperty DisplayModeProperty = DependencyProperty.Register(
            "DisplayMode", typeof(MediaItemDisplayMode), typeof(GroupingListBox), new FrameworkPropertyMetadata(MediaItemDisplayMode.Tile));

        private ScrollViewer scrollViewer;
        private bool canScrollContent;
        private bool isSettingRange;
        private IGroupingCollectionView watchedView;

        public GroupingListBox()
        {
            SelectionMode = SelectionMode.Extended;
            AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler((sender, e) =>
            {
                UpdateCanScrollContent();
                UpdateVisibleRange();
            }));
            Loaded += (sender, e) => WatchView(ItemsSource as IGroupingCollectionView);
            Unloaded += (sender, e) => WatchView(null);
        }

        public event EventHandler<GroupListEventArgs> PropertyChanged;

        public MediaItemDisplayMode DisplayMode
        {
            get { return (MediaItemDisplayMode)GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }

        /// <summary>
        /// True while the content reaches below the visible part.
        /// </summary>
        public bool CanScrollContent
        {
            get { return canScrollContent; }
        }

        /// <summary>
        /// Scrolls by a line or a page, up or down, as UI automation asks.
        /// </summary>
        public void AutomatedScroll(ScrollAmount verticalAmount)
        {
            var viewer = FindScrollViewer();
            if (viewer == null)
            {
                return;
            }

            switch (verticalAmount)
            {
                case ScrollAmount.SmallIncrement:
                    viewer.LineDown();
                    break;
                case ScrollAmount.SmallDecrement:
                    viewer.LineUp();
                    break;
                case ScrollAmount.LargeIncrement:
                    viewer.PageDown();
                    break;
                case ScrollAmount.LargeDecrement:
                    viewer.PageUp();
                    break;
            }
        }

        /// <summary>
        /// Scrolls to the end of the list (the scroll-to-end button lying over it asks for it).
        /// </summary>
        public void ScrollToEnd()
        {
            var viewer = FindScrollViewer();
            if (viewer != null)
            {
                viewer.ScrollToEnd();
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            var view = ItemsSource as IGroupingCollectionView;
            if (view != null)
            {
                view.SelectItems(SelectedItems.Cast<object>().ToList());
            }
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            if (IsLoaded)
            {
                WatchView(newValue as IGroupingCollectionView);
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ListItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ListItem;
        }

        private void UpdateCanScrollContent()
        {
            var viewer = FindScrollViewer();
            var value = viewer != null && viewer.VerticalOffset < viewer.ScrollableHeight;
            if (value != canScrollContent)
            {
                canScrollContent = value;
                var handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new GroupListEventArgs("CanScrollContent"));
                }
            }
        }

        /// <summary>
        /// The list scrolls by items, so the offset is the index of the first item in sight and the viewport the number
        /// of items in sight (in the order of the view: the groups' items one group after another).
        /// </summary>
        private void UpdateVisibleRange()
        {
            var view = ItemsSource as IGroupingCollectionView;
            var viewer = FindScrollViewer();
            if (view == null || viewer == null || !viewer.CanContentScroll)
            {
                return;
            }

            var first = (int)viewer.VerticalOffset;
            isSettingRange = true;
            view.TopItem = ToCompoundIndex(view, first);
            view.LastItem = ToCompoundIndex(view, first + Math.Max(0, (int)viewer.ViewportHeight - 1));
            isSettingRange = false;
        }

        /// <summary>
        /// The view whose TopItem the list follows while it is loaded (a view outliving the list keeps no hold on it).
        /// </summary>
        private void WatchView(IGroupingCollectionView view)
        {
            if (watchedView != null)
            {
                watchedView.PropertyChanged -= View_PropertyChanged;
            }

            watchedView = view;
            if (watchedView != null)
            {
                watchedView.PropertyChanged += View_PropertyChanged;
            }
        }

        private void View_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var view = sender as IGroupingCollectionView;
            var viewer = FindScrollViewer();
            if (isSettingRange || e.PropertyName != "TopItem" || view == null || viewer == null || !viewer.CanContentScroll || !view.TopItem.IsValid)
            {
                return;
            }

            var index = view.TopItem.ItemIndex;
            for (int group = 0; group < view.TopItem.GroupIndex && group < view.Groups.Count; group++)
            {
                index += view.Groups[group].ItemCount;
            }

            viewer.ScrollToVerticalOffset(index);
        }

        private static CompoundIndex ToCompoundIndex(IGroupingCollectionView view, int index)
        {
            for (int group = 0; group < view.Groups.Count; group++)
            {
                if (index < view.Groups[group].ItemCount)
                {
                    return new CompoundIndex(group, index);
                }

                index -= view.Groups[group].ItemCount;
            }

            return CompoundIndex.Undefined;
        }

        private ScrollViewer FindScrollViewer()
        {
            if (scrollViewer == null && VisualTreeHelper.GetChildrenCount(this) > 0)
            {
                DependencyObject current = this;
                while (current != null && !(current is ScrollViewer))
                {
                    current = VisualTreeHelper.GetChildrenCount(current) > 0 ? VisualTreeHelper.GetChild(current, 0) : null;
                }

                scrollViewer = current as ScrollViewer;
            }

            return scrollViewer;
        }
    }
}
