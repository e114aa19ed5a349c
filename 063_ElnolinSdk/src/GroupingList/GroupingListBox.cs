using System;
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
    /// (CanScrollContent, reported through PropertyChanged) and scrolls on behalf of UI automation.
    /// </summary>
    public class GroupingListBox : ListBox
    {
        public static readonly DependencyProperty DisplayModeProperty = DependencyProperty.Register(
            "DisplayMode", typeof(MediaItemDisplayMode), typeof(GroupingListBox), new FrameworkPropertyMetadata(MediaItemDisplayMode.Tile));

        private ScrollViewer scrollViewer;
        private bool canScrollContent;

        public GroupingListBox()
        {
            SelectionMode = SelectionMode.Extended;
            AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler((sender, e) => UpdateCanScrollContent()));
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

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            var view = ItemsSource as IGroupingCollectionView;
            if (view != null)
            {
                view.SelectItems(SelectedItems.Cast<object>().ToList());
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
