/*
 * Shows one group of duplicate images and lets the user mark each file to keep or remove, open its
 * folder, or open a preview, with a header panel that animates between two heights. Button
 * handlers and bound commands set ItemBase.IsDelete on files of the shown DupItem, then call
 * DupItem.UpdateCount and bump the shared "itemChangedCount" counter. Storyboards are looked up on
 * Loaded and released on Unloaded. The isAnimating flag lets only one expand or collapse run at a
 * time, and the Completed handlers of those storyboards clear it and record the new state in
 * IsCollapsed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Duplicate.Helper;

using Ellemex.Duplicate.Controls;
using Ellemex.Duplicate.Resources;
using System.Windows.Shapes;
using Ellemex.Duplicate.Views;
using System.Windows.Data;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// Image detail view Interfaction logic for ImageDetailView.xaml
    /// </summary>
    public partial class ImageDetailView : UserControl, IViewCommon
    {
        /// <summary>
        /// Filled from the control's resources in self_Loaded and set back to null in
        /// self_Unloaded, so it is only usable while the view is loaded.
        /// </summary>
        private Storyboard expandStoryboard;
        private Storyboard collapseStoryboard;
        /// <summary>
        /// Set by ExpandButton_Click and cleared only by ExpandCompleted or CollapseCompleted, so
        /// clicks that arrive during a running animation are ignored.
        /// </summary>
        private bool isAnimating;

        public bool IsShowMainWindowTitleBar
        {
            get { return true; }
        }

        public bool IsShowMainWindowBackButton
        {
            get { return true; }
        }

        public bool IsShowRefreshButton
        {
            get { return false; }
        }

        public string Title
        {
            get;
            set;
        }

        public bool IsZoomVisible
        {
            get { return true; }
        }

        public bool IsShowViewTypeChangeButton
        {
            get { return false; }
        }

        public bool IsZooming
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to 190, but the constructor replaces it with the saved ThumbnailSize setting.
        /// </summary>
        public static readonly DependencyProperty ThumbnailSizeProperty =
            DependencyProperty.Register("ThumbnailSize", typeof(int), typeof(ImageDetailView), new UIPropertyMetadata(190));

        public int ThumbnailSize
        {
            get { return (int)this.GetValue(ThumbnailSizeProperty); }
            set { this.SetValue(ThumbnailSizeProperty, value); }
        }

        /// <summary>
        /// Starts as true, so the view opens in the collapsed state and the first click on the
        /// expand button runs Expand.
        /// </summary>
        public static readonly DependencyProperty IsCollapsedProperty =
            DependencyProperty.Register("IsCollapsed", typeof(bool), typeof(ImageDetailView), new UIPropertyMetadata(true));

   

        public System.Windows.Input.ICommand RefreshCommand
        {
            get;
            private set;
        }

              //DupItem
        public DupItem DupItem
        {
            get;
            set;
        }

        /// <summary>
        /// The group must be non-null because its Title is read at once; the view shows and edits
        /// this one group for its whole life.
        /// </summary>
        public ImageDetailView(DupItem dupItem)
        {
            InitializeComponent();

            this.DupItem = dupItem;
            this.Title = dupItem.Title;
            this.ThumbnailSize = global::Ellemex.Duplicate.Properties.Settings.Default.ThumbnailSize;

            // The view is its own data context, so the XAML binds straight to DupItem,
            // ThumbnailSize, IsCollapsed and the command properties.
            this.DataContext = this;

            this.Loaded += this.self_Loaded;
            this.Unloaded += this.self_Unloaded;

            App.LiveGuide.Select(2, 1, 0, 0, 2, 0, "", "");
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            // Pushes this view's fixed header flags, its title and the current thumbnail size to
            // the main window's title bar each time the view is loaded.
            Locator.SetTitleBar(this.IsShowMainWindowTitleBar, this.Title, this.IsShowMainWindowBackButton, this.IsShowRefreshButton, this.IsZoomVisible, this.IsZooming,
                this.ThumbnailSize,false, this.IsShowSimilarSettingCombox, this.IsShowViewTypeChangeButton);

            // Resources are looked up here rather than in the constructor, so a view that is
            // unloaded and loaded again gets its Completed handlers attached again.
            expandStoryboard = this.FindResource("ExpandAnimation") as Storyboard;
            if (expandStoryboard != null)
            {
                expandStoryboard.Completed += new EventHandler(ExpandCompleted);
            }

            collapseStoryboard = this.FindResource("CollapseAnimation") as Storyboard;
            if (collapseStoryboard != null)
            {
                collapseStoryboard.Completed += new EventHandler(CollapseCompleted);
            }

            //analytics
            Helper.GAnalyticsHelper.TrackPageView("Exact Duplicate Detail View", null);
            // Records a page view and two levels of events with fixed names through the app's
            // analytics helper.
            Helper.GAnalyticsHelper.TrackLevelOneEvent("Exact Duplicate Detail View", "General", "Check duplicates in detail");
            Helper.GAnalyticsHelper.TrackLevelTwoEvent("Exact Duplicate Images Detail View", "Check duplicates in detail", "Check Detail for duplicate images");
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            if (expandStoryboard != null)
            {
                // A new EventHandler for the same method and target counts as equal to the one
                // added in self_Loaded, so this removes that handler.
                expandStoryboard.Completed -= new EventHandler(ExpandCompleted);
                expandStoryboard = null;
            }

            if (collapseStoryboard != null)
            {
                collapseStoryboard.Completed -= new EventHandler(CollapseCompleted);
                collapseStoryboard = null;
            }
        }

        public bool IsCollapsed //property to bind
        {
            get
            {
                return (bool)this.GetValue(IsCollapsedProperty);
            }
            set
            {
                this.SetValue(IsCollapsedProperty, value);
            }
        }

        public ViewType CurrentViewType
        {
            get { return ViewType.ImageDetailView; }
        }

        public bool IsInProgressing
        {
            get { return false; }
        }

        /// <summary>
        /// Scans only the storyboard's direct children and returns the first DoubleAnimation whose
        /// Name matches, or null when there is none.
        /// </summary>
        private static DoubleAnimation FindDoubleAnimationByName(Storyboard storyboard, string name)
        {
            foreach (var animation in storyboard.Children)
            {
                DoubleAnimation doubleAnimation = animation as DoubleAnimation;
                if (doubleAnimation != null)
                {
                    if (doubleAnimation.Name == name)
                    {
                        return doubleAnimation;
                    }
                }
            }

            return null;
        }

        private void Expand()
        {
            // Hides the information panel before the expand animation starts; CollapseCompleted
            // makes it visible again.
            informationGrid.Visibility = Visibility.Hidden;
            if (expandStoryboard != null)
            {
                DoubleAnimation heightAnimation = FindDoubleAnimationByName(expandStoryboard, "expandHeightAnimation");
                if (heightAnimation != null)
                {
                    // Starts the height animation from the grid's current rendered height,
                    // whatever value it has at that moment, rather than from a fixed value in the
                    // resource.
                    heightAnimation.From = StoryboardGrid.ActualHeight;
                }

                expandStoryboard.Begin();
            }
        }

        private void Collapse()
        {
            if (collapseStoryboard != null)
            {
                collapseStoryboard.Begin();
            }
        }

        /// <summary>
        /// After an expand finishes, the view is recorded as not collapsed, the grid's local Height
        /// is set to 20 and new clicks are accepted again.
        /// </summary>
        private void ExpandCompleted(object sender, EventArgs e)
        {
            IsCollapsed = false;
            StoryboardGrid.Height = 20;
            isAnimating = false;
        }

        private void CollapseCompleted(object sender, EventArgs e)
        {
            // After a collapse finishes, the view is recorded as collapsed, the grid's local
            // Height is set to 65, the panel hidden by Expand is shown, and clicks are accepted
            // again.
            IsCollapsed = true;
            StoryboardGrid.Height = 65;
            isAnimating = false;
            informationGrid.Visibility = Visibility.Visible;

            var selectedItem = contentView.SelectedItem;
            if (selectedItem != null)
            {
                // The scroll is queued on the dispatcher, so it runs after this handler returns
                // instead of inside the storyboard's Completed callback.
                this.Dispatcher.BeginInvoke(new Action(() => contentView.ScrollIntoView(selectedItem)));
            }
        }

        private void ExpandButton_Click(object sender, RoutedEventArgs e)
        {
            if (!isAnimating)
            {
                isAnimating = true;

                // The current IsCollapsed value picks the direction, so the button toggles between
                // the two states.
                if (IsCollapsed)
                {
                    Expand();
                }
                else
                {
                    Collapse();
                }
            }
        }

        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            App.LiveGuide.Select(2, 1, 1, 0, 2, 0, "Remove", "");

            Button button = sender as Button;
            if (button != null)
            {
                // The clicked button's DataContext is taken to be the file in that row of the
                // list.
                ItemBase file = button.DataContext as ItemBase;
                // Stays true unless another file in the group is still unmarked; with no DupItem
                // it also stays true, so the confirmation path is taken.
                bool isLastItem = true;

                if (this.DupItem != null)
                {
                    // For example, in a group of A, B and C where B and C are already marked,
                    // clicking remove on A finds no other unmarked file and treats A as the last
                    // one.
                    foreach (ItemBase item in this.DupItem.Items)
                    {
                        if (item != file && !item.IsDelete)
                        {
                            isLastItem = false;
                            break;
                        }
                    }
                }
                if (file != null)
                {
                    if (isLastItem == false)
                    {
                        Counter.Instance.Add("itemChangedCount", 1);
                        file.IsDelete = true;
                        if (DupItem != null)
                        {
                            DupItem.UpdateCount();
                        }
                    }
                    else
                    {
                        // With no main window nothing is marked, so removing the last file needs a
                        // window that can host the dialog.
                        Window mainWindow = Application.Current?.MainWindow;
                        if (mainWindow != null)
                        {
                            bool shouldProceed = true;
                            if (global::Ellemex.Duplicate.Properties.Settings.Default.IsShowAllFileRemoveMessageDialog)
                            {
                                // UXMessageBox check box
                                NeverShowAgain messageBoxControl = new NeverShowAgain(
                                    () => !global::Ellemex.Duplicate.Properties.Settings.Default.IsShowAllFileRemoveMessageDialog,
                                    (value) =>
                                    {
                                        global::Ellemex.Duplicate.Properties.Settings.Default.IsShowAllFileRemoveMessageDialog = !value;
                                    });

                                var result = UXMessageBox.Show(messageBoxControl, mainWindow, Strings.IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1, MessageBoxButton.YesNo);
                                if (result != MessageBoxResult.Yes)
                                {
                                    shouldProceed = false;
                                }
                            }

                            // The file is marked, the count is refreshed and the counter bumped
                            // only if the dialog is switched off or the user answers Yes.
                            if (shouldProceed)
                            {
                                Counter.Instance.Add("itemChangedCount", 1);
                                file.IsDelete = true;
                                if (DupItem != null)
                                {
                                    DupItem.UpdateCount();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the removal mark on the file in the clicked row with no confirmation, since
        /// keeping a file can never leave a group with nothing kept.
        /// </summary>
        private void keepButton_Click(object sender, RoutedEventArgs e)
        {
            App.LiveGuide.Select(2, 1, 1, 0, 2, 0, "Keep", "");

            Button button = sender as Button;
            if (button != null)
            {
                ItemBase file = button.DataContext as ItemBase;
                if (file != null)
                {
                    Counter.Instance.Add("itemChangedCount", 1);
                    file.IsDelete = false;
                    if (DupItem != null)
                    {
                        DupItem.UpdateCount();
                    }
                }
            }
        }

        public System.Windows.Input.ICommand MarkToKeepCommand
        {
            get
            {
                // Each read of the property builds a new command object; it can always execute and
                // acts on the list's current selection.
                return new GenericCommand()
                {
                    CanExecuteCallback = (o) => { return true; },
                    ExecuteCallback = (parameter) =>
                    {
                        App.LiveGuide.Select(2, 1, 1, 0, 2, 0, "Keep", "");

                        bool changed = false;
                        foreach (var selectedItem in contentView.SelectedItems)
                        {
                            var item = selectedItem as ItemBase;
                            if (item == null)
                            {
                                // Meeting a selected entry that is not an ItemBase ends the whole
                                // command at once, so the counter and UpdateCount are skipped for
                                // that run.
                                return;
                            }

                            // Files in duplicate folder mode are skipped, so their marks are left
                            // as they were.
                            if (!item.IsInDuplicateFolderMode)
                            {
                                // Records whether any selected file was marked before, so the
                                // counter only moves when a mark really changed.
                                changed = changed || item.IsDelete;
                                item.IsDelete = false;
                            }
                        }
                        if (changed)
                        {
                            // The counter goes up by one per command run, not once per file
                            // changed.
                            Counter.Instance.Add("itemChangedCount", 1);
                        }
                       
                        DupItem.UpdateCount();
                    }
                };
            }
        }

        /// <summary>
        /// Returns true when marking the current selection would leave no file in the group
        /// unmarked: at least one file is still unmarked, and every unmarked file is selected and
        /// not in duplicate folder mode. Example: with A marked and B and C both selected, the
        /// result is true; if C were not selected, it would be false; if A, B and C were all marked
        /// already, it is false. The list only ever holds this.DupItem, so the loop body runs once.
        /// </summary>
        private Boolean CheckIfGroupAllDeleted()
        {
            List<DupItem> ItemsToCheck = new List<DupItem>();
            Boolean currenGroupAllDeleted = false;
            ItemsToCheck.Add(this.DupItem);
            foreach (DupItem dupItem in ItemsToCheck)
            {
                if (currenGroupAllDeleted)
                {
                    break;
                }
                currenGroupAllDeleted = true;

                // A group whose files are all marked already returns false, so the dialog does not
                // appear again for it.
                if (dupItem.Items.All(item => item.IsDelete))
                {
                    currenGroupAllDeleted = false;
                    continue;
                }
                foreach (ItemBase item in dupItem.Items)
                {
                    if (item.IsDelete)
                    {
                        continue;
                    }
                    if (item.IsInDuplicateFolderMode)
                    {
                        currenGroupAllDeleted = false;
                        continue;
                    }
                    if (!item.IsItemSelected)
                    {
                        currenGroupAllDeleted = false;
                        continue;
                    }
                }
            }

            return currenGroupAllDeleted;
        }

        public System.Windows.Input.ICommand MarkToRemoveCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (o) => { return true; },
                    ExecuteCallback = (parameter) =>
                    {
                        App.LiveGuide.Select(2, 1, 1, 0, 2, 0, "Remove", "");

                        // check if this group is fully delete

                        if (global::Ellemex.Duplicate.Properties.Settings.Default.IsShowAllFileRemoveMessageDialog
                            && CheckIfGroupAllDeleted())
                        {
                            Window mainWindow = Application.Current?.MainWindow;
                            // With no main window the dialog is skipped and the selection is
                            // marked without asking.
                            if (mainWindow != null)
                            {
                                // UXMessageBox check box
                                NeverShowAgain messageBoxControl = new NeverShowAgain(
                                    () => !global::Ellemex.Duplicate.Properties.Settings.Default.IsShowAllFileRemoveMessageDialog,
                                    (value) =>
                                    {
                                        global::Ellemex.Duplicate.Properties.Settings.Default.IsShowAllFileRemoveMessageDialog = !value;
                                    });

                                var result = UXMessageBox.Show(messageBoxControl, mainWindow, Strings.IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1, MessageBoxButton.YesNo);
                                if (result != MessageBoxResult.Yes)
                                {
                                    return;
                                }
                            }
                        }

                        bool changed = false;
                        foreach (var selectedItem in contentView.SelectedItems)
                        {
                            var item = selectedItem as ItemBase;
                            // Only files not yet marked are handled here, so changed becomes true
                            // as soon as one file is newly marked.
                            if (item != null && !item.IsDelete)
                            {
                                if (!item.IsInDuplicateFolderMode)
                                {
                                    changed = (!item.IsDelete) || changed;
                                    item.IsDelete = true;
                                }
                            }
                        }
                        if (changed)
                        {
                            Counter.Instance.Add("itemChangedCount", 1);
                      
                        }
                        // UpdateCount runs even when nothing changed, and it assumes DupItem is
                        // set.
                        DupItem.UpdateCount();
                    }
                };
            }
        }

        public System.Windows.Input.ICommand OpenInExplorerCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (o) => {
                        // The command is only enabled when exactly one item is selected.
                        return contentView.SelectedItems.Count == 1;
                    },
                    ExecuteCallback = (parameter) =>
                    {
                        IList lst = contentView.SelectedItems;
                        // The count is checked again at run time, so a call that goes around
                        // CanExecute does nothing unless there is exactly one selection.
                        if (lst.Count == 1)
                        {
                            foreach (var selectedItem in lst)
                            {
                                var item = selectedItem as ItemBase;
                                if (selectedItem == null)
                                {
                                    return;
                                }

                                // Hands the selected file's Path to the helper, which opens its
                                // folder in the file explorer.
                                OpenFolderInExplorerHelper.OpenFolderInExplorer(item.Path);
                            }
                        }
                    }
                };
            }
        }

        public bool IsShowSimilarSettingCombox
        {
            get { return false; }
        }

        public bool IsShowMarkButton
        {
            get { return false; }
        }

        /// <summary>
        /// Only rows bound to a FileItem react to a double click; other item types are ignored.
        /// </summary>
        private void ListItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem _listBoxItem = sender as ListBoxItem;
            if (_listBoxItem != null)
            {
                FileItem item = _listBoxItem.DataContext as FileItem;
                if (item != null)
                {
                    // If the file no longer exists at its stored path, a message is shown and the
                    // view stays as it is instead of opening the preview.
                    if (!System.IO.File.Exists(item.Path))
                    {
                        UXMessageBox.Show(Strings.IDS_OFFLINE_MESSAGE);
                        return;
                    }
                    // Replaces the main view with a preview of the clicked file, passing a
                    // collection view over the whole group so the preview can move between its
                    // files.
                    Locator.setMainView(new ImagePreviewView(item, new ListCollectionView(DupItem.Items), DupItem));
                }
            }
        }
    }
}
