/*
 * Code-behind for a WPF user control that lays out a grouped file list in a ListBox whose columns
 * are sized and resized here through the ListBox's own Get/Set width helpers. On load it takes the
 * current SimilarView from Locator as both DataContext and the target for most forwarded mouse and
 * link events. Column widths are seeded once the ListBox has a measured width, either from Loaded
 * or from the first SizeChanged, and every later width change ends in UpdateRowWidth so rows stay
 * at least as wide as the visible viewport. It also keeps horizontal scroll fixed during column
 * drags, re-raises mouse wheel input from nested lists, and runs a toggle-button menu whose chosen
 * entry is stored per view mode on the SimilarView.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Ellemex.Duplicate;
using Ellemex.Duplicate.Helper;
using Ellemex.Duplicate.Resources;
using Ellemex.Duplicate.Utility;
namespace Ellemex.Duplicate
{
    /// <summary>
    /// SimilarListView.xaml 的交互逻辑
    /// </summary>
    public partial class SimilarListView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Set only in Loaded; the forwarding handlers below use it unchecked.
        /// </summary>
        SimilarView similarView;

        /// <summary>
        /// Fixed pixel widths used both when seeding columns and when summing the row width; the
        /// first column always restarts at this width on seed or reset.
        /// </summary>
        private const double DefaultFirstColumnWidth = 100.0;
        private const double TrailingColumnWidth = 40.0;
        /// <summary>
        /// Subtracted from the ListBox width to estimate the viewport when the inner ScrollViewer's
        /// ViewportWidth is not available.
        /// </summary>
        private const double VerticalScrollBarAllowance = 21.0;
        private const double MinColumnWidth = 40.0;
        /// <summary>
        /// Drag and seed clamps: 96 for the first column and 40 for every other resizable column.
        /// </summary>
        private const double MinFirstColumnWidth = 96.0;

        // Weighted layout: gives the Path column the most flex so constrained first-group
        // columns (Name, Resolution, Size, Date...) stop ellipsizing noise characters.
        // They are ratios, not absolute pixels.
        private const double WeightName = 1.2;          // filename is narrow content -> about half the path width
        private const double WeightFilePath = 2.5;      // path gets the bulk of leftover width
        private const double WeightResolution = 1.0;    // compact numeric column
        private const double WeightSize = 1.0;          // compact numeric column
        private const double WeightDateCreated = 1.0;   // compact date column
        private const double WeightDateModified = 1.0;  // compact date column

        /// <summary>
        /// Becomes true only after InitializeColumnWidths runs with a positive ActualWidth; until
        /// then SizeChanged keeps retrying initialization and SetResolutionColumnVisible only
        /// records the flag.
        /// </summary>
        private bool columnsInitialized = false;
        // The user's chosen Resolution width, remembered across hide/show toggles so toggling back
        // restores it.
        private double resolutionUserWidth = 0.0;

        /// <summary>
        /// Both are captured from their own Initialized events and stay null until those fire, in
        /// which case the menu handlers do nothing.
        /// </summary>
        private ToggleButton displaybtn;
        private ContextMenu displayMenu;
        /// <summary>
        /// Read by InitializeColumnWidths to decide whether Resolution gets a share of the width or
        /// zero.
        /// </summary>
        private bool resolutionVisible = true;

        public SimilarListView()
        {
            // Subscribed before InitializeComponent so the handler is attached before the control
            // can load.
            Loaded += SimilarListView_Loaded;
            InitializeComponent();
        }

        private void SimilarListView_Loaded(object sender, RoutedEventArgs e)
        {
            var currentView = Locator.GetCurrentView() as SimilarView;
            if (currentView != null)
            {
                DataContext = currentView;
                similarView = currentView;

                // Called before the columns are initialized, so on first load this only stores the
                // flag and InitializeColumnWidths then lays out with or without Resolution
                // accordingly.
                SetResolutionColumnVisible(currentView.SimilarGridSize.Value > 0);
            }

            InitializeColumnWidths(false);

        }

        // Capture the horizontal offset at drag start -> keep it frozen during drag
        private System.Windows.Controls.ScrollViewer resizeScrollViewer;
        private bool isResizingColumn;
        private double resizeFrozenOffset;

        // ListBox's own single-axis ScrollViewer; its ViewportWidth is the visible width of the row.
        private System.Windows.Controls.ScrollViewer listScrollViewer;

        /// <summary>
        /// Looks up the ListBox's ScrollViewer once and caches it; it returns early when already
        /// cached or when the ListBox is missing, so the ScrollChanged handler is attached at most
        /// once.
        /// </summary>
        private void EnsureScrollViewerHooked()
        {
            if (listScrollViewer != null || dupListViewListBox == null) return;
            listScrollViewer = dupListViewListBox.FindChildByType(typeof(System.Windows.Controls.ScrollViewer))
                as System.Windows.Controls.ScrollViewer;
            if (listScrollViewer != null)
            {
                // When the vertical scrollbar appears/disappears the viewport width changes,
                // so the row width is re-fitted to exactly ViewportWidth.
                listScrollViewer.ScrollChanged += ListScrollViewer_ScrollChanged;
            }
        }

        private void ListScrollViewer_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            // Ordinary vertical scrolling leaves ViewportWidthChange at zero, so only width
            // changes cost a row-width recompute.
            if (e.ViewportWidthChange != 0)
            {
                // Vertical scrollbar just appeared/disappeared -> re-size row to the settled viewport.
                UpdateRowWidth();
            }
        }

        /// <summary>
        /// Locates the nearest ScrollViewer above the thumb and records its horizontal offset, then
        /// watches its scroll events until DragCompleted detaches them; if none is found the drag
        /// runs without the freeze.
        /// </summary>
        private void ColumnResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            var thumb = sender as Thumb;
            if (thumb == null) return;

            resizeScrollViewer = thumb.TryFindAncestor<ScrollViewer>();
            if (resizeScrollViewer != null)
            {
                resizeFrozenOffset = resizeScrollViewer.HorizontalOffset;
                isResizingColumn = true;
                resizeScrollViewer.ScrollChanged += ResizeScrollViewer_ScrollChanged;
            }
        }

        /// <summary>
        /// Clears the flag and unsubscribes so later scrolling by the user is no longer pulled back
        /// to the frozen offset.
        /// </summary>
        private void ColumnResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            isResizingColumn = false;
            if (resizeScrollViewer != null)
            {
                resizeScrollViewer.ScrollChanged -= ResizeScrollViewer_ScrollChanged;
                resizeScrollViewer = null;
            }
        }

        private void ResizeScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The 0.5 pixel tolerance ignores rounding noise; after ScrollToHorizontalOffset
            // restores the frozen value the next ScrollChanged sees no difference and does not
            // scroll again.
            if (isResizingColumn && resizeScrollViewer != null &&
                Math.Abs(resizeScrollViewer.HorizontalOffset - resizeFrozenOffset) > 0.5)
            {
                // only prevent horizontal drift caused by width changes
                // Do NOT ScrollToVerticalOffset -- user must be able to scroll vertically during resize
                resizeScrollViewer.ScrollToHorizontalOffset(resizeFrozenOffset);
            }
        }

        /// <summary>
        /// Applies the thumb's horizontal drag distance to the column named by its Tag string,
        /// clamping to the minimum width; for example Name at 130 dragged by -100 becomes 40, not
        /// 30.
        /// </summary>
        private void ColumnResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = sender as Thumb;
            if (thumb == null || dupListViewListBox == null)
                return;

            // Thumbs without a Tag are ignored entirely, while an unrecognized Tag changes no
            // width but still reaches UpdateRowWidth.
            var tag = thumb.Tag as string;
            if (string.IsNullOrEmpty(tag))
                return;

            var delta = e.HorizontalChange;

            switch (tag)
            {
                case "First":
                    dupListViewListBox.SetFirstColumnWidth(Math.Max(MinFirstColumnWidth, dupListViewListBox.GetFirstColumnWidth() + delta));
                    break;
                case "Name":
                    dupListViewListBox.SetNameColumnWidth(Math.Max(MinColumnWidth, dupListViewListBox.GetNameColumnWidth() + delta));
                    break;
                case "FilePath":
                    dupListViewListBox.SetFilePathColumnWidth(Math.Max(MinColumnWidth, dupListViewListBox.GetFilePathColumnWidth() + delta));
                    break;
                case "Resolution":
                    // Resolution is the only column whose dragged width is also stored, so a later
                    // hide and show brings back this width.
                    resolutionUserWidth = Math.Max(MinColumnWidth, dupListViewListBox.GetResolutionColumnWidth() + delta);
                    dupListViewListBox.SetResolutionColumnWidth(resolutionUserWidth);
                    break;
                case "Size":
                    dupListViewListBox.SetSizeColumnWidth(Math.Max(MinColumnWidth, dupListViewListBox.GeSizeColumnWidth() + delta));
                    break;
                case "DateCreated":
                    dupListViewListBox.SetDateCreatedColumnWidth(Math.Max(MinColumnWidth, dupListViewListBox.GetDateCreatedColumnWidth() + delta));
                    break;
                case "DateModified":
                    dupListViewListBox.SetDateModifiedColumnWidth(Math.Max(MinColumnWidth, dupListViewListBox.GetDateModifiedColumnWidth() + delta));
                    break;
            }

            // Every column change alters the content width, so the row width must be recomputed
            // after any branch.
            UpdateRowWidth();
        }

        private void dupListViewListBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Loaded may run before the ListBox has a width, in which case initialization returned
            // early; the first SizeChanged with a real width completes it.
            if (!columnsInitialized)
            {
                // First load: viewport width is only known once the ListBox has been measured
                InitializeColumnWidths(false);
                return;
            }

            UpdateRowWidth();
        }

        // Seed all column widths from the current ListBox viewport width (weighted split).
        // Runs only once, unless forced (reset of the column widths).
        private void InitializeColumnWidths(bool force)
        {
            if (dupListViewListBox == null) return;

            double viewportWidth = dupListViewListBox.ActualWidth;
            // A zero width means the ListBox is not measured yet; returning before setting
            // columnsInitialized lets SizeChanged retry later.
            if (viewportWidth <= 0) return;
            if (columnsInitialized && !force) return;

            dupListViewListBox.SetFirstColumnWidth(DefaultFirstColumnWidth);

            double leftOverWidth = viewportWidth - DefaultFirstColumnWidth
                                   - TrailingColumnWidth - VerticalScrollBarAllowance;

            // Viewport can be smaller than the minimum we need for 6 compact columns; don't
            // cascade that into negative sums.
            double viewportMin = MinColumnWidth * 6; // Name, FilePath, Resolution, Size, DateCreated, DateModified
            if (leftOverWidth < viewportMin)
            {
                // For ActualWidth 400 the leftover would be 239, so it is raised to 240 and every
                // column lands on its 40 pixel minimum.
                leftOverWidth = viewportMin;
            }

            // A hidden Resolution column drops out of the weight total, so its share is spread
            // over the other five columns (total 6.7 instead of 7.7).
            double resolutionW = resolutionVisible ? WeightResolution : 0.0;
            double totalWeight = WeightName + WeightFilePath + resolutionW + WeightSize
                               + WeightDateCreated + WeightDateModified;
            double nameWidth = Math.Max(MinColumnWidth, leftOverWidth * WeightName / totalWeight);
            double filePathWidth = Math.Max(MinColumnWidth, leftOverWidth * WeightFilePath / totalWeight);
            double sizeWidth = Math.Max(MinColumnWidth, leftOverWidth * WeightSize / totalWeight);
            double dateCreatedWidth = Math.Max(MinColumnWidth, leftOverWidth * WeightDateCreated / totalWeight);
            double dateModifiedWidth = Math.Max(MinColumnWidth, leftOverWidth * WeightDateModified / totalWeight);

            // Remember what the user's chosen width would be WITH Resolution visible, so toggling back
            // into visible restores it (see SetResolutionColumnVisible).
            resolutionUserWidth = Math.Max(MinColumnWidth,
                leftOverWidth * WeightResolution / (totalWeight + (resolutionVisible ? 0 : WeightResolution)));

            dupListViewListBox.SetNameColumnWidth(nameWidth);
            dupListViewListBox.SetFilePathColumnWidth(filePathWidth);
            dupListViewListBox.SetResolutionColumnWidth(resolutionVisible ? resolutionUserWidth : 0.0);
            dupListViewListBox.SetSizeColumnWidth(sizeWidth);
            dupListViewListBox.SetDateCreatedColumnWidth(dateCreatedWidth);
            dupListViewListBox.SetDateModifiedColumnWidth(dateModifiedWidth);

            columnsInitialized = true;
            // The row width depends on the new column sum, so it is refreshed before returning.
            UpdateRowWidth();
        }

        /// <summary>
        /// Sets the row width to the larger of the summed column widths and the visible viewport
        /// width, so rows fill the view when columns are narrow and extend for horizontal scrolling
        /// when they are wide; e.g. columns summing to 900 in a 1000 viewport give a 1000 row.
        /// </summary>
        private void UpdateRowWidth()
        {
            if (dupListViewListBox == null) return;

            double contentWidth = dupListViewListBox.GetFirstColumnWidth()
                                  + TrailingColumnWidth
                                  + dupListViewListBox.GetNameColumnWidth()
                                  + dupListViewListBox.GetFilePathColumnWidth()
                                  + dupListViewListBox.GetResolutionColumnWidth()
                                  + dupListViewListBox.GeSizeColumnWidth()
                                  + dupListViewListBox.GetDateCreatedColumnWidth()
                                  + dupListViewListBox.GetDateModifiedColumnWidth();

            // Hooking here rather than only on load covers the case where the ScrollViewer does
            // not exist until the template is applied.
            EnsureScrollViewerHooked();
            // Prefers the measured viewport, which already excludes a shown vertical scrollbar,
            // and falls back to the ListBox width minus the scrollbar allowance.
            double viewportWidth = listScrollViewer != null && listScrollViewer.ViewportWidth > 0
                ? listScrollViewer.ViewportWidth
                : dupListViewListBox.ActualWidth - VerticalScrollBarAllowance;

            dupListViewListBox.SetRowWidth(Math.Max(contentWidth, viewportWidth));
        }

        /// <summary>
        /// Forces a reseed that discards user widths, including the remembered Resolution width.
        /// </summary>
        private void ResetColumnWidths_Click(object sender, RoutedEventArgs e)
        {
            InitializeColumnWidths(true);
        }

        // Called externally to show or hide the Resolution column. `resolutionUserWidth` retains
        // the width the user had before, and is restored on show.
        public void SetResolutionColumnVisible(bool visible)
        {
            // The flag is stored even when returning early, so a later initialization lays out
            // Resolution according to it.
            resolutionVisible = visible;
            if (dupListViewListBox == null || !columnsInitialized) return;

            if (visible)
            {
                // Falls back to 80 pixels when no width has been remembered yet.
                double restore = resolutionUserWidth > 0 ? resolutionUserWidth : 80.0;
                dupListViewListBox.SetResolutionColumnWidth(restore);
            }
            else
            {
                // Save current width before collapsing (in case user resized while visible)
                double cur = dupListViewListBox.GetResolutionColumnWidth();
                // A column already at zero does not overwrite the remembered width, so hiding
                // twice keeps the earlier value.
                if (cur > 0) resolutionUserWidth = cur;
                dupListViewListBox.SetResolutionColumnWidth(0.0);
            }
            UpdateRowWidth();
        }

        /// <summary>
        /// Sets the clicked row's DupItem.IsCollapsed to true; rows whose DataContext is not a
        /// DupItem are ignored.
        /// </summary>
        private void showgroupbtn_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                var data = btn.DataContext as DupItem;
                if (data != null)
                {
                    data.IsCollapsed = true;
                }
            }
        }

        /// <summary>
        /// Counterpart of showgroupbtn_Click, setting IsCollapsed back to false for the clicked
        /// DupItem.
        /// </summary>
        private void hidegroupbtn_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                var data = btn.DataContext as DupItem;
                if (data != null)
                {
                    data.IsCollapsed = false;
                }
            }
        }

        /// <summary>
        /// These three handlers pass their events unchanged to the SimilarView captured in Loaded.
        /// </summary>
        private void folderInSimilarLinkButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            similarView.folderInSimilarLinkButton_PreviewMouseLeftButtonDown(sender, e);
        }

        private void folderLinkButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            similarView.folderLinkButton_PreviewMouseLeftButtonDown(sender, e);
        }

        private void dupListBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            similarView.dupListBox_RequestBringIntoView(sender, e);
        }

        /// <summary>
        /// Attaches the wheel re-raise per nested list when it loads; itemListBox_Unloaded removes
        /// it so the list is not left subscribed.
        /// </summary>
        private void itemListBox_Loaded(object sender, RoutedEventArgs e)
        {
            var list = sender as ListBox;
            if (list != null)
            {
                list.PreviewMouseWheel += List_PreviewMouseWheel;
            }
        }

        /// <summary>
        /// Re-raises the preview wheel input as a fresh MouseWheel event sourced at the nested list
        /// itself, so the bubbling MouseWheel handlers, including itemListBox_MouseWheel, receive
        /// it.
        /// </summary>
        private void List_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Create a new set of MouseWheelEventArgs (by reusing existing arguments)
            // The key is to set the routed event and the source list
            var args = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            args.RoutedEvent = MouseWheelEvent;
            args.Source = sender;

            // Manually trigger the new MouseWheel event
            var subListBox = sender as ListBox;
            if (subListBox != null)
            {
                subListBox.RaiseEvent(args);
            }
        }

        private void itemListBox_Unloaded(object sender, RoutedEventArgs e)
        {
            var list = sender as ListBox;
            if (list != null)
            {
                list.PreviewMouseWheel -= List_PreviewMouseWheel;
            }
        }

        /// <summary>
        /// Scrolls the nearest ScrollViewer at or above the wheel's original source by the raw
        /// wheel delta and marks the event handled. A Delta of -120 at offset 100 targets 220; the
        /// target is clamped between 0 and ExtentHeight.
        /// </summary>
        private void itemListBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var element = e.OriginalSource as DependencyObject;
            if (element != null)
            {
                // If no ScrollViewer is found the target stays 0, so the command scrolls to the
                // top.
                var offset = 0.0;
                var scrollViewer = element.TryFindSelfOrAncestor<ScrollViewer>();
                if (scrollViewer != null)
                {
                    offset = (scrollViewer.VerticalOffset) - e.Delta;
                    if (offset < 0)
                        offset = 0;
                    else if (offset > scrollViewer.ExtentHeight)
                        offset = scrollViewer.ExtentHeight;
                }

                // Both branches execute the same command, so any nonzero delta scrolls and a zero
                // delta does not.
                if (e.Delta < 0)
                {
                    ScrollBar.ScrollToVerticalOffsetCommand.Execute(offset, e.OriginalSource as IInputElement);
                }
                if (e.Delta > 0)
                {
                    ScrollBar.ScrollToVerticalOffsetCommand.Execute(offset, e.OriginalSource as IInputElement);
                }

                e.Handled = true;
            }
        }

        private void ListItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Don't open image viewer when clicking a checkbox (Delete toggle)
            if (e.OriginalSource is System.Windows.Controls.CheckBox)
                return;

            similarView.ListItem_MouseDoubleClick(sender, e);
        }

        private void ListItem_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            similarView.ListItem_MouseLeftButtonUp(sender, e);
        }

        private void ListItem_MouseRightButtonUp(object sender, RoutedEventArgs e)
        {

            similarView.ListItem_MouseRightButtonUp(sender, e);

        }

        /// <summary>
        /// Keeps the toggle button in sync when the menu closes by any means, such as clicking
        /// outside it.
        /// </summary>
        private void DisplayMenu_Closed(object sender, RoutedEventArgs e)
        {
            if (displaybtn != null)
            {
                displaybtn.IsChecked = false;
            }
        }

        /// <summary>
        /// Opens or closes the menu under the toggle button to match its checked state after the
        /// click, and gives the menu the button's DataContext.
        /// </summary>
        private void Displaybtn_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as FrameworkElement;
            if (button != null && displayMenu != null && displaybtn != null)
            {
                displayMenu.PlacementTarget = displaybtn;
                displayMenu.Placement = PlacementMode.Bottom;
                displayMenu.DataContext = button.DataContext;
                displayMenu.IsOpen = displaybtn.IsChecked.Value;

            }
        }

        private void Displaybtn_Initialized(object sender, EventArgs e)
        {
            displaybtn = sender as ToggleButton;
            if (displaybtn != null)
            {
                // Removing the ContextMenu stops a right-click from opening the menu on its own;
                // it opens only through Displaybtn_Click.
                displaybtn.ContextMenu = null;
            }
        }

        private void DisplayMenu_Initialized(object sender, EventArgs e)
        {
            displayMenu = sender as ContextMenu;
        }

        /// <summary>
        /// Matches the clicked item's header text against localized resource strings to pick the
        /// keep rule, then checks only that item and stores its header for the current view mode.
        /// </summary>
        private void DisplayMenu_Click(object sender, RoutedEventArgs e)
        {
            var menuItem = e.OriginalSource as MenuItem;
            if (menuItem != null)
            {
                if ((string)menuItem.Header == Strings.IDS_KEEP_NEWEST)
                {
                    similarView.ChangeKeepRule(true);
                }
                else if ((string)menuItem.Header == Strings.IDS_KEEP_OLDEST)
                {
                    similarView.ChangeKeepRule(false);
                }
                else if ((string)menuItem.Header == Strings.IDS_KEEP_ALL)
                {
                    similarView.MarkAllToKeepCommand.Execute(null);
                }
                else if ((string)menuItem.Header == Strings.IDS_KEEP_NONE)
                {
                    similarView.KeepNone();
                }

                //set other menuitem checkstate
                var menu = menuItem.TryFindAncestor<ContextMenu>();
                if (menu != null)
                {
                    var childMenuItems = FrameworkElementExtension.FindChildsFromType(typeof(MenuItem), menu);
                    foreach (var itema in childMenuItems)
                    {
                        var child = itema as MenuItem;
                        if (child != null && child != menuItem)
                        {
                            child.IsChecked = false;
                        }
                    }
                }


                //set current menu checkstate
                menuItem.IsChecked = true;

                // View modes starting with "Similar" store their choice under the sub view mode
                // instead, so each sub mode keeps its own selection.
                string viewMode = similarView.ViewMode;
                if (similarView.ViewMode.StartsWith("Similar"))
                {
                    viewMode = similarView.CurrentSubViewMode;
                }

                // Adds the key on first use and overwrites it afterwards, so each mode keeps only
                // its latest header.
                if (similarView.CurrentDisplayItems.ContainsKey(viewMode))
                {
                    similarView.CurrentDisplayItems[viewMode] = (string)menuItem.Header;
                }
                else
                {
                    similarView.CurrentDisplayItems.Add(viewMode, (string)menuItem.Header);
                }
            }
        }

        /// <summary>
        /// Restores the menu check marks from the header stored for the current view mode, checking
        /// the matching item and unchecking the rest; when nothing is stored, every MenuItem is
        /// unchecked.
        /// </summary>
        public void UpdateDisplayMenu()
        {
            if (similarView != null && displayMenu != null)
            {
                string viewMode = similarView.ViewMode;
                if (similarView.ViewMode.StartsWith("Similar"))
                {
                    viewMode = similarView.CurrentSubViewMode;
                }

                string value = null;
                if (similarView.CurrentDisplayItems.ContainsKey(viewMode))
                {
                    value = similarView.CurrentDisplayItems[viewMode];
                }

                //update menu
                var childMenuItems = FrameworkElementExtension.FindChildsFromType(typeof(MenuItem), displayMenu);
                foreach (var itema in childMenuItems)
                {
                    var child = itema as MenuItem;
                    if (child != null && (string)child.Header != value)
                    {
                        child.IsChecked = false;
                    }
                    else if ((string)child.Header == value)
                    {
                        child.IsChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Flips the row item's IsDelete, then calls SimilarView.Delete when the box is now checked
        /// or Keep when it is unchecked; a null IsChecked counts as unchecked.
        /// </summary>
        private void DeleteCheckbox_Click(object sender, RoutedEventArgs e)
        {
            var checkBox = e.OriginalSource as CheckBox;
            if (checkBox != null)
            {
                ItemBase data = null;

                var dynamicValue = checkBox.IsChecked ?? false;
                data = checkBox.DataContext as ItemBase;
                data.IsDelete = !data.IsDelete;

                if (dynamicValue)
                {
                    similarView.Delete(data, e);
                }
                else
                {
                    similarView.Keep(data, e);
                }
            }
        }

    }

}
