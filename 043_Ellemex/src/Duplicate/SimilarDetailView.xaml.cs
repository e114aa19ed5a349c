/*
 * Shows the visible members of one duplicate group as a detail list and lets the user mark entries
 * for removal or for keeping. The constructor copies only visible items into a new DupItem that
 * the XAML binds to, and keeps the group it was given as originalDupItem. UpdateCount refreshes
 * the counts on both groups after every marking change. A removal that would leave the group with
 * no unmarked item asks for confirmation first, unless the user has turned that dialog off. Loaded
 * wires the expand and collapse storyboards, Unloaded unhooks them, and isAnimating lets only one
 * animation run at a time.
 */
using Ellemex.Duplicate.Controls;
using Ellemex.Duplicate.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Ellemex.Duplicate
{
    public partial class SimilarDetailView : UserControl, Views.IViewCommon
    {

        /// <summary>
        /// Fixed answers to the view interface; most are passed to Locator.SetTitleBar when the
        /// control loads, so the title bar and back button show while refresh and view-type
        /// switching stay hidden.
        /// </summary>
        public bool IsShowMainWindowTitleBar { get { return true; } }
        public bool IsShowMainWindowBackButton { get { return true; } }
        public bool IsShowRefreshButton { get { return false; } }
        public bool IsShowMarkButton { get { return false; } }
        public string Title { get; set; }
        public bool IsZoomVisible { get { return true; } }
        public bool IsShowViewTypeChangeButton { get { return false; } }
        /// <summary>
        /// Settable, but self_Loaded reads it only once, so a value set after loading does not
        /// reach the title bar until the next load.
        /// </summary>
        public bool IsZooming { get; set; }
        public int ThumbnailSize
        {
            get { return (int)GetValue(ThumbnailSizeProperty); }
            set { SetValue(ThumbnailSizeProperty, value); }
        }

        /// <summary>
        /// The metadata default of 190 applies only until the constructor overwrites it with the
        /// saved ThumbnailSize setting.
        /// </summary>
        public static readonly DependencyProperty ThumbnailSizeProperty =
          DependencyProperty.Register("ThumbnailSize", typeof(int), typeof(SimilarDetailView), new UIPropertyMetadata(190));

        public ICommand RefreshCommand { get; }

        /// <summary>
        /// DupItem is the filtered copy the list binds to; originalDupItem is the caller's group,
        /// kept only so its counts can be refreshed too.
        /// </summary>
        public DupItem DupItem { get; set; }
        private DupItem originalDupItem;

        public SimilarDetailView(DupItem dupItem)
        {
            InitializeComponent();

            // Where returns the same item references, so marking an item here also marks it in the
            // caller's group. Membership, however, is a snapshot: items hidden at this moment
            // never appear, and later visibility changes do not add or remove rows.
            this.DupItem = new DupItem { Items = new ObservableCollection<ItemBase>(dupItem.Items.Where(i => i.IsVisible)) };
            originalDupItem = dupItem;

            Title = dupItem.Title;

            ThumbnailSize = Properties.Settings.Default.ThumbnailSize;
            // Bindings in the XAML resolve against this control itself, for DupItem,
            // ThumbnailSize, IsCollapsed and the command properties.
            DataContext = this;
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;

            // Fixed arguments for the guide; the mark handlers below make the same call with a
            // different fourth-from-last number and a label.
            App.LiveGuide.Select(2, 1, 0, 0, 2, 0, "", "");
        }
        void self_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on every load, so returning to this view pushes its title-bar flags again; the
            // eighth argument is passed as a literal false.
            Locator.SetTitleBar(IsShowMainWindowTitleBar, Title, IsShowMainWindowBackButton, IsShowRefreshButton, IsZoomVisible, IsZooming, ThumbnailSize, false, IsShowSimilarSettingCombox, IsShowViewTypeChangeButton);

            // FindResource throws when the key is missing, so the null checks here only cover a
            // resource of some other type under that key.
            expandStoryboard = FindResource("ExpandAnimation") as Storyboard;
            if (expandStoryboard != null)
            {
                expandStoryboard.Completed += ExpandCompleted;
            }
            collapseStoryboard = FindResource("CollapseAnimation") as Storyboard;
            if (collapseStoryboard != null)
            {
                collapseStoryboard.Completed += CollapseCompleted;
            }
        }
        void self_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching here and reattaching in self_Loaded keeps one Completed handler per load
            // cycle when the control is unloaded and loaded again.
            if (expandStoryboard != null)
            {
                expandStoryboard.Completed -= ExpandCompleted;
                expandStoryboard = null;
            }
            if (collapseStoryboard != null)
            {
                collapseStoryboard.Completed -= CollapseCompleted;
                collapseStoryboard = null;
            }
        }

        /// <summary>
        /// Starts as true, so the first click of the expand button expands; the value flips only in
        /// the Completed handlers, never when an animation starts.
        /// </summary>
        public static readonly DependencyProperty IsCollapsedProperty =
            DependencyProperty.Register("IsCollapsed", typeof(bool), typeof(SimilarDetailView), new UIPropertyMetadata(true));
        public bool IsCollapsed
        {
            get { return (bool)GetValue(IsCollapsedProperty); }
            set { SetValue(IsCollapsedProperty, value); }
        }

        public Views.ViewType CurrentViewType { get { return Views.ViewType.SimilarDetailView; } }
        public bool IsInProgressing { get { return false; } }

        /// <summary>
        /// Searches only the storyboard's direct children and matches on the animation's Name. Null
        /// means no match, and Expand then keeps whatever From value the XAML set.
        /// </summary>
        static DoubleAnimation FindDoubleAnimationByName(Storyboard storyboard, string name)
        {
            foreach (var timeline in storyboard.Children)
            {
                if (timeline is DoubleAnimation animation && animation.Name == name)
                {
                    return animation;
                }
            }
            return null; // 指定名字的动画不存在
        }

        private void Expand()
        {
            // The information grid is shown before the animation starts so it can be seen while
            // growing; it is hidden again only after a collapse completes.
            informationGrid.Visibility = Visibility.Visible;
            if (expandStoryboard != null)
            {
                // 动态地更新动画的起始值
                var heightAnimation = FindDoubleAnimationByName(expandStoryboard, "expandHeightAnimation");
                if (heightAnimation != null)
                {
                    // Starting from the current rendered height keeps the motion continuous. For
                    // example, after a completed collapse the grid is 65 high, so the expansion
                    // starts at 65.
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

        private void ExpandCompleted(object sender, EventArgs e)
        {
            IsCollapsed = false;
            // Writes a fixed local Height once the animation ends and clears isAnimating, so the
            // next click on the expand button is accepted again.
            StoryboardGrid.Height = 20;
            isAnimating = false;
        }
        private void CollapseCompleted(object sender, EventArgs e)
        {
            IsCollapsed = true;
            StoryboardGrid.Height = 65;
            isAnimating = false;
            informationGrid.Visibility = Visibility.Collapsed;
            // The selection is captured now, so the queued call scrolls to the item that was
            // selected when the collapse finished, even if the selection changes before the
            // dispatcher runs it.
            var selectedItem = contentView.SelectedItem;
            if (selectedItem != null)
            {
                // 确保在布局更新后进行滚动
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    contentView.ScrollIntoView(selectedItem);
                }));
            }
        }

        /// <summary>
        /// Set by ExpandButton_Click and cleared only by ExpandCompleted or CollapseCompleted.
        /// </summary>
        bool isAnimating = false;
        Storyboard expandStoryboard;
        Storyboard collapseStoryboard;

        /// <summary>
        /// Clicks that arrive during an animation are ignored; IsCollapsed, which changes only on
        /// completion, decides the direction.
        /// </summary>
        private void ExpandButton_Click(object sender, RoutedEventArgs e)
        {
            if (!isAnimating)
            {
                isAnimating = true;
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

        /// <summary>
        /// Returns 1 when every item in the group other than itemToBeDeleted is already marked, or
        /// when group is null, and 0 otherwise. It returns 2 when the item is a SimilarFileItem
        /// whose SuperGroup has duplicates and the same check on its ItemToDisplay within that
        /// SuperGroup returns 1. Example: in a group of A, B and C with B and C marked, deleting A
        /// gives 1.
        /// </summary>
        private int IsGroupAllDeleteWhenDeleteThisItem(ItemBase itemToBeDeleted, DupItem group)
        {
            bool allDelete = true;
            if(group!=null)
            {
                if (itemToBeDeleted is SimilarFileItem)
                {
                    var tmp = itemToBeDeleted as SimilarFileItem;
                    if (tmp.SuperGroup.HasDuplicate)
                    {
                        if(IsGroupAllDeleteWhenDeleteThisItem(tmp.ItemToDisplay, tmp.SuperGroup) == 1)
                        {
                            return 2;
                        }
                    }
                }
                foreach (var item in group.Items)
                {
                    if (item != itemToBeDeleted && !item.IsDelete)
                    {
                        allDelete = false;
                        break;
                    }
                }
            }
            if (allDelete)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// True only when itemBase is unmarked and every other item is marked. Example: A, B, C
        /// with B and C marked gives true for A. If all three are marked, the first test sets false
        /// and the loop never resets it, so the result is false.
        /// </summary>
        bool CheckIfGroupAllDeleted(ItemBase itemBase, DupItem dupItem)
        {
            bool allDelete = true;
            if(dupItem.Items.All(item=>item.IsDelete))
            {
                allDelete = false;
            }
            foreach (var item in dupItem.Items)
            {
                if (item != itemBase && !item.IsDelete)
                {
                    allDelete = false;
                    break;
                }
            }
            return allDelete;
        }
        /// <summary>
        /// Returns false at once when the SuperGroup has no duplicates. For a SimilarFileItem it
        /// counts SuperGroup items other than ItemToDisplay that are not marked, and returns true
        /// if there is at least one. The group argument is only null-checked.
        /// </summary>
        private bool IsGroupOnlyOneKeepButThisItem(ItemBase itemToBeKept, DupItem group)
        {
            bool otherItemKept = false;
            if(!itemToBeKept.SuperGroup.HasDuplicate)
            {
                //中间项不可能存在只有一个保留其他全标记删除的情况吧
                return false;
            }

            if (group != null)
            {
                if (itemToBeKept is SimilarFileItem)
                {
                    var tmp = itemToBeKept as SimilarFileItem;
                    int keepCount = 0;
                    foreach (var item in itemToBeKept.SuperGroup.Items)
                    {
                        if (item != tmp.ItemToDisplay && !(item.IsDelete))
                        {
                            ++keepCount;
                        }
                    }
                    if (keepCount >= 1)
                    {
                        otherItemKept = true;
                    }
                }

            }
            return otherItemKept;
        }

        //删除按钮事件，由于删除按钮是列表项的一部分，所以鼠标双击时也会传递事件，导致删除的同时打开了文件，所以需要阻止事件传递
        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            App.LiveGuide.Select(2, 1, 1, 0, 2, 0, "Remove", "");
            var btn = sender as Button;
            if (btn != null)
            {
                var item = btn.DataContext as ItemBase;
                // Stays -1 when DupItem is null; any value other than 1 takes the
                // immediate-marking path without a prompt.
                int allDeleteWhenDeleteThisItem = -1;
                if (DupItem != null)
                {
                    allDeleteWhenDeleteThisItem = CheckIfGroupAllDeleted(item, DupItem) ? 1 : 0;
                }
                if (item != null && (allDeleteWhenDeleteThisItem != 1))
                {
                    Ellemex.Duplicate.Helper.Counter.Instance.Add("itemChangedCount", 1);
                    item.IsDelete = true;
                    //不用管item的父节点是否会自动把标记传导向上层，那样做无法满足界面表现逻辑，反正代码里已经处理过了。
                    UpdateCount();
                    return;
                }
                var theApp = System.Windows.Application.Current;
                var mainwindow = (theApp != null) ? theApp.MainWindow : null;
                if (mainwindow != null)
                {
                    // With a non-null item this point is reached only when the check returned 1,
                    // so a FileItem gets the file message and any other item kind gets the folder
                    // message.
                    string whichHintMsg = string.Empty;
                    if (item is FileItem)
                    {
                        if ((allDeleteWhenDeleteThisItem == 1))
                            whichHintMsg = Ellemex.Duplicate.Resources.Strings.IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1;
                    }
                    else
                    {
                        whichHintMsg = Ellemex.Duplicate.Resources.Strings.IDS_ALL_MARKED_FOLDER_REMOVE_MESSAGE1;
                    }
                    // Defaults to true, so when the dialog setting is off the item is marked
                    // without asking.
                    bool markToDelete = true;
                    if (Ellemex.Duplicate.Properties.Settings.Default.IsShowAllFileRemoveMessageDialog)
                    {
                        // The check box is wired inversely to the setting: ticking it sets
                        // IsShowAllFileRemoveMessageDialog to false. Any answer other than Yes,
                        // including closing the box, leaves the item unmarked.
                        MessageBoxResult result = UXMessageBox.Show(new NeverShowAgain(
                            () => !Ellemex.Duplicate.Properties.Settings.Default.IsShowAllFileRemoveMessageDialog,
                            value => Ellemex.Duplicate.Properties.Settings.Default.IsShowAllFileRemoveMessageDialog = !value),
                            whichHintMsg, null, mainwindow, MessageBoxButton.YesNo);
                        if (result != MessageBoxResult.Yes)
                        {
                            markToDelete = false;
                        }
                    }
                    if (markToDelete)
                    {
                        Ellemex.Duplicate.Helper.Counter.Instance.Add("itemChangedCount", 1);
                        item.IsDelete = true;
                        UpdateCount();
                    }
                }
            }
        }

        //保留按钮事件，由于保留按钮是列表项的一部分，所以鼠标双击时也会传递事件，导致保留的同时打开了文件，所以需要阻止事件传递
        private void keepButton_Click(object sender, RoutedEventArgs e)
        {
            // Keeping needs no confirmation: the item is unmarked and counted as a change,
            // whatever the state of the rest of the group.
            App.LiveGuide.Select(2, 1, 1, 0, 2, 0, "Keep", "");
            var btn = sender as Button;
            if (btn != null)
            {
                var item = btn.DataContext as ItemBase;
                if (item != null)
                {
                    Ellemex.Duplicate.Helper.Counter.Instance.Add("itemChangedCount", 1);
                    item.IsDelete = false;
                    UpdateCount();
                }
            }
        }

        /// <summary>
        /// The filtered copy and the caller's group are separate group objects over the same items,
        /// so each one recomputes its counts after IsDelete changes.
        /// </summary>
        public void UpdateCount()
        {
            if (this.DupItem != null)
            {
                this.DupItem.UpdateCount();
            }
            if (originalDupItem != null)
            {
                originalDupItem.UpdateCount();
            }
        }

        /// <summary>
        /// Each read of the property builds a new command that is always executable. It unmarks the
        /// selected items but skips any in duplicate-folder mode, and the loop stops at the first
        /// selected entry that is not an ItemBase.
        /// </summary>
        public ICommand MarkToKeepCommand
        {
            get
            {
                return new Views.GenericCommand
                {
                    CanExecuteCallback = a =>
                    {
                        return true;
                    },
                    ExecuteCallback = parameter =>
                    {
                        App.LiveGuide.Select(2, 1, 1, 0, 2, 0, "Keep", "");
                        foreach (var selectedItem in contentView.SelectedItems)
                        {
                            var item = selectedItem as ItemBase;
                            if (item == null)
                            {
                                return;
                            }
                            if(item.IsInDuplicateFolderMode==false)
                            {
                                Ellemex.Duplicate.Helper.Counter.Instance.Add("itemChangedCount", 1);
                                item.IsDelete = false;
                            }
                        }
                        UpdateCount();
                    }
                };
            }
        }

        //为true表示标记选中项后该组将没有未删除的项
        bool CheckIfGroupAllDeleted()
        {
            var dupItemsToCheck = new List<DupItem> { this.DupItem };
            bool allDelete = false;
            foreach (var dupItem in dupItemsToCheck)
            {
                if(allDelete==true)
                {
                    break;
                }
                allDelete = true;
                if (dupItem.Items.All(item => item.IsDelete))
                {
                    //一个都不标记才是必然true，这样会导致直接进入allDelete == true的逻辑提示用户是否继续
                    allDelete = false;

                    continue;
                }
                foreach (var item in dupItem.Items)
                {
                    if(item.IsDelete==true)
                    {
                        continue;
                    }
                    else if(item.IsInDuplicateFolderMode == true)
                    {
                        allDelete = false;
                    }
                    else if (item.IsItemSelected == false)
                    {
                        allDelete = false;
                    }
                }
            }
            return allDelete;
        }
        
        /// <summary>
        /// The prompt appears only when the dialog setting is on and marking the selection would
        /// mark the whole group; answering No returns before anything is marked. With no main
        /// window, marking goes ahead without asking.
        /// </summary>
        public ICommand MarkToRemoveCommand
        {
            get
            {
                return new Views.GenericCommand
                {
                    CanExecuteCallback = a =>
                    {
                        return true;
                    },
                    ExecuteCallback = parameter =>
                    {
                        App.LiveGuide.Select(2, 1, 1, 0, 2, 0, "Remove", "");
                        if (Ellemex.Duplicate.Properties.Settings.Default.IsShowAllFileRemoveMessageDialog)
                        {
                            if (CheckIfGroupAllDeleted())
                            {
                                var theApp = System.Windows.Application.Current;
                                var mainwindow = (theApp != null) ? theApp.MainWindow : null;
                                if (mainwindow != null)
                                {
                                    var checkBox = new NeverShowAgain(
                                        () => !Ellemex.Duplicate.Properties.Settings.Default.IsShowAllFileRemoveMessageDialog,
                                        value => Ellemex.Duplicate.Properties.Settings.Default.IsShowAllFileRemoveMessageDialog = !value);
                                    string caption = Ellemex.Duplicate.Resources.Strings.IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1;
                                    MessageBoxResult result = UXMessageBox.Show(checkBox, mainwindow, caption, MessageBoxButton.YesNo);
                                    if (result != MessageBoxResult.Yes)
                                    {
                                        return;
                                    }
                                }
                            }
                        }
                        // Items that are already marked and items in duplicate-folder mode are
                        // skipped, so only real changes are counted.
                        foreach (var selectedItem in contentView.SelectedItems)
                        {
                            var item = selectedItem as ItemBase;
                            if (item != null && item.IsDelete == false)
                            {
                                if (item.IsInDuplicateFolderMode == false)
                                {
                                    Ellemex.Duplicate.Helper.Counter.Instance.Add("itemChangedCount", 1);
                                    item.IsDelete = true;
                                }
                            }
                        }
                        UpdateCount();
                    }
                };
            }
        }
        /// <summary>
        /// CanExecute allows exactly one selected item, and Execute checks the count again before
        /// opening that item's folder through the helper.
        /// </summary>
        public ICommand OpenInExplorerCommand
        {
            get
            {
                return new Views.GenericCommand
                {
                    CanExecuteCallback = a =>
                    {
                        return contentView.SelectedItems.Count == 1;
                    },
                    ExecuteCallback = parameter =>
                    {
                        var listToOpenInFolder = contentView.SelectedItems;
                        if (listToOpenInFolder.Count == 1)
                        {
                            foreach (var selectedItem in listToOpenInFolder)
                            {
                                var item = selectedItem as ItemBase;
                                if (selectedItem == null)
                                {
                                    return;
                                }
                                OpenFolderInExplorerHelper.OpenFolderInExplorer(item.Path);
                            }
                        }

                    }
                };
            }
        }

        public bool IsShowSimilarSettingCombox { get { return false; } }

        /// <summary>
        /// A SimilarFileItem row is unwrapped to its ItemToDisplay; any other row must be a
        /// FileItem. A missing file shows the offline message and stops. Images open the in-app
        /// preview with a view over the filtered DupItem items; other files go to the shell, so the
        /// system's default handler opens them.
        /// </summary>
        private void ListItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = sender as ListBoxItem;
            if (item != null)
            {
                var data = item.DataContext as FileItem;
                if (item.DataContext is SimilarFileItem)
                {
                    data = (item.DataContext as SimilarFileItem).ItemToDisplay;
                }
                if (data != null)
                {
                    if (!System.IO.File.Exists(data.Path))
                    {
                        UXMessageBox.Show(Ellemex.Duplicate.Resources.Strings.IDS_OFFLINE_MESSAGE);
                        return;
                    }

                    if (Helper.FileExtensions.IsImageFile(data.Path))
                    {
                        Locator.setMainView(new Ellemex.Duplicate.Views.ImagePreviewView(data, new ListCollectionView(this.DupItem.Items), this.DupItem));
                    }
                    else
                    {
                        var psi = new ProcessStartInfo
                        {
                            FileName = data.Path,
                            UseShellExecute = true
                        };
                        Process.Start(psi);
                    }
                }
            }
        }

        /// <summary>
        /// Shared handler that only sets Handled on the double-click, for controls that must not
        /// trigger the row's open action.
        /// </summary>
        private void Prevent_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
