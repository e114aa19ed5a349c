/*
 * Shows scan results as groups of duplicate or similar media, lets the user mark each item to keep
 * or remove, and then carries out the removal. The view mode picks which SimilarDupItem groups go
 * into CurrentItems: "Exact.Exact", "Exact.Audio", "Exact.Video", or "Similar" together with a sub
 * mode. Those groups are cached per mode in similarDupItemList, and itemsSequence flattens them
 * into one ordered list that range selection and the context-menu commands work on. On Loaded, and
 * when a similar scan finishes, the view restarts thumbnail and metadata work, resets the date
 * range, rebuilds the similar sub-tabs and calls RefleshView, which runs InitTabBar and then
 * ViewMode_Changed. The date range reaches items through DateFilter, which sets each item's
 * IsVisible. btn_next_Click applies the free-tier caps, collects marked files and emptied folders,
 * deletes them through SHFileOperation and then switches to a SummaryView.
 */
#define TRACE

using Duplicate.Wpf.Himetric;
using Ellemex.Duplicate.Controls;
using Ellemex.Duplicate.Dialogs;
using Ellemex.Duplicate.Helper;
using Ellemex.Duplicate.Models;
using Ellemex.Duplicate.Models.Similar;
using Ellemex.Duplicate.Properties;
using Ellemex.Duplicate.Resources;
using Ellemex.Duplicate.Views;
using Ellemex.DuplicateManager;
using Ellemex.Framework.UXLibrary.Controls;
using TorsaLia;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using Ellemex.Duplicate.Helper.Similar;
using Ellemex.Duplicate.Models.ThumbnailView;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// Interaction logic for SimilarView.xaml
    /// </summary>
    public partial class SimilarView : UserControl, IViewCommon, INotifyPropertyChanged
    {
        #region Data Member

        /// <summary>
        /// Stays true while no removal is running. btn_next_Click sets it false when it starts
        /// deleting and back to true when it finishes, and IsInProgressing returns its negation.
        /// Every collection loop in btn_next_Click checks it between items and breaks out when it
        /// is true. If it is true after collection, the method returns before any file is touched.
        /// </summary>
        bool isDeleteStoped = true;
        /// <summary>
        /// Owner window for the two shell delete calls. Its handle goes into the hwnd field of both
        /// SHFILEOPSTRUCT values. btn_next_Click creates it just before the first call, then closes
        /// it and sets it to null after the second call.
        /// </summary>
        private ShadowWindow2 shadowWindow;
        /// <summary>
        /// True until the first Loaded has done its full reset (date range, sub-tabs, RefleshView).
        /// UpdateDataList also clears it, and the first fill of the list therefore skips the
        /// scroll-to-top that later fills perform.
        /// </summary>
        bool isFirstLoaded = true;
        /// <summary>
        /// Restarted on every Loaded. ListItem_MouseDoubleClick ignores a double click that arrives
        /// within 500 ms of loading, and it stops the watch the first time it checks, so only the
        /// first double click after each load is timed.
        /// </summary>
        Stopwatch loadedwatch = new Stopwatch();
        /// <summary>
        /// Anchor for shift-click range selection. A plain left click, a ctrl-click and a right
        /// click on an unselected item each set it. A shift-click reads it but does not move it.
        /// </summary>
        ItemBase lastSelectedItem;
        /// <summary>
        /// Created anew in every Loaded. Its SimilarPopUpSettingPropertiesChanged event starts the
        /// similarity recalculation, and Unloaded detaches that handler again.
        /// </summary>
        SimilarPopUpSettingViewModel similarPopUpSettingViewModel;

        /// <summary>
        /// Paths of every Environment.SpecialFolder value, filled by GetSystemPaths. A folder whose
        /// path is in this list is never added to the list of folders to delete, even when it is
        /// empty.
        /// </summary>
        private List<string> systemPaths = new List<string>();
        /// <summary>
        /// Recomputed at the start of each removal. It starts true and is ANDed with "path does not
        /// exist" for every plain file and folder in the groups. When it ends true, the removal
        /// shows an offline warning and stays on this view instead of opening the summary.
        /// </summary>
        private bool allItemOffline = false;
        /// <summary>
        /// Per-type free-tier caps, used only when the license limitation for that type reads 0.
        /// For example, with the image cap active and 80 images marked, btn_next_Click shows the
        /// upgrade dialog; if the user goes on, only 50 images are removed.
        /// </summary>
        private static int MaxFreeVersionImageRemoveCount = 50;
        private static int MaxFreeVersionAudioRemoveCount = 5;
        private static int MaxFreeVersionVideoRemoveCount = 5;
        #endregion

        #region Constructors

        /// <summary>
        /// mode defaults to "Exact.Exact". SetTabsMode turns it into currentViewMode and
        /// currentSubViewMode, which InitTabBar and ViewMode_Changed later read on Loaded.
        /// </summary>
        public SimilarView(Duplicate dup, String mode = "Exact.Exact")
        {
            this.InitializeComponent();
            //利用prop获取的duplicate会丢失DupItem，所以直接利用Duplicate自己的属性
            duplicate = dup;
            // A null argument is replaced by an empty Duplicate, so the later code that reads
            // duplicate.Items, EarlistTime and similar members can run without null checks.
            if (dup == null)
            {
                duplicate = new Duplicate();
            }
            
            // SetTabsMode always fills currentViewMode. With an empty mode string the sub mode is
            // left empty, and InitTabBar later takes it from
            // Settings.Default.LastSimilarSubViewMode.
            this.SetTabsMode(mode);

            Title = Strings.IDS_VIEW_AND_CHECK_RESULT;

            // dateTimeSelector returns the XAML-named control, so it exists only after
            // InitializeComponent. Reset clears any earlier range before Loaded or a scan-finished
            // event sets a new one.
            dateTimeSelector.Reset();
            // Bindings in the XAML resolve against this control's own dependency properties and
            // command properties.
            DataContext = this;

            // Loaded can run again each time the view is shown. That is why every subscription
            // inside it is removed before it is added.
            Loaded += SimilarView_Loaded;
            Unloaded += SimilarView_Unloaded;

            // Six sort entries share SortButtonCommand. The command receives the clicked entry as
            // its parameter, flips that entry's direction and hides the indicator on the other
            // five.
            ListViewSorts = new ObservableCollection<ListViewSort>();
            ListViewSorts.Add(new ListViewSort(SortType.Name, this.SortButtonCommand));
            ListViewSorts.Add(new ListViewSort(SortType.FilePath, this.SortButtonCommand));
            ListViewSorts.Add(new ListViewSort(SortType.Resolution, this.SortButtonCommand));
            ListViewSorts.Add(new ListViewSort(SortType.Size, this.SortButtonCommand));
            ListViewSorts.Add(new ListViewSort(SortType.DateCreated, this.SortButtonCommand));
            ListViewSorts.Add(new ListViewSort(SortType.DateModified, this.SortButtonCommand));

            // Display strings for the keep-rule list that DisplayItems exposes. Their order here
            // is the order in which the list shows them.
            displayItems.Add(Strings.IDS_KEEP_NEWEST);
            displayItems.Add(Strings.IDS_KEEP_OLDEST);
            displayItems.Add(Strings.IDS_KEEP_ALL);
            displayItems.Add(Strings.IDS_KEEP_NONE);

            // The initial display type is copied from the main window only when that window is a
            // MainWindow; otherwise the Thumbnail default from DisplayTypeProperty stays in place.
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                DisplayType = mainWindow.DisplayType;
            }

            // Metadata fetching is stopped here. Loaded then finds IsStopMetaData true and queues
            // a fresh fetch for this duplicate on the metadata dispatcher.
            MetaDataManager.IsStopMetaData = true;
        }

        ~SimilarView()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs when the scanner reports a finished similar scan. It restarts thumbnail building
        /// and metadata fetching on their own dispatchers, then queues the UI refresh on this
        /// control's Dispatcher.
        /// </summary>
        private void EventHandler_SimilarScanFinished(object sender, EventArgs e)
        {
            // If a thumbnail build may still be running, the stop flag is raised and the build
            // task is closed. The flag is then cleared at once so that the build queued next is
            // not blocked by it.
            if (!DuplicateHelper.StopGetThumbnail)
            {
                DuplicateHelper.StopGetThumbnail = true;
                DuplicateHelper.CloseBuildThumbnailTask();
            }
            DuplicateHelper.StopGetThumbnail = false;
            Locator.ThumbnailDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => DuplicateHelper.BuildThumbnailProviderAsyc(Duplicate.AllFiles)));

            // Unlike the thumbnail flag, the metadata flag is cleared inside the queued action.
            // Any earlier fetch therefore keeps seeing the stop until the new one actually starts
            // on the metadata dispatcher.
            if (!MetaDataManager.IsStopMetaData)
            {
                MetaDataManager.IsStopMetaData = true;
            }
            Locator.MetaDataDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                () =>
                {
                    MetaDataManager.IsStopMetaData = false;
                    MetaDataManager.GetMetaDataAsyc(duplicate);
                }
                ));

            // The flag is read now because the UI lambda runs later, and by then
            // SimilarPopUpSettingViewModel_SimilarPopUpSettingPropertiesChanged may have reset it.
            // When a scan finishes during a user similarity change, AddSimilarTabs is skipped.
            bool isChangingSimilarity = isSimilarityUpdating;

            Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The finished flag is derived from the scanner's running state instead of
                    // being set to true, so a scan that has already restarted keeps the view in
                    // its scanning state.
                    IsSimilarScaningFinished = !ESScannerManager.Instance.IsSimilarRunning;

                    //只有当Similarity Scan运行并完成的情况下Selectors才会被启用 人脸扫描完成后，不能启用日期Selectors
                    dateTimeSelector.IsEnabled = (!ESScannerManager.Instance.IsBusy) && (ESScannerManager.Instance.Duplicate.SimilarGroupCount > 0);

                    // The range starts one day before the earliest item time, so items from the
                    // earliest day fall inside it; the range ends now. IsChanged = false marks the
                    // range as not edited by the user, which lets UpdateView reset it later.
                    startTime = duplicate.EarlistTime.AddDays(-1);
                    dateTimeSelector.StartTime = startTime;
                    endTime = DateTime.Now;
                    dateTimeSelector.EndTime = endTime;
                    dateTimeSelector.IsChanged = false;

                    if (!isChangingSimilarity) //如果是用户修改Similarity过程中完成Scan，不需要重复addSimilarTabs
                    {
                        AddSimilarTabs();
                    }
                    // RefleshView reselects the view mode and clears the per-mode cache. The lists
                    // shown afterwards are therefore filtered again with the new range.
                    RefleshView();

                    // Hides the scanning placeholder that Loaded or ViewMode_Changed may have
                    // shown.
                    DisplaySimilarScaningView = false;
                }));
        }

        //用于如果在SimilarView主流程中（如通过 summeryView点击按钮到特定的类型进行识别，进入后未改变过、未未刷新过日期选择器的情况下）,刷新日期选择器， ThumbnailView被其他后台进程刷新以后，需要刷新日期选择器的情况）
        public void UpdateView(DateTime earlistTime, DateTime latestTime)
        {
            // The range is reset only while the user has not edited it, and only when the given
            // bounds differ from the duplicate's current ones. In every case the current range is
            // applied again afterwards.
            if (!dateTimeSelector.IsChanged)
            {
                if ((latestTime != duplicate.LatestTime || earlistTime != duplicate.EarlistTime))
                {
                    startTime = duplicate.EarlistTime.AddDays(-1);
                    dateTimeSelector.StartTime = startTime;
                    endTime = DateTime.Now;
                    dateTimeSelector.EndTime = endTime;
                }
            }
            // The handler turns End into the next midnight. For example, an endTime of "now, 15:30
            // on day D" becomes 00:00 on day D+1. It then recounts the sub-tabs and refreshes the
            // view.
            DateTimeSelector_DateTime_Changed(this, new SelectDateTimeRange() { Start = startTime, End = endTime });
        }

        /// <summary>
        /// Static, so the tab order is shared by all SimilarView instances. An order computed when
        /// the view is entered from anywhere else is reused when it is entered from SummaryView.
        /// </summary>
        private static List<string> previousTabs = new List<string>();
        /// <summary>
        /// Rebuilds the similar sub-tab selectors, but only once the similar scan has finished.
        /// Each selector gets the count of date-visible items of its type, and the sum of those
        /// counts is written to the top-level "Similar" card.
        /// </summary>
        private void AddSimilarTabs()
        {
            if (this.IsSimilarScaningFinished)
            {
                var similarSimpleTab = SimilarSubTabBar;
                if (similarSimpleTab != null)
                {
                    similarSimpleTab.ViewModeSelectors.Clear();

                    var items = duplicate.Items.OfType<SimilarDupItem>();
                    if (items != null)
                    {

                        Dictionary<string, int> count = new Dictionary<string, int>();
                        List<KeyValuePair<string, int>> sortedList = new List<KeyValuePair<string, int>>();

                        // Coming from SummaryView, the stored order is kept and only the counts
                        // are recomputed. If previousTabs was never filled, no sub-tabs are added
                        // and the Similar card gets 0.
                        if (Locator.GetPreviousView() is SummaryView) //from sumary view
                        {
                            foreach (string type in previousTabs)
                            {
                                sortedList.Add(new KeyValuePair<string, int>(type, GetSimilarSubTypeCount(items, type)));
                            }
                        }
                        else
                        {
                            count.Add("Similar.Location", GetSimilarSubTypeCount(items, "Similar.Location"));
                            count.Add("Similar.Motive", GetSimilarSubTypeCount(items, "Similar.Motive"));
                            count.Add("Similar.Formats", GetSimilarSubTypeCount(items, "Similar.Formats"));
                            count.Add("Similar.Resized", GetSimilarSubTypeCount(items, "Similar.Resized"));
                            count.Add("Similar.SeriesImage", GetSimilarSubTypeCount(items, "Similar.SeriesImage"));
                            count.Add("Similar.Other", GetSimilarSubTypeCount(items, "Similar.Other"));

                            // OrderByDescending is stable, so equal counts keep the order in which
                            // they were inserted above. Example: Location 0, Motive 4, Formats 0,
                            // Resized 4, SeriesImage 2, Other 0 gives Motive, Resized,
                            // SeriesImage, Location, Formats, Other.
                            sortedList = count.OrderByDescending(item => item.Value).ToList();
                            previousTabs.Clear();
                            foreach (var sorted in sortedList)
                            {
                                previousTabs.Add(sorted.Key);
                            }
                        }

                        // Only the six known keys create a selector; any other key in sortedList
                        // is skipped and adds nothing to the total.
                        int totalSimilarCount = 0;
                        foreach (var item in sortedList)
                        {
                            switch (item.Key)
                            {
                                case "Similar.Location":
                                    similarSimpleTab.ViewModeSelectors.Add(new SimilarLocationViewModeSelector() { Count = item.Value });
                                    totalSimilarCount += item.Value;
                                    break;
                                case "Similar.Motive":
                                    similarSimpleTab.ViewModeSelectors.Add(new SimilarMotiveViewModeSelector() { Count = item.Value });
                                    totalSimilarCount += item.Value;
                                    break;
                                case "Similar.Formats":
                                    similarSimpleTab.ViewModeSelectors.Add(new SimilarFormatsViewModeSelector() { Count = item.Value });
                                    totalSimilarCount += item.Value;
                                    break;
                                case "Similar.Resized":
                                    similarSimpleTab.ViewModeSelectors.Add(new SimilarResizedViewModeSelector() { Count = item.Value });
                                    totalSimilarCount += item.Value;
                                    break;
                                case "Similar.SeriesImage":
                                    similarSimpleTab.ViewModeSelectors.Add(new SimilarSeriesImageViewModeSelector() { Count = item.Value });
                                    totalSimilarCount += item.Value;
                                    break;
                                case "Similar.Other":
                                    similarSimpleTab.ViewModeSelectors.Add(new SimilarOtherViewModeSelector() { Count = item.Value });
                                    totalSimilarCount += item.Value;
                                    break;
                            }
                        }

                        //Update count for similar card
                        var similarCard = TabBar.ViewModeSelectors.FirstOrDefault(tab => tab.ViewMode as string == "Similar");
                        // The card is updated only if a "Similar" card exists on TabBar and it is
                        // a SimilarViewModeSelector; otherwise the total is dropped.
                        if (similarCard != null)
                        {
                            var similar = (similarCard as SimilarViewModeSelector);
                            if (similar != null)
                            {
                                similar.Count = totalSimilarCount;
                            }
                        }
                    }
                    // Update runs after the selectors were cleared and refilled, including when
                    // none were added.
                    similarSimpleTab.Update();
                }
            }
        }

        /// <summary>
        /// Counts the visible items, not the groups, of one similar type. Calling it has a side
        /// effect: DateFilter sets IsVisible on every item of every matching group using the
        /// current startTime and endTime. Example: two Motive groups with 3 and 2 items, one of
        /// them outside the range, give 4.
        /// </summary>
        private int GetSimilarSubTypeCount(IEnumerable<SimilarDupItem> similarDupItems, string name)
        {
            var typeDupItems = similarDupItems.Where(item => item.SimilarMode == name);

            var similarCount = 0;
            foreach (
                var dupItem in
                    typeDupItems)
            {
                DateFilter(startTime, endTime, dupItem);

                similarCount += dupItem.Items.Where(item => item.IsVisible)
                    .Count();
            }

            return similarCount;
        }

        /// <summary>
        /// Recounts the sub-tab selectors already present, in place and without reordering them,
        /// then writes the total to the Similar card. The date-change and similarity-update paths
        /// use it.
        /// </summary>
        private void UpdateSimilarSubTypeCount()
        {
            var similarSimpleTab = SimilarSubTabBar;
            if (similarSimpleTab != null)
            {
                int totalSimilarCount = 0;

                var items = duplicate.Items.OfType<SimilarDupItem>();

                if (items != null)
                {
                    // Each selector is matched by its subclass to a mode string. A
                    // SimilarViewModeSelector of any other subclass keeps its old count and adds
                    // nothing to the total.
                    foreach (var selector in similarSimpleTab.ViewModeSelectors.OfType<SimilarViewModeSelector>())
                    {
                        if (selector is SimilarLocationViewModeSelector)
                        {
                            selector.Count = GetSimilarSubTypeCount(items, "Similar.Location");
                            totalSimilarCount += selector.Count;
                        }
                        else if (selector is SimilarMotiveViewModeSelector)
                        {
                            selector.Count = GetSimilarSubTypeCount(items, "Similar.Motive");
                            totalSimilarCount += selector.Count;
                        }
                        else if (selector is SimilarFormatsViewModeSelector)
                        {
                            selector.Count = GetSimilarSubTypeCount(items, "Similar.Formats");
                            totalSimilarCount += selector.Count;
                        }
                        else if (selector is SimilarResizedViewModeSelector)
                        {
                            selector.Count = GetSimilarSubTypeCount(items, "Similar.Resized");
                            totalSimilarCount += selector.Count;
                        }
                        else if (selector is SimilarSeriesImageViewModeSelector)
                        {
                            selector.Count = GetSimilarSubTypeCount(items, "Similar.SeriesImage");
                            totalSimilarCount += selector.Count;
                        }
                        else if (selector is SimilarOtherViewModeSelector)
                        {
                            selector.Count = GetSimilarSubTypeCount(items, "Similar.Other");
                            totalSimilarCount += selector.Count;
                        }

                    }

                    //Update count for similar card
                    var similarCard = TabBar.ViewModeSelectors.FirstOrDefault(tab => tab.ViewMode as string == "Similar");
                    if (similarCard != null)
                    {
                        var similar = (similarCard as SimilarViewModeSelector);
                        if (similar != null)
                        {
                            similar.Count = totalSimilarCount;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the scanner and settings handlers and stores the current mode and sub mode in
        /// Settings.Default so InitTabBar can fall back to them. It also turns off box selection
        /// and clears the global deleting flag.
        /// </summary>
        void SimilarView_Unloaded(object sender, RoutedEventArgs e)
        {
            ESScannerManager.Instance.SimilarScanFinished -= new EventHandler(EventHandler_SimilarScanFinished);
            similarPopUpSettingViewModel.SimilarPopUpSettingPropertiesChanged -= SimilarPopUpSettingViewModel_SimilarPopUpSettingPropertiesChanged;
            Settings.Default.LastViewMode = this.currentViewMode;
            Settings.Default.LastSimilarSubViewMode = this.currentSubViewMode;

            IsSupportBoxSelector = false;
            Locator.IsDeletingInProgressing = false;
        }

        /// <summary>
        /// Handles new folder arguments passed in from another application. The call is ignored
        /// while a removal runs or when another view is current. Otherwise, after an optional
        /// Yes/No warning, it returns the app to its starting view.
        /// </summary>
        public void SimilarView_NewArgsReceived(string[] Folders, string sourceApp, bool noWarning)
        {
            if (IsInProgressing == true)
            {
                return;
            }

            IViewCommon currentView = Locator.GetCurrentView() as IViewCommon;
            if (currentView.CurrentViewType != ViewType.SimilarView)
            {
                return;
            }
            // Invoke blocks until the UI thread has shown the dialog and acted on it, so this
            // method returns only after the user's choice.
            Locator.UIDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                if (!noWarning)
                {
                    string message = string.Format(Strings.IDS_DUP_HANDOVER_FOLDERS_BE_LOST, sourceApp);
                    NeverShowAgain neverShowAgain = null;
                    if (UXMessageBox.Show(neverShowAgain, message, MessageBoxButton.YesNo) == MessageBoxResult.No)
                    {
                        return;
                    }
                }

                //先对此进程进行暂停
                if (IsInProgressing == true)
                {
                    isDeleteStoped = true;
                }
                Locator.goBackBegining();
            }));
        }

        /// <summary>
        /// Runs every time the view is shown. The order matters: the date bounds must be settled
        /// before the first-load branch recounts tabs and refreshes, and handlers are detached
        /// before being attached so a second Loaded does not double them.
        /// </summary>
        void SimilarView_Loaded(object sender, RoutedEventArgs e)
        {
            // Restarting the watch here is what lets ListItem_MouseDoubleClick ignore a double
            // click that arrives within the first 500 ms after the view appears.
            loadedwatch.Reset();
            loadedwatch.Start();
            Locator.SetTitleBar(IsShowMainWindowTitleBar, Title
                , IsShowMainWindowBackButton, IsShowRefreshButton
                , IsZoomVisible, IsZooming, ThumbnailSize, false, IsShowSimilarSettingCombox, IsShowViewTypeChangeButton);

            // Fills itemsSequence from all groups so that selection members work before
            // CurrentItems exists. UpdateDataList later replaces this with the groups of the
            // current mode only.
            UpdateItemsSequence();
            similarPopUpSettingViewModel = new SimilarPopUpSettingViewModel();
            ESScannerManager.Instance.SimilarScanFinished -= new EventHandler(EventHandler_SimilarScanFinished);
            ESScannerManager.Instance.SimilarScanFinished += new EventHandler(EventHandler_SimilarScanFinished);

            if (dateTimeSelector != null)
            {
                // Date filtering is enabled only when the scanner is idle, similar groups exist
                // and similarity can still be updated. btn_next_Click clears CanUpdateSimilarity
                // before deleting.
                dateTimeSelector.IsEnabled = (!ESScannerManager.Instance.IsBusy)
                    && (ESScannerManager.Instance.Duplicate.SimilarGroupCount > 0)
                    && ESScannerManager.Instance.CanUpdateSimilarity;

                dateTimeSelector.DateTime_Changed -= new EventHandler(this.DateTimeSelector_DateTime_Changed);
                dateTimeSelector.DateTime_Changed += new EventHandler(this.DateTimeSelector_DateTime_Changed);

                // MinValue and MaxValue are the "not set yet" markers. The start is taken from the
                // selector if it has one, otherwise from the earliest item minus one day. The end
                // becomes the midnight after the selector's end day, or now. The first-load branch
                // below may overwrite both.
                if (startTime == DateTime.MinValue)
                {
                    if (dateTimeSelector.StartTime != default(DateTime))
                    {
                        startTime = dateTimeSelector.StartTime.Date;
                    }
                    else
                    {
                        startTime = duplicate.EarlistTime.Date.AddDays(-1);
                        dateTimeSelector.StartTime = startTime;
                    }
                }
                if (endTime == DateTime.MaxValue)
                {
                    if (dateTimeSelector.EndTime != default(DateTime))
                    {
                        endTime = dateTimeSelector.EndTime.Date.AddDays(1).Date;
                    }
                    else
                    {
                        endTime = DateTime.Now;
                        dateTimeSelector.EndTime = endTime;
                    }

                }
            }

            similarPopUpSettingViewModel.SimilarPopUpSettingPropertiesChanged -= SimilarPopUpSettingViewModel_SimilarPopUpSettingPropertiesChanged;
            similarPopUpSettingViewModel.SimilarPopUpSettingPropertiesChanged += SimilarPopUpSettingViewModel_SimilarPopUpSettingPropertiesChanged;

            // Loads the stored similarity settings after the change handler has been attached.
            similarPopUpSettingViewModel.Load();

            this.Duplicate.UpdateSummaryInfo();
            // Gives keyboard focus to the first group. ContainerFromIndex returns null while
            // containers are not yet generated, so the focus step is skipped in that case.
            if (dupListBox.Items.Count > 0)
            {
                var item = (dupListBox.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem);
                if (item != null)
                {
                    item.Focus();
                }
            }

            this.IsSupportBoxSelector = true;

            // The thumbnail build is restarted only if something stopped it, such as the back
            // button or a removal. The flag is cleared before the queued build starts.
            if (DuplicateHelper.StopGetThumbnail)
            {
                DuplicateHelper.StopGetThumbnail = false;
                Locator.ThumbnailDispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() => DuplicateHelper.BuildThumbnailProviderAsyc(Duplicate.AllFiles)));
            }
            // The constructor always stops metadata, so the first Loaded always queues a new
            // metadata fetch for this duplicate.
            if (MetaDataManager.IsStopMetaData)
            {
                Locator.MetaDataDispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(
                    () =>
                    {
                        MetaDataManager.IsStopMetaData = false;
                        MetaDataManager.GetMetaDataAsyc(duplicate);
                    }
                    ));
            }

            // A full reset happens on the first load, or when the stored finished flag no longer
            // matches the scanner (for example a scan has finished or started since the last
            // load). Otherwise only itemsSequence is rebuilt from CurrentItems, keeping the list
            // and any sort order as they were.
            if ((isFirstLoaded) || IsSimilarScaningFinished != !ESScannerManager.Instance.IsSimilarRunning)
            {
                startTime = duplicate.EarlistTime.AddDays(-1);
                dateTimeSelector.StartTime = startTime;
                endTime = DateTime.Now;
                dateTimeSelector.EndTime = endTime;

                IsSimilarScaningFinished = !ESScannerManager.Instance.IsSimilarRunning;
                AddSimilarTabs();
                RefleshView();
                isFirstLoaded = false;
            }
            else
            {
                UpdateItemsSequence(CurrentItems);
            }

            if (!IsSimilarScaningFinished && currentViewMode == "Similar") //视为正在Detectin similarity
            {
                DisplaySimilarScaningView = true;
            }

            // Adds the special-folder paths again. The list is never cleared, so entries repeat
            // over several loads; List.Contains gives the same answer either way.
            GetSystemPaths();
        }

        /// <summary>
        /// e must be a SelectDateTimeRange. Both bounds are cut to whole days and the end is moved
        /// to the next midnight. Example: a pick from day 3 to day 5 gives startTime day 3 00:00
        /// and endTime day 6 00:00. DateFilter then tests with &lt;= endTime.
        /// </summary>
        private void DateTimeSelector_DateTime_Changed(object sender, EventArgs e)
        {
            var selectTime = e as SelectDateTimeRange;
            startTime = selectTime.Start.Date;
            endTime = selectTime.End.Date.AddDays(1).Date;
            UpdateSimilarSubTypeCount();
            RefleshView();
        }

        /// <summary>
        /// Matches by prefix, so "Exact.Exact" and any longer string starting with it select that
        /// exact mode. Any other string switches to "Similar" and keeps the whole string as the sub
        /// mode; for example "Similar.Motive" gives "Similar" and "Similar.Motive".
        /// </summary>
        private void SetTabsMode(string mode)
        {
            if (mode.StartsWith("Exact.Exact"))
            {
                currentViewMode = "Exact.Exact";
                currentSubViewMode = "Exact.Exact";
                return;
            }
            if (mode.StartsWith("Exact.Audio"))
            {
                currentViewMode = "Exact.Audio";
                currentSubViewMode = "Exact.Audio";
                return;
            }
            if (mode.StartsWith("Exact.Video"))
            {
                currentViewMode = "Exact.Video";
                currentSubViewMode = "Exact.Video";
                return;
            }

            currentViewMode = "Similar";
            currentSubViewMode = mode;
        }

        /// <summary>
        /// Recounts the three exact modes, which also updates their cards. When all three counts
        /// are 0 the view is forced to "Similar". Assigning ViewMode only raises its change
        /// callback when the value differs, which is why RefleshView calls ViewMode_Changed itself
        /// afterwards.
        /// </summary>
        private void InitTabBar()
        {
            var modeSelectors = TabBar.ViewModeSelectors.Where(i => i.IsEnabled == true).ToList();

            int exactCount = GetDuplicatesCount("Exact.Exact");
            int audioCount = GetDuplicatesCount("Exact.Audio");
            int videoCount = GetDuplicatesCount("Exact.Video");
            const int minCount = 0;
            if ((minCount == exactCount) && (minCount == audioCount) && (minCount == videoCount))
            {
                currentViewMode = "Similar";
            }
            else if (string.IsNullOrEmpty(this.currentViewMode))
            {
                currentViewMode = Settings.Default.LastViewMode;
            }

            if (string.IsNullOrEmpty(this.currentSubViewMode))
            {
                currentSubViewMode = Settings.Default.LastSimilarSubViewMode;
            }

            // A mode that matches none of these prefixes leaves ViewMode unchanged.
            if ((currentViewMode.StartsWith("Exact.Exact")) || (currentViewMode.StartsWith("Exact.Audio")) || (currentViewMode.StartsWith("Exact.Video")))
            {
                this.ViewMode = currentViewMode;
            }
            else if (currentViewMode.StartsWith("Similar"))
            {
                this.ViewMode = currentViewMode;
            }
        }

        /// <summary>
        /// Counts the non-deleted files in the groups of one mode and writes the result to the
        /// matching TabBar card. The first item decides how a group is counted: a file group counts
        /// its items; a folder group counts the non-deleted files inside each FolderItem. Example:
        /// folders with 3 files (1 deleted) and 2 files give 4.
        /// </summary>
        private int GetDuplicatesCount(string similarMode)
        {
            var items = duplicate.Items.OfType<SimilarDupItem>();
            if (items == null)
            {
                return 0;
            }

            var typeItems = items.Where(item => item.SimilarMode == similarMode);

            var similarCount = 0;
            foreach (var dupItem in typeItems)
            {
                if (dupItem.Items.ElementAt(0) is FileItem)
                {
                    similarCount += dupItem.Items.Where(item => !item.IsDeleted).Count();
                }
                else
                {
                    foreach (var item in dupItem.Items)
                    {
                        var folderItem = item as FolderItem;
                        if (folderItem != null)
                        {
                            similarCount += folderItem.Files.Count(i => !i.IsDeleted);
                        }
                    }
                }
            }

            //Update Modle and UI
            var similarCard = TabBar.ViewModeSelectors.FirstOrDefault(tab => tab.ViewMode as string == similarMode);
            if (similarCard != null)
            {
                var exact = (similarCard as SimilarViewModeSelector);
                if (exact != null)
                {
                    exact.Count = similarCount;
                }
            }
            return similarCount;
        }

        /// <summary>
        /// Flattens the groups into itemsSequence, group by group and item by item. Shift-click
        /// ranges, SelectAll and the mark commands all rely on this order.
        /// </summary>
        private void UpdateItemsSequence()
        {
            itemsSequence.Clear();
            duplicate.Items.ForEach(i => { i.Items.ForEach(j => { itemsSequence.Add(j); }); });
        }

        /// <summary>
        /// Same flattening, limited to the given groups. It is used after CurrentItems changes or
        /// is sorted, so indices match what is shown.
        /// </summary>
        private void UpdateItemsSequence(ICollection<SimilarDupItem> list)
        {
            itemsSequence.Clear();
            list.ForEach(i => { i.Items.ForEach(j => { itemsSequence.Add(j); }); });
        }

        /// <summary>
        /// True while a user-triggered similarity update is running.
        /// EventHandler_SimilarScanFinished reads it so that it does not rebuild the sub-tabs a
        /// second time.
        /// </summary>
        bool isSimilarityUpdating = false;
        /// <summary>
        /// async void event handler. Everything after the await resumes on the UI thread, because
        /// the handler is raised from the UI. A scan-finished event that arrives during the await
        /// sees isSimilarityUpdating true. Afterwards the summary, item order, selector state, full
        /// date range and tab counts are refreshed in that order.
        /// </summary>
        private async void SimilarPopUpSettingViewModel_SimilarPopUpSettingPropertiesChanged(object sender, EventArgs e)
        {
            isSimilarityUpdating = true;

            Application.Current.MainWindow.Focus();

            //Recalcute startTime、 endTime based on DateTime
            dateTimeSelector.Reset();

            await ESScannerManager.Instance.UpdateSimilar();

            duplicate.UpdateSummaryInfo();
            UpdateItemsSequence();

            dateTimeSelector.IsEnabled = (!ESScannerManager.Instance.IsBusy)
                    && (ESScannerManager.Instance.Duplicate.SimilarGroupCount > 0) && (ESScannerManager.Instance.CanUpdateSimilarity);

            // After regrouping, the range is widened again to cover everything, from one day
            // before the earliest item up to now.
            startTime = duplicate.EarlistTime.AddDays(-1);
            dateTimeSelector.StartTime = startTime;

            endTime = DateTime.Now;
            dateTimeSelector.EndTime = endTime;
            UpdateSimilarSubTypeCount();
            RefleshView();

            isSimilarityUpdating = false;
        }


        #region Similar 相关

        /// <summary>
        /// True only between Loaded and Unloaded; the XAML presumably uses it to allow rubber-band
        /// selection while the view is active.
        /// </summary>
        public bool IsSupportBoxSelector
        {
            get { return (bool)GetValue(IsSupportBoxSelectorProperty); }
            set { SetValue(IsSupportBoxSelectorProperty, value); }
        }

        public static readonly DependencyProperty IsSupportBoxSelectorProperty = DependencyProperty.Register("IsSupportBoxSelector", typeof(bool), typeof(SimilarView), new UIPropertyMetadata(false));

        #endregion

        /// <summary>
        /// Stops background thumbnail and metadata work before asking, so both flags stay raised
        /// even if the user then answers No. The warning appears only when the previous view is not
        /// SummaryView and the setting is on. A busy scanner is cancelled before navigating back.
        /// </summary>
        void btn_back_Click(object sender, RoutedEventArgs e)
        {
            DuplicateHelper.StopGetThumbnail = true;
            MetaDataManager.IsStopMetaData = true;
            UIElement previousView = Locator.GetPreviousView();

            if (Settings.Default.IsShowGoBackHomeViewWarning)
            {
                if (!(previousView is SummaryView))
                {
                    // NeverShowAgain reads and writes the inverse of the setting: a ticked box
                    // means "never show", stored as IsShowGoBackHomeViewWarning = false.
                    Func<bool> func = () => !Settings.Default.IsShowGoBackHomeViewWarning;
                    Action<bool> action = (value) => Settings.Default.IsShowGoBackHomeViewWarning = !value;
                    var neverShowAgain = new NeverShowAgain(func, action);
                    string message = string.Format("{0}", Strings.IDS_DUP_RESULT_WILL_BE_CANCELED_1);
                    if (UXMessageBox.Show(neverShowAgain
                    , message, MessageBoxButton.YesNo) == MessageBoxResult.No)
                    {
                        return;
                    }
                }
            }

            if (ESScannerManager.Instance.IsBusy)
            {
                //如果处于后台活动进程屏蔽掉集合相似进程
                ESScannerManager.Instance.CancelSimilar();
            }

            if (previousView is SummaryView)
            {
                App.LiveGuide.Select(2, 2, 0, 0, 3, 0, "", "");
            }
            else
                App.LiveGuide.Select(1, 0, 0, 0, 1, 0, "", "");
            Locator.goBackView();
        }

        /// <summary>
        /// Removes the files and folders marked for removal. The flow is: license and cap checks,
        /// confirmation, collection of removable items, a shell delete of the files, a shell delete
        /// of the folders left empty, then bookkeeping, and finally a switch to SummaryView.
        /// </summary>
        void btn_next_Click(object sender, RoutedEventArgs e)
        {
            App.LiveGuide.Select(2, 1, 3, 0, 1, 0, "", "");
            // When this license check fails, nothing is removed and the shell is started on a
            // fixed web address instead.
            if (EllemexLicenseWrap.License_Check(License_BusinessID.LI_BIZ_DUPLICATE_FREETIER, License_AttributeID.LI_ATTR_DUPLICATE_FREETIER_SW_FEATURE_REMOVE))
            {
                bool bCheckImageRemoveCount = false, bCheckAudioRemoveCount = false, bCheckVideoRemoveCount = false;

                int iCheckImgLimitation = EllemexLicenseWrap.License_GetLimitation(
                    License_BusinessID.LI_BIZ_DUPLICATE_FREETIER,
                    License_AttributeID.LI_ATTR_DUPLICATE_FREETIER_SW_FEATURE_REMOVECOUNT_IMAGE);
                int iCheckAudioLimitation = EllemexLicenseWrap.License_GetLimitation(
                    License_BusinessID.LI_BIZ_DUPLICATE_FREETIER,
                    License_AttributeID.LI_ATTR_DUPLICATE_FREETIER_SW_FEATURE_REMOVECOUNT_AUDIO);
                int iCheckVideoLimitation = EllemexLicenseWrap.License_GetLimitation(
                    License_BusinessID.LI_BIZ_DUPLICATE_FREETIER,
                    License_AttributeID.LI_ATTR_DUPLICATE_FREETIER_SW_FEATURE_REMOVECOUNT_VIDEO);

                // A limitation value of 0 turns on the cap for that type. bLimitationSW is true
                // when at least one cap is on and makes the collection loops enforce the caps.
                if (iCheckImgLimitation == 0) bCheckImageRemoveCount = true;
                if (iCheckAudioLimitation == 0) bCheckAudioRemoveCount = true;
                if (iCheckVideoLimitation == 0) bCheckVideoRemoveCount = true;

                bool bLimitationSW = bCheckImageRemoveCount || bCheckAudioRemoveCount || bCheckVideoRemoveCount;

                //remove counts
                int removeImageFileCount = 0;
                int removeVideoFileCount = 0;
                int removeAudioFileCount = 0;
                int removeTotalFileCount = 0;
                // Counts the items marked for removal and not yet deleted, per type, before any
                // dialog is shown.
                GetCurrentRemoveCount(ref removeImageFileCount, ref removeVideoFileCount, ref removeAudioFileCount);
                removeTotalFileCount = removeImageFileCount + removeVideoFileCount + removeAudioFileCount;

                int iMaxCount = MaxFreeVersionImageRemoveCount + MaxFreeVersionVideoRemoveCount+MaxFreeVersionAudioRemoveCount;
                // When any capped type is over its limit, the upgrade dialog is shown, and a false
                // DialogResult ends the removal. Example: 80 images marked with the image cap on
                // shows the dialog, and continuing removes 50.
                if ((bCheckImageRemoveCount && removeImageFileCount > MaxFreeVersionImageRemoveCount)
                    || (bCheckAudioRemoveCount && removeAudioFileCount > MaxFreeVersionAudioRemoveCount)
                    || (bCheckVideoRemoveCount && removeVideoFileCount > MaxFreeVersionVideoRemoveCount))
                {
                    //UpgradeDialog
                    Window upgradeDialog = new UpgradeDialog(Strings.IDS_REMOVE_COUNT_LIMITATION);
                    upgradeDialog.Owner = Application.Current.MainWindow;
                    upgradeDialog.ShowDialog();
                    if (upgradeDialog.DialogResult == false)
                    {
                        //Close all
                        return;
                    }
                }

                if (bCheckImageRemoveCount && removeImageFileCount > MaxFreeVersionImageRemoveCount)
                {
                    removeImageFileCount = MaxFreeVersionImageRemoveCount;
                }
                if (bCheckVideoRemoveCount && removeVideoFileCount > MaxFreeVersionVideoRemoveCount)
                {
                    removeVideoFileCount = MaxFreeVersionVideoRemoveCount;
                }
                if (bCheckAudioRemoveCount && removeAudioFileCount > MaxFreeVersionAudioRemoveCount)
                {
                    removeAudioFileCount = MaxFreeVersionAudioRemoveCount;
                }
                // From here on iMaxCount is the trimmed total and limits removedItems. Example:
                // images 80 trimmed to 50, videos 3, audios 0 gives iMaxCount 53.
                iMaxCount = removeTotalFileCount = removeImageFileCount + removeVideoFileCount + removeAudioFileCount;

                // While a scan is running, one dialog both confirms cancelling the scan and
                // confirms removal; anything but Yes aborts. Otherwise a warning with per-type
                // counts appears only when something is marked.
                if (ESScannerManager.Instance.IsBusy)
                {

                    //PreDeleteCheck
                    if (UXMessageBox.Show(Strings.IDS_DETECTION_IS_RUNNING_CANCEL_AND_REMOVE_1 + "\n" +
                        Strings.IDS_DETECTION_IS_RUNNING_CANCEL_AND_REMOVE_2 + "\n" +
                        string.Format(Strings.IDS_TOTAL_FILE_NUMBER, removeImageFileCount, removeVideoFileCount, removeAudioFileCount),
                        Strings.IDS_REMOVE_IMAGES_DLG_TITLE_1,//file removal,
                         MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    {
                        return;
                    }
                    ESScannerManager.Instance.CancelSimilar();
                }
                else
                {
                    string warningMessge = string.Format(
                        Strings.IDS_REMOVE_ITEMS_WARNING + "\n" +
                        string.Format(Strings.IDS_TOTAL_FILE_NUMBER, removeImageFileCount, removeVideoFileCount, removeAudioFileCount)
                        );
                    if (removeTotalFileCount > 0
                        && UXMessageBox.Show(warningMessge, Strings.IDS_REMOVE_IMAGES_DLG_TITLE_1,//file removal, 
                                MessageBoxButton.YesNo) == MessageBoxResult.No)
                    {
                        return;
                    }

                    // With nothing to remove, an OK on the info dialog returns to the starting
                    // view; any other result just leaves the method.
                    if (removeTotalFileCount == 0)
                    {
                        if (UXMessageBox.Show(
                            Strings.IDS_NO_IMAGE_TO_DELETE_MESSAGE_1 + "\n" +
                            Strings.IDS_NO_IMAGE_TO_DELETE_MESSAGE_2,
                            Strings.IDS_REMOVE_IMAGES_DLG_TITLE_1,//file removal,
                            MessageBoxButton.OK) == MessageBoxResult.OK)
                        {
                            App.LiveGuide.Select(1, 0, 0, 0, 1, 0, "", "");
                            Locator.goBackBegining();
                            return;
                        }
                        return; //no need to remove
                    }
                }

                //重置标志位
                ESScannerManager.Instance.CanUpdateSimilarity = false;

                List<string> pathList = new List<string>();

                // Background thumbnail and metadata work is stopped, and a full garbage collection
                // with pending finalizers runs, before any file is touched.
                DuplicateHelper.StopGetThumbnail = true;
                MetaDataManager.IsStopMetaData = true;
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();

                Ellemex.Duplicate.Helper.GAForExactDetection.TrackItemChangedCount(Counter.Instance.GetCount("itemChangedCount"));

                // From here IsInProgressing is true, so SimilarView_NewArgsReceived ignores new
                // arguments until the flag is restored.
                isDeleteStoped = false;
                Locator.IsDeletingInProgressing = true;
                bool bPermanentlyDelete = Settings.Default.IsPermanentlyDelete;

                List<ItemBase> deletePool = new List<ItemBase>();
                // Starts true and stays true only if no plain file or folder path in any group
                // exists; SimilarFileItem entries are not checked. If the groups hold no plain
                // files or folders at all, it remains true.
                allItemOffline = true;
                foreach (var item in Duplicate.Items)
                {
                    foreach (var file in item.Items) //file flod mixed
                    {
                        if (file is FileItem && !(file is SimilarFileItem))
                        {
                            allItemOffline &= !File.Exists(file.Path);
                        }
                        else if (file is FolderItem)
                        {
                            allItemOffline &= !Directory.Exists(file.Path);
                        }
                    }
                }

                // Each item to delete is mapped to the group it came from. Using it as the key
                // means an item listed twice is added only once. Folders and merged similar images
                // are kept in separate lists.
                Dictionary<ItemBase, DupItem> removedItems = new Dictionary<ItemBase, DupItem>();
                List<FolderItem> deletedFolders = new List<FolderItem>();
                List<SimilarFileItem> mergedImage = new List<SimilarFileItem>();
                int removeImageCount = 0;
                int removeVideoCount = 0;
                int removeAudioCount = 0;
                foreach (var item in Duplicate.Items)
                {
                    if (isDeleteStoped)
                    {
                        break;
                    }
                    // usercontrol -> listboxitems -> dpitem(group) -> dpitems->  dup item/ folder item -> fileitem
                    if (bLimitationSW)
                    {
                        if (removedItems.Count >= iMaxCount)
                        {
                            break;
                        }
                        if (item.Items.Count > 0 && ((item.Items.ElementAt(0).Type == FileType.Image && bCheckImageRemoveCount && removeImageCount >= removeImageFileCount)
                            || (item.Items.ElementAt(0).Type == FileType.Video && bCheckVideoRemoveCount && removeVideoCount >= removeVideoFileCount)
                            || (item.Items.ElementAt(0).Type == FileType.Audio && bCheckAudioRemoveCount && removeAudioCount >= removeAudioFileCount)))
                        {
                            continue;
                        }
                    }
                    foreach (var file in item.Items)
                    {
                        if (isDeleteStoped)
                        {
                            break;
                        }
                        if (bLimitationSW)
                        {
                            if (removedItems.Count >= iMaxCount)
                            {
                                break;
                            }
                            // Caps are checked again per item, because a group may mix types or
                            // use up a cap partway through.
                            if ((file.Type == FileType.Image && bCheckImageRemoveCount && removeImageCount >= removeImageFileCount)
                                || (file.Type == FileType.Video && bCheckVideoRemoveCount && removeVideoCount >= removeVideoFileCount)
                                || (file.Type == FileType.Audio && bCheckAudioRemoveCount && removeAudioCount >= removeAudioFileCount))
                            {
                                continue;
                            }
                        }
                        // A file inside a duplicate folder is skipped when that folder's group is
                        // still listed, matched by title. Only marked items that are not already
                        // deleted go further.
                        bool isFolderRemoved = file.IsInDuplicateFolder && file.DupFolderItem != null && this.Duplicate.Items.Any(i => i.Title == file.DupFolderItem.Title);
                        if (file.IsDelete && !isFolderRemoved && !file.IsDeleted)
                        {
                            //上级文件夹里面只有单个图片时，添加路径备用当文件夹为空时候删除
                            if (file is FileItem && !(file is SimilarFileItem))
                            {
                                // The parent folder is recorded even when the file is missing, so
                                // it can be deleted later if it ends up empty.
                                if (!pathList.Contains(file.FolderPath))
                                {
                                    pathList.Add(file.FolderPath);
                                }
                                // A marked file that no longer exists is flagged offline and not
                                // counted; the summary step later warns about marked offline
                                // items.
                                if (!File.Exists(file.Path))
                                {
                                    file.IsOffline = true;
                                }
                                else
                                {
                                    if (!removedItems.ContainsKey(file))
                                    {
                                        removedItems.Add(file, item);
                                        if (file.Type == FileType.Image)
                                        {
                                            removeImageCount++;
                                        }
                                        else if (file.Type == FileType.Video)
                                        {
                                            removeVideoCount++;
                                        }
                                        else if (file.Type == FileType.Audio)
                                        {
                                            removeAudioCount++;
                                        }
                                    }
                                }
                            }
                            else if (file is SimilarFileItem && File.Exists(file.Path))
                            {
                                mergedImage.Add(file as SimilarFileItem);
                            }
                            else
                            {
                                // A marked folder is recorded for the empty-folder pass, and each
                                // of its non-deleted, existing files is added under the same caps
                                // and counted by type.
                                var folderItem = file as FolderItem;

                                if (folderItem != null)
                                {
                                    deletedFolders.Add(folderItem);

                                    foreach (FileItem child in folderItem.Files)
                                    {
                                        if (isDeleteStoped)
                                        {
                                            break;
                                        }
                                        if (bLimitationSW)
                                        {
                                            if (removedItems.Count >= iMaxCount)
                                            {
                                                break;
                                            }
                                            if ((child.Type == FileType.Image && bCheckImageRemoveCount && removeImageCount >= removeImageFileCount)
                                                || (child.Type == FileType.Video && bCheckVideoRemoveCount && removeVideoCount >= removeVideoFileCount)
                                                || (child.Type == FileType.Audio && bCheckAudioRemoveCount && removeAudioCount >= removeAudioFileCount))
                                            {
                                                continue;
                                            }
                                        }
                                        if (!child.IsDeleted)
                                        {
                                            if (!File.Exists(child.Path))
                                            {
                                                child.IsOffline = true;
                                            }
                                            else
                                            {
                                                if (!removedItems.ContainsKey(child))
                                                {
                                                    removedItems.Add(child, item);

                                                    if (child.Type == FileType.Image)
                                                    {
                                                        removeImageCount++;
                                                    }
                                                    else if (child.Type == FileType.Video)
                                                    {
                                                        removeVideoCount++;
                                                    }
                                                    else if (child.Type == FileType.Audio)
                                                    {
                                                        removeAudioCount++;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }

                // A stop raised during collection aborts before anything is deleted and clears the
                // global deleting flag.
                if (isDeleteStoped)
                {
                    Locator.IsDeletingInProgressing = false;
                    return;
                }

                shadowWindow = new ShadowWindow2() { Owner = Application.Current.MainWindow };

                shadowWindow.Show(Application.Current.MainWindow);

                // pFrom takes a list of paths, each ended by '\0', with one more '\0' closing the
                // list, as SHFileOperation requires. Example: files a.jpg and b.jpg give
                // "a.jpg\0b.jpg\0\0". Each path is also logged when IsSaveLogFile is on.
                NativeMethods.SHFILEOPSTRUCT sf = new NativeMethods.SHFILEOPSTRUCT();
                string fileList = "";
                var foldList = new List<String>();//临时缓存删除的文件全路径
                foreach (KeyValuePair<ItemBase, DupItem> pair in removedItems)
                {
                    fileList = fileList + pair.Key.Path + '\0';
                    foldList.Add(pair.Key.Path);
                    if (Settings.Default.IsSaveLogFile)
                    {
                        SaveDeletedLogFile.Instance.AddDeletedFile(pair.Key.Path);
                    }
                }
                fileList = fileList + '\0';
                sf.wFunc = 3;
                sf.pFrom = fileList;
                sf.hwnd = shadowWindow.GetHandle();

                // fFlags is set only when permanent delete is off; the folder call below follows
                // the same setting.
                if (!bPermanentlyDelete)
                {
                    sf.fFlags = 64;
                }
                // The return value is not read. The outcome is decided afterwards by checking
                // whether each path still exists.
                NativeMethods.SHFileOperation(sf);
                string folders = "";
                List<FolderItem> emptyFolders = new List<FolderItem>();
                List<string> preEmptyPathList = new List<string>();
                List<string> added = new List<string>();
                // For each marked folder after the file deletion: a missing folder is flagged
                // offline. An existing one with no files anywhere below it, and not a special
                // folder, is queued once (guarded by added) and kept in emptyFolders.
                foreach (var folderItem in deletedFolders)
                {
                    if (!Directory.Exists(folderItem.Path))
                    {
                        folderItem.IsOffline = true;
                    }
                    else if (!HasFilesBelow(folderItem.Path) && !systemPaths.Contains(folderItem.Path))
                    {
                        folderItem.IsOffline = false;
                        if (!added.Contains(folderItem.Path))
                        {
                            folders = folders + folderItem.Path + '\0';
                            added.Add(folderItem.Path);
                            if (Settings.Default.IsSaveLogFile)
                            {
                                SaveDeletedLogFile.Instance.AddDeletedFile(folderItem.Path);
                            }
                        }
                        emptyFolders.Add(folderItem);

                    }
                }

                foreach (string path in pathList)
                {
                    {
                        try
                        {
                            // A parent folder of a deleted file is queued only when it has no
                            // files and no subfolders left. Folders that vanish or cannot be read
                            // raise exceptions, which are skipped.
                            if (Directory.Exists(path) && Directory.GetFiles(path).Count() == 0 && Directory.GetDirectories(path).Count() == 0 && !systemPaths.Contains(path))
                            {
                                if (!added.Contains(path))
                                {
                                    folders = folders + path + '\0';
                                    added.Add(path);
                                    if (Settings.Default.IsSaveLogFile)
                                    {
                                        SaveDeletedLogFile.Instance.AddDeletedFile(path);
                                    }
                                }
                                preEmptyPathList.Add(path);
                            }
                        }
                        catch (Exception) //if the folder is deleted 
                        {
                        }

                    }
                }
                // Closes the double-null list. With no folders queued the string is a single '\0'.
                folders += '\0';
                NativeMethods.SHFILEOPSTRUCT sfolder = new NativeMethods.SHFILEOPSTRUCT();
                sfolder.wFunc = 3;
                sfolder.pFrom = folders;
                sfolder.hwnd = shadowWindow.GetHandle();
                if (!bPermanentlyDelete)
                {
                    sfolder.fFlags = 64;
                }
                NativeMethods.SHFileOperation(sfolder);

                if (shadowWindow != null)
                {
                    shadowWindow.Close();
                    shadowWindow = null;
                }
                
                // Counts only removals from similar groups: files from groups whose mode is not
                // one of the three exact modes, plus merged similar images whose file is gone.
                int deleteCount = 0;
                {
                    var deletedPaths = new HashSet<String>();

                    //删除文件
                    foreach (KeyValuePair<ItemBase, DupItem> pair in removedItems)
                    {
                        //only return true when removed
                        if (!File.Exists(pair.Key.Path))
                        {
                            // A file counts as removed only when it no longer exists. It is marked
                            // deleted, its offline flag is cleared, and it is recorded in
                            // DeletedItems; paths that still exist are left untouched.
                            pair.Key.IsDeleted = true;
                            pair.Key.IsOffline = false;    // 删除所有图片后显示offline异常的问题
                            this.Duplicate.DeletedItems.Add(pair.Key);
                            deletedPaths.Add(pair.Key.Path);

                            if (pair.Value is SimilarDupItem)
                            {
                                var dupItem = pair.Value as SimilarDupItem;
                                if (dupItem.SimilarMode != "Exact.Exact" && dupItem.SimilarMode != "Exact.Audio" && dupItem.SimilarMode != "Exact.Video")
                                {
                                    deleteCount++;
                                }
                            }
                        }
                    }

                    if (deletedPaths.Count > 0)
                    {
                        // The deleted paths leave AllFiles in one pass; the HashSet keeps each
                        // lookup constant-time.
                        this.Duplicate.AllFiles.RemoveAll(path => deletedPaths.Contains(path));
                    }

                    //删除后生成的图片（Edit）
                    foreach (var similarFileItem in mergedImage)
                    {
                        if (!File.Exists(similarFileItem.Path))
                        {
                            deleteCount++;
                        }
                    }

                    // Queued folders, and parent paths that are now gone, are recorded in
                    // DeletedItems. Each parent path gets a new FolderItem holding only its Path.
                    foreach (var folderItem in emptyFolders)
                    {
                        if (!Directory.Exists(folderItem.Path))
                        {
                            this.Duplicate.DeletedItems.Add(folderItem);
                        }
                    }

                    foreach (var p in pathList)
                    {
                        if (!Directory.Exists(p))
                        {
                            this.Duplicate.DeletedItems.Add(new FolderItem() { Path = p });
                        }
                    }
                }

                // Removal has ended, so IsInProgressing is false again and the deleting flag is
                // cleared.
                isDeleteStoped = true;

                Locator.IsDeletingInProgressing = false;
                // When everything was offline, a warning is shown and the method returns: no
                // summary view and no removal-count tracking.
                if (allItemOffline)
                {
                    UXMessageBox.Show(Strings.IDS_ITEMS_OFFLINE_WARNING);
                    Trace.TraceInformation("All items are offline");
                    return;
                }
                else
                {
                    // Otherwise the summary view replaces this one. A second offline warning
                    // appears if any item marked for removal is still flagged offline.
                    var summaryView = new SummaryView(Duplicate);
                    Locator.setMainView(summaryView);

                    if (duplicate.Items.Any(i => i.Items.Any(j => j.IsOffline && j.IsDelete)))
                    {
                        UXMessageBox.Show(Strings.IDS_ITEMS_OFFLINE_WARNING);
                    }
                }
                // Zero removals and a positive count are tracked as separate events; the count
                // travels only with the second.
                if (deleteCount == 0)
                {
                    GAnalyticsHelper.TrackLevelTwoEvent(
                    "Remove similar image",
                    "Remove Similar image",
                    "Remove 0 similar images");
                }
                else
                {
                    GAnalyticsHelper.TrackLevelTwoEvent(
                    "Remove similar image",
                    "Remove Similar image",
                    "Remove similar images",
                    deleteCount);
                }
            }
            else
            {
                System.Diagnostics.Process.Start("https://www.vendor.example/redir.php?id=14187");
            }
        }
        /// <summary>
        /// Adds the path of every Environment.SpecialFolder value to systemPaths so the removal
        /// never queues those folders for deletion.
        /// </summary>
        private void GetSystemPaths()
        {
            foreach (Environment.SpecialFolder specialFolder in Enum.GetValues(typeof(Environment.SpecialFolder)))
            {
                systemPaths.Add(Environment.GetFolderPath(specialFolder));
            }
        }

        /// <summary>
        /// A file anywhere below the folder keeps it. So does a subfolder that cannot be read,
        /// since its files are unknown.
        /// </summary>
        private static bool HasFilesBelow(string path)
        {
            try
            {
                // Any() stops at the first file found, so a large tree is walked only until the
                // first file turns up.
                return Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories).Any();
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// logic same as keep all and select all
        /// </summary>
        /// <param name="removeImageFileCount"></param>
        /// <param name="removeVideoFileCount"></param>
        /// <param name="removeAudioFileCount"></param>
        private void GetCurrentRemoveCount(ref int removeImageFileCount, ref int removeVideoFileCount, ref int removeAudioFileCount)
        {
            int imageCount = 0;
            int videoCount = 0;
            int audioCount = 0;
            this.duplicate.Items.ForEach(i =>
            {
                i.Items.ForEach(j =>
                {
                    if (j.IsDelete && !j.IsDeleted)
                    {
                        if (j is FileItem && !(j is SimilarFileItem))
                        {
                            var fileItem = j as FileItem;
                            if (!fileItem.IsInDuplicateFolderMode && fileItem.Type == FileType.Image)
                            {
                                imageCount++;
                            }
                            else if (!fileItem.IsInDuplicateFolderMode && fileItem.Type == FileType.Video)
                            {
                                videoCount++;
                            }
                            else if (!fileItem.IsInDuplicateFolderMode && fileItem.Type == FileType.Audio)
                            {
                                audioCount++;
                            }
                        }
                        else if (j is FolderItem)
                        {
                            var folderItem = j as FolderItem;
                            if (!folderItem.IsInDuplicateFolderMode && folderItem.Type == FileType.Image)
                            {
                                imageCount += folderItem.Files.Where(item => !item.IsDeleted).Count();
                            }
                            else if (!folderItem.IsInDuplicateFolderMode && folderItem.Type == FileType.Video)
                            {
                                videoCount += folderItem.Files.Where(item => !item.IsDeleted).Count();
                            }
                            else if (!folderItem.IsInDuplicateFolderMode && folderItem.Type == FileType.Audio)
                            {
                                audioCount += folderItem.Files.Where(item => !item.IsDeleted).Count();
                            }
                        }
                    }
                });
            });
            removeImageFileCount = imageCount;
            removeVideoFileCount = videoCount;
            removeAudioFileCount = audioCount;
        }

        #region Command

        /// <summary>
        /// 指向SortButtonCommand的command property
        /// </summary>
        public ICommand SortButtonCommand
        {
            // A new command object is built on every read. Executing it flips the clicked entry's
            // direction, shows its indicator and hides the others. It then sorts the items inside
            // each current group, which keeps the group order.
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = (parameter) =>
                    {
                        if (parameter != null)
                        {
                            ListViewSort listViewSort = parameter as ListViewSort;
                            if (listViewSort != null)
                            {
                                listViewSort.Direction = listViewSort.Direction == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                                listViewSort.ShowIndicator = true;
                            }

                            foreach (var sort in ListViewSorts)
                            {
                                if (sort != listViewSort)
                                {
                                    sort.ShowIndicator = false;
                                }
                            }

                            // Each group gets a new ObservableCollection in sorted order instead
                            // of being sorted in place. OrderBy is stable, so equal keys keep
                            // their earlier relative order.
                            foreach (SimilarDupItem dupItem in CurrentItems)
                            {
                                if (listViewSort.Direction == ListSortDirection.Ascending)
                                {
                                    switch (listViewSort.ListViewSortType)
                                    {
                                        case SortType.Name:
                                            dupItem.Items = new ObservableCollection<ItemBase>(dupItem.Items.OrderBy(item => item.Name));
                                            break;
                                        case SortType.FilePath:
                                            dupItem.Items = new ObservableCollection<ItemBase>(dupItem.Items.OrderBy(item => item.FolderPath));
                                            break;
                                        case SortType.Resolution:
                                            // Resolution sorting runs only when a group is
                                            // non-empty and its first item is a FileItem; other
                                            // groups keep their order.
                                            if (!DuplicateHelper.IsNullOrEmpty(dupItem.Items) && dupItem.Items.ElementAt(0) as FileItem != null)
                                            {
                                                dupItem.Items = new ObservableCollection<ItemBase>(dupItem.Items.OrderBy(item => (item as FileItem).Resolution));
                                            }
                                            break;
                                        case SortType.Size:
                                            dupItem.Items = new ObservableCollection<ItemBase>(dupItem.Items.OrderBy(item => item.Size));
                                            break;
                                        case SortType.DateCreated:
                                            dupItem.Items = new ObservableCollection<ItemBase>(dupItem.Items.OrderBy(item => item.CreateTimeObject));
                                            break;
                                        case SortType.DateModified:
                                            dupItem.Items = new ObservableCollection<ItemBase>(dupItem.Items.OrderBy(item => item.ModificationDateObject));
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (listViewSort.ListViewSortType)
                                    {
                                        case SortType.Name:
                                            dupItem.Items = new ObservableCollection<ItemBase>(dupItem.Items.OrderByDescending(item => item.Name));
                                            break;
                                        case SortType.FilePath:
                                            dupItem.Items = new ObservableCollection<ItemBase>(dupItem.Items.OrderByDescending(item => item.FolderPath));
                                            break;
                                        case SortType.Resolution:
                                            if (!DuplicateHelper.IsNullOrEmpty(dupItem.Items) && dupItem.Items.ElementAt(0) as FileItem != null)
                                            {
                                                dupItem.Items = new ObservableCollection<ItemBase>(dupItem.Items.OrderByDescending(item => (item as FileItem).Resolution));
                                            }
                                            break;
                                        case SortType.Size:
                                            dupItem.Items = new ObservableCollection<ItemBase>(dupItem.Items.OrderByDescending(item => item.Size));
                                            break;
                                        case SortType.DateCreated:
                                            dupItem.Items = new ObservableCollection<ItemBase>(dupItem.Items.OrderByDescending(item => item.CreateTimeObject));
                                            break;
                                        case SortType.DateModified:
                                            dupItem.Items = new ObservableCollection<ItemBase>(dupItem.Items.OrderByDescending(item => item.ModificationDateObject));
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            // itemsSequence is rebuilt so shift-range indices follow the new
                            // order, and CurrentItems is announced as changed through
                            // PropertyChanged.
                            UpdateItemsSequence(CurrentItems);
                            NotifyPropertyChanged("CurrentItems");
                        }
                    }
                };
            }
        }

        /// <summary>
        /// 指向DeleteButtonCommand的command property
        /// </summary>
        public ICommand DeleteButtonCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = (parameter) =>
                    {
                        deleteButton_Click(null, null);
                    }
                };
            }
        }
        #endregion

        #region CheckItemStatus
        /// <summary>
        /// Returns true exactly when itemBase is the only item of the group still unmarked. If
        /// every item is already marked it returns false. Example: three items, two marked, asking
        /// about the third gives true.
        /// </summary>
        bool CheckIfGroupAllDeleted(ItemBase itemBase, DupItem dupItem)
        {
            var dupToBeDeleted = new List<DupItem>();
            bool isGroupAllDeleted = true;

            if (dupItem.Items.All(item => item.IsDelete))
            {
                isGroupAllDeleted = false;
            }

            foreach (var item in dupItem.Items)
            {
                if (item != itemBase && !item.IsDelete)
                {
                    isGroupAllDeleted = false;
                    break;
                }
            }
            return isGroupAllDeleted;
        }

        #region 与删除组有关的判断函数
        /// <summary>
        /// Returns 1 when every other item of the group is marked, which includes the case of a
        /// null group. It returns 2 for a SimilarFileItem whose SuperGroup has duplicates and would
        /// be left fully marked if its ItemToDisplay were removed, checked by calling itself on
        /// that SuperGroup. Otherwise it returns 0.
        /// </summary>
        int IsGroupAllDeleteWhenDeleteThisItem(ItemBase itemToBeDeleted, DupItem group)
        {
            bool isGroupAllDeleted = true;

            if (group != null)
            {
                //获得此文件的文件夹文件组，判断文件夹文件组是否被删除
                //点击取消文件夹文件组的内部文件，文件夹文件组被取消删除
                //进入此文件，判断文件夹文件组是否被删除
                if (itemToBeDeleted is SimilarFileItem)
                {
                    var similarFileItem = itemToBeDeleted as SimilarFileItem;
                    //取得此文件的文件夹文件组，判断文件夹文件组是否被删除
                    if (similarFileItem.SuperGroup.HasDuplicate && IsGroupAllDeleteWhenDeleteThisItem(similarFileItem.ItemToDisplay, similarFileItem.SuperGroup) == 1)
                    {
                        return 2;
                    }
                }
                foreach (var item in group.Items)
                {
                    if (item != itemToBeDeleted && !item.IsDelete)
                    {
                        isGroupAllDeleted = false;
                        break;
                    }
                }
            }

            if (isGroupAllDeleted)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns true only when the item's SuperGroup has duplicates, the group is non-null, the
        /// item is a SimilarFileItem, and at least one SuperGroup item other than its ItemToDisplay
        /// is unmarked. Example: a SuperGroup with items A (displayed), B and C, where only C is
        /// unmarked, gives true.
        /// </summary>
        private bool IsGroupOnlyOneKeepButThisItem(ItemBase itemToBeKept, DupItem group)
        {
            bool itemAfterKeepIsOnly = false;

            if (!itemToBeKept.SuperGroup.HasDuplicate)
            {
                return false;
            }
            if (group != null && itemToBeKept is SimilarFileItem)
            {
                var similarFileItem = itemToBeKept as SimilarFileItem;
                int keepFileItemCount = 0;
                foreach (var item in itemToBeKept.SuperGroup.Items)
                {
                    if (item != similarFileItem.ItemToDisplay && !item.IsDelete)
                    {
                        keepFileItemCount++;
                    }
                }
                if (keepFileItemCount >= 1)
                {
                    itemAfterKeepIsOnly = true;
                }
            }
            return itemAfterKeepIsOnly;
        }
        #endregion

        #endregion

        #region ButtonClick

        /// <summary>
        /// Takes the item from the clicked button's DataContext. A sender that is not a Button does
        /// nothing.
        /// </summary>
        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            Button deleteButton = sender as Button;
            if (deleteButton != null)
            {
                ItemBase itemBase = null;
                itemBase = deleteButton.DataContext as ItemBase;
                Delete(itemBase, e);
            }
        }

        /// <summary>
        /// The group is found from the ListBox that encloses the event source, so e must be a
        /// routed event from inside a group list. iRemoveICount stays -1 when no group is found,
        /// and is 1 when this item is the group's last unmarked one. Any other case marks the item
        /// at once.
        /// </summary>
        public void Delete(ItemBase itemBase, RoutedEventArgs e)
        {
            App.LiveGuide.Select(2, 1, 1, 0, 1, 0, "Remove", "");
            DupItem dupItem = null;
            int iRemoveICount = -1;
            DependencyObject d = e.OriginalSource as DependencyObject;
            if (d != null)
            {
                ListBox listbox = d.TryFindSelfOrAncestor<ListBox>();
                if (listbox != null)
                {
                    dupItem = listbox.DataContext as DupItem;
                    iRemoveICount = CheckIfGroupAllDeleted(itemBase, dupItem) == true ? 1 : 0; //1->all remove to 0:not
                }
            }
            if (itemBase != null && iRemoveICount <= 0)
            {
                Helper.Counter.Instance.Add("itemChangedCount");

                itemBase.IsDelete = true;
                Duplicate.UpdateSummaryInfo();
                if (dupItem != null)
                {
                    // Besides the item's own group, every group containing an item whose
                    // DupFolderItem is this group is recounted, so folder-group counts stay in
                    // step.
                    dupItem.UpdateCount();

                    //查找里面Item为dupFolder的情况
                    foreach (var iItem in this.Duplicate.Items)
                    {
                        if (iItem.Items.Any(item => item.DupFolderItem == dupItem))
                        {
                            iItem.UpdateCount();
                        }
                    }
                }
            }
            else
            {
                var mainWindow = (System.Windows.Application.Current != null) ? (System.Windows.Application.Current.MainWindow) : null;
                if (mainWindow != null)
                {
                    string message = string.Empty;
                    if ((itemBase as FileItem) != null)
                    {
                        if (iRemoveICount == 1)
                        {
                            message = Strings.IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1;
                        }
                        else if (iRemoveICount == 2)
                        {
                            message = Strings.IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1;   //处理相似图片编辑后只剩一张图片
                        }
                    }
                    else
                    {
                        message = Strings.IDS_ALL_MARKED_FOLDER_REMOVE_MESSAGE1;
                    }
                    // This action is passed to the message box. It switches to "Exact.Exact", lets
                    // one bring-into-view through, clears all selections, selects the displayed
                    // item of a similar entry and scrolls to its group. That work is queued so it
                    // runs after the mode switch has rebuilt the list.
                    Action cancelAction = () =>
                        {
                            ViewMode = "Exact.Exact";
                            isLinkButtonClicked = true;
                            Locator.UIDispatcher.BeginInvoke(new Action(() =>
                            {
                                try
                                {
                                    this.duplicate.Items.ForEach((i) => i.Items.ForEach((j) => j.IsItemSelected = false));

                                    var similarFileItem = itemBase as SimilarFileItem;
                                    if (similarFileItem != null)
                                    {
                                        similarFileItem.ItemToDisplay.IsItemSelected = true;
                                    }
                                    dupListBox.ScrollIntoView(itemBase.SuperGroup);
                                }
                                catch (Exception exception)
                                {
                                    MHStackTrace.Instance.Trace(exception);
                                }
                            }));
                        };

                    // The dialog appears only while the setting is on. When the setting is off,
                    // the last unmarked item is marked without asking.
                    if (Settings.Default.IsShowAllFileRemoveMessageDialog)
                    {
                        Func<bool> func = () => !Settings.Default.IsShowAllFileRemoveMessageDialog;
                        Action<bool> action = (value) => Settings.Default.IsShowAllFileRemoveMessageDialog = !value;
                        var neverShowAgain = new NeverShowAgain(func, action);
                        if (UXMessageBox.Show(neverShowAgain, message, cancelAction, mainWindow, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }
                    Ellemex.Duplicate.Helper.Counter.Instance.Add("itemChangedCount");
                    itemBase.IsDelete = true;
                    Duplicate.UpdateSummaryInfo();

                    if (dupItem != null)
                    {
                        dupItem.UpdateCount();

                        //查找里面Item为dupFolder的情况
                        foreach (var iItem in this.Duplicate.Items)
                        {
                            if (iItem.Items.Any(item => item.DupFolderItem == dupItem))
                            {
                                iItem.UpdateCount();
                            }
                        }
                    }
                }
            }
        }

        private void keepButton_Click(object sender, RoutedEventArgs e)
        {
            Button keepButton = sender as Button;
            if (keepButton != null)
            {
                ItemBase itemBase = null;
                itemBase = keepButton.DataContext as ItemBase;
                Keep(itemBase, e);
            }
        }

        /// <summary>
        /// Clears the remove mark without any confirmation, then updates the same group and
        /// folder-group counts as Delete.
        /// </summary>
        public void Keep(ItemBase itemBase, RoutedEventArgs e)
        {
            App.LiveGuide.Select(2, 1, 1, 0, 1, 0, "Keep", "");
            DupItem dupItem = null;
            DependencyObject d = e.OriginalSource as DependencyObject;
            if (d != null)
            {
                ListBox listbox = d.TryFindSelfOrAncestor<ListBox>();
                if (listbox != null)
                {
                    dupItem = listbox.DataContext as DupItem;
                }
            }
            if (itemBase != null)
            {
                Helper.Counter.Instance.Add("itemChangedCount");

                itemBase.IsDelete = false;
                Duplicate.UpdateSummaryInfo();

                if (dupItem != null)
                {
                    dupItem.UpdateCount();

                    //查找里面Item为dupFolder的情况
                    foreach (var iItem in this.Duplicate.Items)
                    {
                        if (iItem.Items.Any(item => item.DupFolderItem == dupItem))
                        {
                            iItem.UpdateCount();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each inner item list forwards its wheel input through List_PreviewMouseWheel;
        /// itemListBox_Unloaded removes the handler again.
        /// </summary>
        private void itemListBox_Loaded(object sender, RoutedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            if (listBox != null)
            {
                listBox.PreviewMouseWheel += this.List_PreviewMouseWheel;
            }
        }

        /// <summary>
        /// Raises a MouseWheel event with the same delta, with the inner ListBox as source, so
        /// MouseWheel handlers on it and its ancestors receive the wheel. The preview event itself
        /// is not marked handled.
        /// </summary>
        private void List_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs evt = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            evt.RoutedEvent = Panel.MouseWheelEvent;
            evt.Source = sender;

            ListBox panelParent = sender as ListBox;
            if (panelParent != null)
            {
                panelParent.RaiseEvent(evt);
            }
        }

        private void itemListBox_Unloaded(object sender, RoutedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            if (listBox != null)
            {
                listBox.PreviewMouseWheel -= List_PreviewMouseWheel;
            }
        }

        /// <summary>
        /// A group without any FileItem opens the folder detail view; any group holding a file
        /// opens the similar detail view.
        /// </summary>
        private void btn_detail_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button != null)
            {
                var dupItem = button.DataContext as DupItem;
                if (dupItem.Items.OfType<FileItem>().Count() == 0)
                {
                    Locator.setMainView(new FolderDetailView(dupItem, this.Duplicate));
                }
                else
                {
                    Locator.setMainView(new SimilarDetailView(dupItem));
                }
            }
        }

        #endregion

        /// <summary>
        /// All Selected and Deselected Handlers.
        /// In single view.
        /// </summary>
        public ObservableCollection<ItemBase> ItemsSequence
        {
            get
            {
                return itemsSequence;
            }
        }
        /// <summary>
        /// Selected items are returned in itemsSequence order, so FirstOrDefault is the earliest
        /// selected item in display order.
        /// </summary>
        private List<ItemBase> GetSelectedItems()
        {
            return itemsSequence.Where(i => i.IsItemSelected == true).ToList();
        }

        /// <summary>
        /// isKeep true clears IsDelete and false sets it. Items in duplicate-folder mode are
        /// skipped. Only real changes are counted in itemChangedCount, and the owning DupFolderItem
        /// is recounted. An exception is traced and stops processing of the remaining items.
        /// </summary>
        private void SetKeepItems(List<ItemBase> selectItems, bool isKeep)
        {
            try
            {
                foreach (ItemBase item in selectItems)
                {
                    //DupFolderItem的更改不会引起currentValue变化，判断currentValue不会获得正确结果
                    //会遗漏DupFolderItem的count更新
                    if (item == null || !item.IsInDuplicateFolderMode)
                    {
                        if (item.IsDelete != !isKeep)
                        {
                            Helper.Counter.Instance.Add("itemChangedCount");
                            item.IsDelete = !isKeep;
                            if (item.DupFolderItem != null)
                            {
                                item.DupFolderItem.UpdateCount();
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
        }

        /// <summary>
        /// Selects indices start to end inclusive and deselects every other index. Example: start
        /// 2, end 4 in six items selects 2, 3 and 4. If the anchor is not in the sequence, IndexOf
        /// gives -1 and the range then starts at 0.
        /// </summary>
        private void SetItemSelected(int start, int end, bool isSelect)
        {
            try
            {
                for (int i = 0; i < itemsSequence.Count; i++)
                {
                    if (i >= start && i <= end)
                    {
                        itemsSequence[i].IsItemSelected = isSelect;
                    }
                    else
                    {
                        itemsSequence[i].IsItemSelected = false;
                    }
                }
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
        }

        private void itemListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Jumps from a file in a similar group to its duplicate folder: clears every selection,
        /// selects the folder and switches to "Exact.Exact". Both flags are set so that one
        /// bring-into-view and one plain mouse-up are let through. The scroll is queued so it runs
        /// after the mode switch.
        /// </summary>
        public void folderInSimilarLinkButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                ItemBase itemBase = button.DataContext as ItemBase;
                if (itemBase.IsInDuplicateFolder)
                {
                    this.duplicate.Items.ForEach((i) => i.Items.ForEach((j) => j.IsItemSelected = false));

                    Console.WriteLine(itemBase.DuplicateFolder.Path);

                    itemBase.DuplicateFolder.IsItemSelected = true;
                }

                ViewMode = "Exact.Exact";
                isLinkButtonClicked = true;
                isSimilarLinkButtonClicked = true;
                if (itemBase.IsInDuplicateFolder && itemBase.DuplicateFolder != null)//点击之后是FolderSimilarMode，不用useSuperGroup方式找到dupItem， 使用DuplicateFolder自己的SuperGroup找
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        dupListBox.ScrollIntoView(itemBase.DuplicateFolder.SuperGroup);
                    }));
                }
                else
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        dupListBox.ScrollIntoView(itemBase.SuperGroup);
                    }));
                }
                // Marking the preview event handled keeps the enclosing list item from also
                // processing this mouse press.
                e.Handled = true;    
            }
        }

        /// <summary>
        /// Lets the next RequestBringIntoView on dupListBox through once;
        /// dupListBox_RequestBringIntoView clears it again.
        /// </summary>
        private bool isLinkButtonClicked = false;
        /// <summary>
        /// Makes the next ListItem_MouseLeftButtonUp only ensure that its item is selected, without
        /// clearing other selections or moving the anchor.
        /// </summary>
        private bool isSimilarLinkButtonClicked = false;

        /// <summary>
        /// Selects and scrolls to the group holding the item's DuplicateFolder. It does nothing
        /// when no group contains that folder. Only items in the current sequence are deselected
        /// first.
        /// </summary>
        public void folderLinkButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                ItemBase itemBase = button.DataContext as ItemBase;
                DupItem findItem = null;
                foreach (var item in duplicate.Items)
                {
                    if (item.Items.Contains(itemBase.DuplicateFolder))
                    {
                        findItem = item;
                        break;
                    }
                }
                if (findItem == null)
                {
                    return;
                }

                isLinkButtonClicked = true;
                itemsSequence.ForEach(i => i.IsItemSelected = false);
                itemBase.DuplicateFolder.IsItemSelected = true;

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    dupListBox.ScrollIntoView(findItem);
                }));

                e.Handled = true;    
            }
        }

        /// <summary>
        /// Scrolls a fixed 251 units per wheel event, whatever the delta size, and clamps the
        /// result at 0 and at ExtentHeight. Example: offset 100 and delta +120 give -151, clamped
        /// to 0. The command is routed from the original source, so its nearest ScrollViewer acts
        /// on it.
        /// </summary>
        private void itemListBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var ss = e.OriginalSource as DependencyObject;
            if (ss != null)
            {
                double offset = 0;
                ScrollViewer scrollViewer = ss.TryFindSelfOrAncestor<ScrollViewer>();
                if (scrollViewer != null)
                {
                    if (e.Delta < 0)
                    {
                        offset = scrollViewer.VerticalOffset + 251;
                    }
                    else if (e.Delta > 0)
                    {
                        offset = scrollViewer.VerticalOffset - 251;
                    }
                    if (offset < 0)
                    {
                        offset = 0;
                    }
                    else if (offset > scrollViewer.ExtentHeight)
                    {
                        offset = scrollViewer.ExtentHeight;
                    }
                }

                // A delta of 0 scrolls nothing, but the event is still marked handled.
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

        /// <summary>
        /// Uses the same 251-unit step, but only when the wheel is over dupListBox itself or over
        /// no ListBox at all. Over an inner item list the event is left for that list's own
        /// handlers.
        /// </summary>
        private void dupListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            //处理 dupListBox 滚动
            var ss = e.OriginalSource as DependencyObject;
            if (ss != null)
            {
                double offset = 0;
                ScrollViewer scrollViewer = ss.TryFindSelfOrAncestor<ScrollViewer>();
                if (scrollViewer != null)
                {
                    if (e.Delta < 0)
                    {
                        offset = scrollViewer.VerticalOffset + 251;
                    }
                    else if (e.Delta > 0)
                    {
                        offset = scrollViewer.VerticalOffset - 251;
                    }
                    if (offset < 0)
                    {
                        offset = 0;
                    }
                    else if (offset > scrollViewer.ExtentHeight)
                    {
                        offset = scrollViewer.ExtentHeight;
                    }
                }
                var listBoxParent = ss.TryFindSelfOrAncestor<ListBox>();
                if (listBoxParent == null || listBoxParent == dupListBox)
                {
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
        }

        /// <summary>
        /// Blocks automatic bring-into-view on the group list, so focus or selection changes do not
        /// jump the scroll position. Exactly one request is let through after a link click.
        /// </summary>
        public void dupListBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (isLinkButtonClicked)
            {
                isLinkButtonClicked = false;
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Opens the double-clicked group. Folder groups open the folder detail view. Similar
        /// groups preview the non-deleted sub items of a merged entry, or open the file in the
        /// shell. Plain file groups preview all of the group's items. Clicks on buttons are
        /// ignored, and missing files show the offline message.
        /// </summary>
        public void ListItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Example: a double click 300 ms after Loaded is ignored. Either way the watch stops
            // here, so later double clicks are not timed until the next Loaded.
            if (loadedwatch.IsRunning)
            {
                var elaspedmillisecs = loadedwatch.ElapsedMilliseconds;
                loadedwatch.Stop();
                if (elaspedmillisecs < 500)
                {
                    return;
                }
            }

            var ss = e.OriginalSource as FrameworkElement;
            if (ss == null || ss.TryFindAncestor<System.Windows.Controls.Button>() != null)
            {
                return;
            }

            var listBox = ss.TryFindAncestor<ListBox>();
            if (listBox != null)
            {
                var dupItem = listBox.DataContext as DupItem;
                if (dupItem.Items.OfType<FolderItem>() != null && dupItem.Items.OfType<FolderItem>().Count() != 0)
                {
                    Locator.setMainView(new FolderDetailView(dupItem, this.Duplicate));
                    return;
                }
                if (dupItem.Items.OfType<SimilarFileItem>() != null && dupItem.Items.OfType<SimilarFileItem>().Count() != 0)
                {
                    if (!File.Exists(dupItem.SelectedItem.Path))
                    {
                        UXMessageBox.Show(Strings.IDS_OFFLINE_MESSAGE);
                        return;
                    }

                    // When the selected item is not a SimilarFileItem, the code falls through to
                    // the plain FileItem path and previews only that file.
                    var item = dupItem.SelectedItem as SimilarFileItem;

                    if (item != null)
                    {
                        //ImagePreviewView part
                        if (item.Path.IsImageFile())
                        {
                            Locator.setMainView(new ImagePreviewView(item.ItemToDisplay, new ListCollectionView(item.SubItems.Where(i => !i.IsDeleted).ToList()), dupItem));
                        }
                        else
                        {
                            System.Diagnostics.Process.Start(new ProcessStartInfo(item.Path) { UseShellExecute = true });
                        }
                        return;
                    }
                    var file = (FileItem)dupItem.SelectedItem;
                    //ImagePreviewView part
                    if (file.Path.IsImageFile())
                    {
                        Locator.setMainView(new ImagePreviewView(file, new ListCollectionView(new List<FileItem> { file }), dupItem));
                    }
                    else
                    {
                        System.Diagnostics.Process.Start(new ProcessStartInfo(file.Path) { UseShellExecute = true });
                    }
                    return;
                }
                if (dupItem.Items.OfType<FileItem>() != null && dupItem.Items.OfType<FileItem>().Count() != 0)
                {
                    if (!File.Exists(dupItem.SelectedItem.Path))
                    {
                        UXMessageBox.Show(Strings.IDS_OFFLINE_MESSAGE);
                        return;
                    }

                    if (dupItem.SelectedItem.Path.IsImageFile())
                    {
                        Locator.setMainView(new ImagePreviewView((FileItem)dupItem.SelectedItem, new ListCollectionView(dupItem.Items), dupItem));
                    }
                    else
                    {
                        System.Diagnostics.Process.Start(new ProcessStartInfo(dupItem.SelectedItem.Path) { UseShellExecute = true });
                    }
                }
            }
        }

        /// <summary>
        /// Plain click: selects only this item across all groups and sets the anchor. Ctrl: toggles
        /// this item and sets the anchor. Shift: selects from the anchor to this item in
        /// itemsSequence, clearing everything else, without moving the anchor. Example: anchor at
        /// index 5, click at index 2 selects 2 through 5.
        /// </summary>
        public void ListItem_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (this.isSimilarLinkButtonClicked)
            {
                this.isSimilarLinkButtonClicked = false;
                var item = sender as ListBoxItem;
                if (item != null)
                {
                    var itemBase = item.DataContext as ItemBase;
                    if (itemBase != null && !itemBase.IsItemSelected)
                    {
                        itemBase.IsItemSelected = true;
                    }
                }
                return;
            }
            var listItem = sender as ListBoxItem;
            if (listItem == null)
            {
                return;
            }
            var thisItem = listItem.DataContext as ItemBase;
            if (thisItem == null)
            {
                return;
            }
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                lastSelectedItem = thisItem;
                thisItem.IsItemSelected = !thisItem.IsItemSelected;
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                int startIndex = itemsSequence.IndexOf(lastSelectedItem);
                int endIndex = itemsSequence.IndexOf(thisItem);
                int start = startIndex < endIndex ? startIndex : endIndex;
                int end = startIndex >= endIndex ? startIndex : endIndex;
                SetItemSelected(start, end, true);
            }
            else
            {
                this.duplicate.Items.ForEach((i) => i.Items.ForEach((j) => j.IsItemSelected = false));
                thisItem.IsItemSelected = true;
                lastSelectedItem = thisItem;
            }
        }

        /// <summary>
        /// Right-clicking an already selected item keeps the current multi-selection, so the
        /// context menu acts on all of it. Otherwise it selects only this item and makes it the
        /// anchor.
        /// </summary>
        public void ListItem_MouseRightButtonUp(object sender, RoutedEventArgs e)
        {
            var listItem = sender as ListBoxItem;
            if (listItem == null)
            {
                return;
            }
            var thisItem = listItem.DataContext as ItemBase;
            if (thisItem == null)
            {
                return;
            }
            if (thisItem.IsItemSelected)
            {
                return;
            }

            this.duplicate.Items.ForEach((i) => i.Items.ForEach((j) => j.IsItemSelected = false));
            thisItem.IsItemSelected = true;
            lastSelectedItem = thisItem;
        }

        /// <summary>
        /// Selects only the items of the current mode, since itemsSequence holds just those.
        /// </summary>
        public ICommand SelectAll
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = (parameter) =>
                    {
                        itemsSequence.ForEach((i) => i.IsItemSelected = true);
                    }
                };
            }
        }

        #region 增加type菜单点击事件
        /// <summary>
        /// Looks up the similarity combo box by its registered key and opens its drop-down only
        /// when it is found and enabled.
        /// </summary>
        public ICommand OpenSimilarity
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = (parameter) =>
                    {
                        var similarSettingCombox = ControlFinder.Instance.GetControl("SimilarUpdateSimilarityCombox.ShowSimilarUpdateSimilarityCombox") as SimilarUpdateSimilarityCombox;
                        if (similarSettingCombox != null && similarSettingCombox.IsEnable)
                        {
                            similarSettingCombox.OpenDropDown();
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Returns true if, in any group holding a selected item, every unmarked item is itself
        /// selected (and, in duplicate-folder mode, its folder is selected too); such a group would
        /// lose all kept items. A group already fully marked gives false. Example: a1 marked and a2
        /// selected but unmarked gives true.
        /// </summary>
        private bool CheckIfGroupAllDeleted()
        {
            var dupToBeDeleted = new List<DupItem>();
            bool isGroupAllDeleted = false;
            foreach (var dupItem in this.Duplicate.Items)
            {
                if (dupItem.Items.Any(i => i.IsItemSelected))
                {
                    dupToBeDeleted.Add(dupItem);
                }
            }

            foreach (var dupItem in dupToBeDeleted)
            {
                if (isGroupAllDeleted)
                {
                    break;
                }

                //初始化为True
                isGroupAllDeleted = true;
                if (dupItem.Items.All(item => item.IsDelete))
                {
                    //如果该组全部文件都已经被删除，则进入该条件，将isGroupAllDeleted设为false。多选文件组情况下，仍然会弹出全部删除的message，相应的isGroupAllDeleted设置为false
                    isGroupAllDeleted = false;
                }
                else
                {
                    foreach (var itemBase in dupItem.Items)
                    {
                        if (itemBase.IsDelete)
                        {
                            continue;
                        }
                        else if (itemBase.IsInDuplicateFolderMode && itemBase.DuplicateFolder.IsItemSelected == false)
                        {
                            //注意：取消点击文件组的文件夹文件，此文件夹为被取消为选中状态，此时文件组不是被全部删除的,isGroupAllDeleted设为false。
                            //点击取消文件夹文件组，此文件夹为被取消为选中状态，此时文件组不是被全部删除的,isGroupAllDeleted设为false。
                            isGroupAllDeleted = false;
                        }
                        else if (itemBase.IsItemSelected == false)
                        {
                            isGroupAllDeleted = false;
                        }
                    }
                }
            }
            return isGroupAllDeleted;
        }

        public bool IsShowSimilarSettingCombox { get { return true; } }

        public SimilarPopUpSettingViewModel SimilarPopUpSetting
        {
            get
            {
                return similarPopUpSettingViewModel;
            }
        }

        /// <summary>
        /// Menu flags
        /// </summary>
        public bool IsMultiSelected
        {
            // These flags count selections only within itemsSequence, so items selected in other
            // modes are ignored.
            get
            {
                return itemsSequence.Where(i => i.IsItemSelected == true).Count() > 1;
            }
        }

        public bool IsOneSelected
        {
            get
            {
                return itemsSequence.Where(i => i.IsItemSelected == true).Count() == 1;
            }
        }

        /// <summary>
        /// True when no item in the current sequence is marked for removal, including when the
        /// sequence is empty.
        /// </summary>
        public bool IsAllKeeped
        {
            get
            {
                foreach (var item in itemsSequence)
                {
                    if (item.IsDelete)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// context menu: mark all to remove
        /// </summary>
        public ICommand MarkAllToRemoveCommand
        {
            // Enabled only with exactly one selection in an exact mode. Items with
            // IsRecommendedDelete get IsDelete true; all other items in the sequence get IsDelete
            // false. Every group and the summary are then recounted.
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a => this.IsOneSelected && this.currentViewMode.StartsWith("Exact"),
                    ExecuteCallback = (parameter) =>
                    {
                        App.LiveGuide.Select(2, 1, 1, 0, 1, 0, "Remove", "");

                        var marked = this.itemsSequence.Where(i => i.IsRecommendedDelete).ToList();
                        var toDelete = this.itemsSequence.Where(i => !i.IsRecommendedDelete).ToList();
                        this.SetKeepItems(marked, false);
                        this.SetKeepItems(toDelete, true);
                        this.Duplicate.Items.ForEach(i => { if (i != null) { i.UpdateCount(); } });
                        this.Duplicate.UpdateSummaryInfo();
                    }
                };
            }
        }

        /// <summary>
        /// context menu: mark all to keep
        /// </summary>
        public ICommand MarkAllToKeepCommand
        {
            // Clears the remove mark on every item in the current sequence; items in
            // duplicate-folder mode are left as they are by SetKeepItems.
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a => this.IsOneSelected,
                    ExecuteCallback = (parameter) =>
                    {
                        App.LiveGuide.Select(2, 1, 1, 0, 1, 0, "Keep", "");

                        var itemList = this.itemsSequence.ToList();
                        this.SetKeepItems(itemList, true);
                        this.Duplicate.Items.ForEach(i => { if (i != null) { i.UpdateCount(); } });
                        this.Duplicate.UpdateSummaryInfo();
                    }
                };
            }
        }
        /// <summary>
        /// context menu: mark multi to keep
        /// </summary>
        public ICommand MarkToKeepCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a => this.IsMultiSelected,
                    ExecuteCallback = (parameter) =>
                    {
                        App.LiveGuide.Select(2, 1, 1, 0, 1, 0, "Keep", "");
                        var itemList = this.GetSelectedItems();
                        this.SetKeepItems(itemList, true);
                        this.Duplicate.Items.ForEach(i => { if (i != null) { i.UpdateCount(); } });
                        this.Duplicate.UpdateSummaryInfo();
                    }
                };
            }
        }
        /// <summary>
        /// context menu: mark multi to remove
        /// </summary>
        public ICommand MarkToRemoveCommand
        {
            // Before marking the selection, asks for confirmation when the setting is on and some
            // selected group would have no kept item left; any answer but Yes aborts.
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a => this.IsMultiSelected,
                    ExecuteCallback = (parameter) =>
                    {
                        App.LiveGuide.Select(2, 1, 1, 0, 1, 0, "Remove", "");

                        var itemList = this.GetSelectedItems();
                        if (Settings.Default.IsShowAllFileRemoveMessageDialog && CheckIfGroupAllDeleted())
                        {
                            var mainWindow = (System.Windows.Application.Current != null) ? (System.Windows.Application.Current.MainWindow) : null;
                            if (mainWindow != null)
                            {
                                Func<bool> func = () => !Settings.Default.IsShowAllFileRemoveMessageDialog;
                                Action<bool> action = (value) => Settings.Default.IsShowAllFileRemoveMessageDialog = !value;
                                var neverShowAgain = new NeverShowAgain(func, action);
                                string message = Strings.IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1;
                                if (UXMessageBox.Show(neverShowAgain, mainWindow, message, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                                {
                                    return;
                                }
                            }
                        }
                        this.SetKeepItems(itemList, false);
                        this.Duplicate.Items.ForEach(i => { if (i != null) { i.UpdateCount(); } });
                        this.Duplicate.UpdateSummaryInfo();
                    }
                };
            }
        }

        /// <summary>
        /// Opens Explorer on the path of the single selected item.
        /// </summary>
        public ICommand OpenInExplorerCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a => this.IsOneSelected,
                    ExecuteCallback = (parameter) =>
                    {
                        var itemList = this.GetSelectedItems();
                        if (itemList.Count == 1)
                        {
                            OpenFolderInExplorerHelper.OpenFolderInExplorer(itemList.FirstOrDefault().Path);
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Enabled for exactly one selected FileItem. It returns early when that item is already
        /// kept, so no change is counted.
        /// </summary>
        public ICommand MarkThisImageToKeepCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a =>
                    {
                        var selectedItems = this.itemsSequence.Where(i => i.IsItemSelected == true);
                        if (selectedItems.Count() == 1 && (selectedItems.FirstOrDefault() is FileItem))
                        {
                            return true;
                        }
                        return false;
                    },
                    ExecuteCallback = (parameter) =>
                    {
                        App.LiveGuide.Select(2, 1, 1, 0, 1, 0, "Keep", "");

                        var selectItem = this.GetSelectedItems().FirstOrDefault();
                        if (selectItem != null && !selectItem.IsDelete)
                        {
                            return;
                        }

                        this.SetKeepItems(new List<ItemBase>() { selectItem }, true);
                        this.Duplicate.Items.ForEach(i => { if (i != null) { i.UpdateCount(); } });
                        this.Duplicate.UpdateSummaryInfo();
                      
                    }
                };
            }
        }

        /// <summary>
        /// Enabled for exactly one selected FolderItem; keeps every selected item.
        /// </summary>
        public ICommand MarkThisFolderToKeepCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a =>
                    {
                        var selectedItems = this.itemsSequence.Where(i => i.IsItemSelected == true);
                        if (selectedItems.Count() == 1 && (selectedItems.FirstOrDefault() is FolderItem))
                        {
                            return true;
                        }
                        return false;
                    },
                    ExecuteCallback = (parameter) =>
                    {
                        App.LiveGuide.Select(2, 1, 1, 0, 1, 0, "Keep", "");

                        var selectItem = this.GetSelectedItems();
                        this.SetKeepItems(selectItem, true);
                        this.Duplicate.Items.ForEach(i => { if (i != null) { i.UpdateCount(); } });
                        this.Duplicate.UpdateSummaryInfo();
                    }
                };
            }
        }

        /// <summary>
        /// Finds the group holding the selected item among all groups of the duplicate and keeps
        /// all of its items.
        /// </summary>
        public ICommand MarkAllInThisGroupToKeepCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a => this.IsOneSelected,
                    ExecuteCallback = (parameter) =>
                    {
                        App.LiveGuide.Select(2, 1, 1, 0, 1, 0, "Keep", "");
                        var selectedItem = this.itemsSequence.Where(i => i.IsItemSelected == true).FirstOrDefault();
                        DupItem dupItem = null;

                        foreach (var item in duplicate.Items)
                        {
                            if (item.Items.Contains(selectedItem))
                            {
                                dupItem = item;
                                break;
                            }
                        }

                        if (dupItem != null)
                        {
                            this.SetKeepItems(dupItem.Items.ToList(), true);
                            this.Duplicate.Items.ForEach(i => { if (i != null) { i.UpdateCount(); } });
                            this.Duplicate.UpdateSummaryInfo();
                        }
                      
                    }
                };
            }
        }

        /// <summary>
        /// Returns early when the single selected file is already marked, and otherwise asks before
        /// marking it when that would leave a selected group with nothing kept.
        /// </summary>
        public ICommand MarkThisImageToRemoveCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a =>
                    {
                        var selectedItems = this.itemsSequence.Where(i => i.IsItemSelected == true);
                        if (selectedItems.Count() == 1 && (selectedItems.FirstOrDefault() is FileItem))
                        {
                            return true;
                        }
                        return false;
                    },
                    ExecuteCallback = (parameter) =>
                    {
                        App.LiveGuide.Select(2, 1, 1, 0, 1, 0, "Remove", "");
                        var selectItem = this.GetSelectedItems().FirstOrDefault();
                        if (selectItem != null && selectItem.IsDelete)
                        {
                            return;
                        }
                        if (Settings.Default.IsShowAllFileRemoveMessageDialog && CheckIfGroupAllDeleted())
                        {
                            var mainWindow = (System.Windows.Application.Current != null) ? (System.Windows.Application.Current.MainWindow) : null;
                            if (mainWindow != null)
                            {
                                Func<bool> func = () => !Settings.Default.IsShowAllFileRemoveMessageDialog;
                                Action<bool> action = (value) => Settings.Default.IsShowAllFileRemoveMessageDialog = !value;
                                var neverShowAgain = new NeverShowAgain(func, action);
                                string message = Strings.IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1;
                                if (UXMessageBox.Show(neverShowAgain, mainWindow, message, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                                {
                                    return;
                                }
                            }
                        }

                        this.SetKeepItems(new List<ItemBase>() { selectItem }, false);
                        this.Duplicate.Items.ForEach(i => { if (i != null) { i.UpdateCount(); } });
                        this.Duplicate.UpdateSummaryInfo();
                    }
                };
            }
        }

        /// <summary>
        /// Uses the same confirmation check as the other remove commands, but checks before reading
        /// the selection; then marks every selected item.
        /// </summary>
        public ICommand MarkThisFolderToRemoveCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a =>
                    {
                        var selectedItems = this.itemsSequence.Where(i => i.IsItemSelected == true);
                        if (selectedItems.Count() == 1 && (selectedItems.FirstOrDefault() is FolderItem))
                        {
                            return true;
                        }
                        return false;
                    },
                    ExecuteCallback = (parameter) =>
                    {
                        App.LiveGuide.Select(2, 1, 1, 0, 1, 0, "Remove", "");
                        if (Settings.Default.IsShowAllFileRemoveMessageDialog && CheckIfGroupAllDeleted())
                        {
                            var mainWindow = (System.Windows.Application.Current != null) ? (System.Windows.Application.Current.MainWindow) : null;
                            if (mainWindow != null)
                            {
                                Func<bool> func = () => !Settings.Default.IsShowAllFileRemoveMessageDialog;
                                Action<bool> action = (value) => Settings.Default.IsShowAllFileRemoveMessageDialog = !value;
                                var neverShowAgain = new NeverShowAgain(func, action);
                                string message = Strings.IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1;
                                if (UXMessageBox.Show(neverShowAgain, mainWindow, message, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                                {
                                    return;
                                }
                            }
                        }
                        var selectItem = this.GetSelectedItems();
                        this.SetKeepItems(selectItem, false);
                        this.Duplicate.Items.ForEach(i => { if (i != null) { i.UpdateCount(); } });
                        this.Duplicate.UpdateSummaryInfo();
                    }
                };
            }
        }

        /// <summary>
        /// 设置组
        /// </summary>
        /// <returns></returns>
        private bool CheckIfGroupAllDeletedBySetGroupToDelete()
        {
            DupItem dupItem = null;
            foreach (DupItem _dupItem in this.Duplicate.Items)
            {
                if (_dupItem.Items.Any(i => i.IsItemSelected == true))
                {
                    dupItem = _dupItem;
                    break;
                }
            }

            if (dupItem == null)
            {
                return false;
            }

            //改变文件组中的文件，将要导致文件组全部文件都被mark to remove，修改isGroupAllDeleted为True。否则为false。
            if (dupItem.Items.All(item => item.IsDelete))
            {
                return false;
            }

            bool isGroupAllDeleted = true;
            foreach (var itemBase in dupItem.Items)
            {
                if (itemBase.IsDelete)
                {
                    continue;
                }
                else if (itemBase.IsInDuplicateFolderMode && itemBase.DuplicateFolder.IsItemSelected == false)
                {
                    isGroupAllDeleted = false;
                    break;
                }

            }
            return isGroupAllDeleted;
        }

        /// <summary>
        /// Enabled with exactly one selection. After the optional confirmation, it marks every item
        /// of the group containing that selection for removal.
        /// </summary>
        public ICommand MarkAllInThisGroupToRemoveCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a =>
                    {
                        var selectedItems = this.itemsSequence.Where(i => i.IsItemSelected == true);
                        if (selectedItems.Count() == 1)
                        {
                            return true;
                        }
                        return false;
                    },
                    ExecuteCallback = (parameter) =>
                    {
                        App.LiveGuide.Select(2, 1, 1, 0, 1, 0, "Remove", "");
                        if (Settings.Default.IsShowAllFileRemoveMessageDialog && CheckIfGroupAllDeletedBySetGroupToDelete())
                        {
                            var mainWindow = (System.Windows.Application.Current != null) ? (System.Windows.Application.Current.MainWindow) : null;
                            if (mainWindow != null)
                            {
                                Func<bool> func = () => !Settings.Default.IsShowAllFileRemoveMessageDialog;
                                Action<bool> action = (value) => Settings.Default.IsShowAllFileRemoveMessageDialog = !value;
                                var neverShowAgain = new NeverShowAgain(func, action);
                                string message = Strings.IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1;
                                if (UXMessageBox.Show(neverShowAgain, mainWindow, message, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                                {
                                    return;
                                }
                            }
                        }
                        var selectedItem = this.itemsSequence.Where(i => i.IsItemSelected == true).FirstOrDefault();
                        DupItem dupItem = null;

                        foreach (var item in duplicate.Items)
                        {
                            if (item.Items.Contains(selectedItem))
                            {
                                dupItem = item;
                                break;
                            }
                        }

                        if (dupItem != null)
                        {
                            this.SetKeepItems(dupItem.Items.ToList(), false);
                            this.Duplicate.Items.ForEach(i => { if (i != null) { i.UpdateCount(); } });
                            this.Duplicate.UpdateSummaryInfo();
                        }                     
                    }
                };
            }
        }

        /// <summary>
        /// Selects every item of the current sequence, but is enabled only while exactly one is
        /// selected.
        /// </summary>
        public ICommand MarkAllSelectedCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a => this.IsOneSelected,
                    ExecuteCallback = (parameter) =>
                    {
                        this.itemsSequence.ForEach((i) => i.IsItemSelected = true);
                    }
                };
            }
        }

        /// <summary>
        /// Enabled only when the selection lies in a single group, contains no folder and is
        /// exactly one item. Image paths open the preview over the whole group; other paths open in
        /// the shell; a missing file shows the offline message.
        /// </summary>
        public ICommand ImagePreviewCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a =>
                    {
                        var dupItems = new List<DupItem>();
                        foreach (var item in this.duplicate.Items)
                        {
                            if (item.Items.Any(i => i.IsItemSelected == true))
                            {
                                dupItems.Add(item);
                            }
                        }
                        if (dupItems.Count > 1)
                        {
                            return false;
                        }
                        if (this.GetSelectedItems().Any(item => item as FolderItem != null))
                        {
                            return false;
                        }
                        return this.IsOneSelected;
                    },
                    ExecuteCallback = (parameter) =>
                    {
                        var list = this.GetSelectedItems();
                        var dupItem = this.duplicate.Items.FirstOrDefault(dup => dup.Items.Any(item => item.IsItemSelected == true));
                        if (dupItem.Items.ElementAt(0) as FolderItem != null)
                        {
                            return;
                        }

                        if (!File.Exists(list.First().Path))
                        {
                            UXMessageBox.Show(Strings.IDS_OFFLINE_MESSAGE);
                            return;
                        }

                        if (list.First().Path.IsImageFile())
                        {
                            if (list.Count > 1)
                            {
                                Locator.setMainView(new ImagePreviewView((FileItem)list.First(), new ListCollectionView(list), dupItem));
                            }
                            else
                            {
                                Locator.setMainView(new ImagePreviewView((FileItem)list.First(), new ListCollectionView(dupItem.Items), dupItem));
                            }
                        }
                        else
                        {
                            System.Diagnostics.Process.Start(new ProcessStartInfo(list.First().Path) { UseShellExecute = true });
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Same test as IsOneSelected: exactly one selected item in the current sequence.
        /// </summary>
        public bool IsInExplorerCommandEnable
        {
            get { return this.itemsSequence.Where(i => i.IsItemSelected == true).Count() == 1; }
        }

        #endregion

        #region ViewMode
        /// <summary>
        /// Setting it runs ViewMode_Changed only when the value actually differs, because WPF skips
        /// the callback for equal values.
        /// </summary>
        public string ViewMode
        {
            get { return (string)GetValue(ViewModeProperty); }
            private set { SetValue(ViewModeProperty, value); }
        }

        public ObservableCollection<ListViewSort> ListViewSorts
        {
            get { return (ObservableCollection<ListViewSort>)GetValue(ListViewSortsProperty); }
            set { SetValue(ListViewSortsProperty, value); }
        }

        public static readonly DependencyProperty ListViewSortsProperty =
            DependencyProperty.Register("ListViewSorts", typeof(ObservableCollection<ListViewSort>), typeof(SimilarView));

        public DisplayType DisplayType
        {
            get { return (DisplayType)GetValue(DisplayTypeProperty); }
            set { SetValue(DisplayTypeProperty, value); }
        }

        public static readonly DependencyProperty DisplayTypeProperty =
            DependencyProperty.Register("DisplayType", typeof(DisplayType), typeof(SimilarView), new UIPropertyMetadata(DisplayType.Thumbnail));

        /// <summary>
        /// The callback forwards old and new values, but ViewMode_Changed saves the scroll offset
        /// under currentViewMode instead of the old value.
        /// </summary>
        public static readonly DependencyProperty ViewModeProperty =
            DependencyProperty.Register("ViewMode", typeof(string), typeof(SimilarView), new PropertyMetadata(null, (sender, e) =>
            {
                ((SimilarView)sender).ViewMode_Changed((string)e.OldValue, (string)e.NewValue);
            }));


        /// <summary>
        /// Setting it runs SimilerSubViewMode_Changed only when the value differs; ViewMode_Changed
        /// also calls that method directly.
        /// </summary>
        public string SimilarSubViewMode
        {
            get { return (string)GetValue(SimilarSubViewModeProperty); }
            private set { SetValue(SimilarSubViewModeProperty, value); }
        }

        public static readonly DependencyProperty SimilarSubViewModeProperty =
            DependencyProperty.Register("SimilarSubViewMode", typeof(string), typeof(SimilarView), new PropertyMetadata(null, (sender, e) =>
            {
                var similarView = (SimilarView)sender;
                similarView.SimilerSubViewMode_Changed((string)e.OldValue, (string)e.NewValue);
            }));
        /// <summary>
        /// Mirrors "no similar scan running" at the last refresh. Loaded compares it with the
        /// scanner to decide whether a full reset is needed.
        /// </summary>
        public bool IsSimilarScaningFinished
        {
            get { return (bool)GetValue(IsSimilarScaningFinishedProperty); }
            set { SetValue(IsSimilarScaningFinishedProperty, value); }
        }
        public static readonly DependencyProperty IsSimilarScaningFinishedProperty =
            DependencyProperty.Register("IsSimilarScaningFinished", typeof(bool), typeof(SimilarView), new UIPropertyMetadata(false));

        /// <summary>
        /// While true the scanning placeholder is shown; it is set in Similar mode before the scan
        /// finishes and cleared in exact modes or when the scan ends.
        /// </summary>
        public bool DisplaySimilarScaningView
        {
            get { return (bool)GetValue(DisplaySimilarScaningViewProperty); }
            set { SetValue(DisplaySimilarScaningViewProperty, value); }
        }

        public static readonly DependencyProperty DisplaySimilarScaningViewProperty =
            DependencyProperty.Register("DisplaySimilarScaningView", typeof(bool), typeof(SimilarView), new UIPropertyMetadata(false));

        //显示Similar Scanning Panel
        public bool IsShowSimilarScanningProgress
        {
            get
            {
                return (bool)GetValue(IsShowSimilarScanningProgressProperty);
            }
            set
            {
                SetValue(IsShowSimilarScanningProgressProperty, value);
            }
        }

        public static readonly DependencyProperty IsShowSimilarScanningProgressProperty =
            DependencyProperty.Register("IsShowSimilarScanningProgress", typeof(bool), typeof(SimilarView), new UIPropertyMetadata(true));

        /// <summary>
        /// Star-sized in Similar mode and 0 in the exact modes. ViewMode_Changed also uses it to
        /// show the resolution column only when it is wider than 0.
        /// </summary>
        public GridLength SimilarGridSize
        {
            get
            {
                return (GridLength)GetValue(SimilarGridSizeProperty);
            }
            set
            {
                SetValue(SimilarGridSizeProperty, value);
            }
        }

        public static readonly DependencyProperty SimilarGridSizeProperty =
            DependencyProperty.Register("SimilarGridSize", typeof(GridLength), typeof(SimilarView));
        #endregion

        #region CurrentItems

        /// <summary>
        /// Replaced by UpdateDataList on each mode change, and taken from the per-mode cache when
        /// one exists.
        /// </summary>
        public ObservableCollection<SimilarDupItem> CurrentItems
        {
            get { return (ObservableCollection<SimilarDupItem>)GetValue(CurrentItemsProperty); }
            set { SetValue(CurrentItemsProperty, value); }
        }

        public static readonly DependencyProperty CurrentItemsProperty =
            DependencyProperty.Register("CurrentItems", typeof(ObservableCollection<SimilarDupItem>), typeof(SimilarView), new PropertyMetadata(null, (sender, e) =>
            {
                var similarView = (SimilarView)sender;
                similarView.CurrentViewModel_Changed();
            }));

        private void CurrentViewModel_Changed()
        {
        }

        /// <summary>
        /// Text shown when the current list is empty, set by SetExactEmptyString or
        /// SetSimilarEmptyString.
        /// </summary>
        public string EmptyString
        {
            get { return (string)GetValue(EmptyStringProperty); }
            set { SetValue(EmptyStringProperty, value); }
        }

        public static readonly DependencyProperty EmptyStringProperty =
            DependencyProperty.Register("EmptyString", typeof(string), typeof(SimilarView), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Extra heading shown while similar detection runs; SetSimilarEmptyString clears it first
        /// each time.
        /// </summary>
        public string DetectingString
        {
            get { return (string)GetValue(DetectingStringProperty); }
            set { SetValue(DetectingStringProperty, value); }
        }

        public static readonly DependencyProperty DetectingStringProperty =
            DependencyProperty.Register("DetectingString", typeof(string), typeof(SimilarView), new PropertyMetadata(string.Empty));

        #endregion

        #region DetailViewItemMenuItemString MarkKeepMenuItemString MarkRemoveMenuItemString
        /// <summary>
        /// Context-menu labels for preview, keep and remove. ViewMode_Changed picks the image,
        /// audio or video variant.
        /// </summary>
        public string ViewItemMenuItemString
        {
            get { return (string)GetValue(ViewItemMenuItemStringProperty); }
            set { SetValue(ViewItemMenuItemStringProperty, value); }
        }
        public string MarkKeepMenuItemString
        {
            get { return (string)GetValue(MarkKeepMenuItemStringProperty); }
            set { SetValue(MarkKeepMenuItemStringProperty, value); }
        }
        public string MarkRemoveMenuItemString
        {
            get { return (string)GetValue(MarkRemoveMenuItemStringProperty); }
            set { SetValue(MarkRemoveMenuItemStringProperty, value); }
        }
        public static readonly DependencyProperty ViewItemMenuItemStringProperty =
            DependencyProperty.Register("ViewItemMenuItemString", typeof(string), typeof(SimilarView), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty MarkKeepMenuItemStringProperty =
            DependencyProperty.Register("MarkKeepMenuItemString", typeof(string), typeof(SimilarView), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty MarkRemoveMenuItemStringProperty =
            DependencyProperty.Register("MarkRemoveMenuItemString", typeof(string), typeof(SimilarView), new PropertyMetadata(string.Empty));

        #endregion

        #region subTypeSelection
        /// <summary>
        /// Backing list for DisplayItems; the view returned is the default collection view of this
        /// list.
        /// </summary>
        private ObservableCollection<string> displayItems = new ObservableCollection<string>();
        public ICollectionView DisplayItems
        {
            get { return CollectionViewSource.GetDefaultView(displayItems); }
        }

        private Dictionary<string, string> currentDisplayItems = new Dictionary<string, string>();
        public Dictionary<string, string> CurrentDisplayItems
        {
            get { return currentDisplayItems; }
        }

        /// <summary>
        /// The setter only stores the field; it raises no change callback and does not reload the
        /// list.
        /// </summary>
        public string CurrentSubViewMode
        {
            get { return currentSubViewMode; }
            set
            {
                if (currentSubViewMode != value)
                {
                    currentSubViewMode = value;
                }
            }
        }

        #endregion

        #region ViewMode-SubViewMode
        /// <summary>
        /// The last sub mode and last mode for which an event was tracked, so switching to the same
        /// mode again is not tracked twice. Entering an exact mode clears lastSubViewMode, so
        /// returning to a sub mode tracks it again.
        /// </summary>
        string lastSubViewMode = "";
        string lastViewMode = "";

        /// <summary>
        /// Saved vertical offsets per mode. In list display the key gets a "List" suffix, for
        /// example "Similar.MotiveList", so thumbnail and list layouts keep separate positions.
        /// </summary>
        Dictionary<string, double> scrollbarOffsets = new Dictionary<string, double>();

        /// <summary>
        /// For the current exact mode, chooses between "none found" when that media type was
        /// scanned and "not scanned" otherwise.
        /// </summary>
        private void SetExactEmptyString()
        {
            if (currentViewMode.StartsWith("Exact.Exact"))
            {
                if (ESScannerManager.Instance.IsScanImage)
                {
                    EmptyString = Strings.IDS_NO_DUPLICATE_IMAGE_FOUND;
                }
                else
                {
                    EmptyString = Strings.IDS_NOT_SCANNED;
                }
                return;
            }
            if (currentViewMode.StartsWith("Exact.Audio"))
            {
                if (ESScannerManager.Instance.IsScanAudio)
                {
                    EmptyString = Strings.IDS_NO_DUPLICATE_AUDIO_FOUND;
                }
                else
                {
                    EmptyString = Strings.IDS_NOT_SCANNED;
                }
                return;
            }
            if (currentViewMode.StartsWith("Exact.Video"))
            {
                if (ESScannerManager.Instance.IsScanVideo)
                {
                    EmptyString = Strings.IDS_NO_DUPLICATE_VIDEO_FOUND;
                }
                else
                {
                    EmptyString = Strings.IDS_NOT_SCANNED;
                }
                return;
            }
        }

        /// <summary>
        /// The priority is: cancelled, then detection running, then images scanned with nothing
        /// found, then not scanned. [CATEGORY_NAME] in the localized text is replaced with the
        /// title of the mode.
        /// </summary>
        private void SetSimilarEmptyString(bool isSimilarProcessing, bool isSimilarCancel, string viewMode)
        {
            DetectingString = string.Empty;
            var displayString = ViewModeToTitleSwitch(viewMode);
            if (isSimilarCancel)
            {
                EmptyString = Strings.IDS_COULD_NOT_IDENTIFY_SIMILAR_IMAGES.Replace("[CATEGORY_NAME]", displayString);
            }
            else if (isSimilarProcessing)
            {
                DetectingString = Strings.IDS_NO_SIMILAR_IMAGES_FOUND_CATEGORY_1;
                string detecting = Strings.IDS_SIMILAR_DETECTING_RUNNING_MESSAGE;
                EmptyString = detecting;
            }
            else if (ESScannerManager.Instance.IsScanImage)
            {
                string message = Strings.IDS_NO_SIMILAR_IMAGES_FOUND_CATEGORY_TRY_SIMILARITY_SETTING_1.Replace("[CATEGORY_NAME]", displayString) + "\n" +
                    Strings.IDS_NO_SIMILAR_IMAGES_FOUND_CATEGORY_TRY_SIMILARITY_SETTING_2;
                EmptyString = message;
            }
            else
            {
                EmptyString = Strings.IDS_NOT_SCANNED;
            }
        }

        /// <summary>
        /// Localized titles used inside the empty-list messages; unknown modes give an empty
        /// string.
        /// </summary>
        private string ViewModeToTitleSwitch(string viewMode)
        {
            switch (viewMode)
            {
                case "Exact.Exact":
                    return Strings.IDS_DUPLICATE_IMAGES;
                case "Exact.Audio":
                    return Strings.IDS_DUPLICATE_AUDIOS;
                case "Exact.Video":
                    return Strings.IDS_DUPLICATE_VIDEOS;
                case "Similar.Location":
                    return Strings.IDS_PLACES;
                case "Similar.Motive":
                    return Strings.IDS_MOTIVE;
                case "Similar.Formats":
                    return Strings.IDS_FORMATS;
                case "Similar.Resized":
                    return Strings.IDS_RESIZED;
                case "Similar.SeriesImage":
                    return Strings.IDS_SERIES_IMAGES;
                case "Similar.Other":
                    return Strings.IDS_OTHER;
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Fixed labels used in tracking. Example: "Similar.Motive" gives "Motive", which becomes
        /// "View Motive" and "Motive view" in SimilerSubViewMode_Changed.
        /// </summary>
        private string ViewModeToTab(string viewMode)
        {
            switch (viewMode)
            {
                case "Exact.Exact":
                    return "Duplicate Images";
                case "Exact.Audio":
                    return "Duplicate Audios";
                case "Exact.Video":
                    return "Duplicate Videos";
                case "Similar.Location":
                    return "Places";
                case "Similar.Motive":
                    return "Motive";
                case "Similar.Formats":
                    return "Formats";
                case "Similar.Resized":
                    return "Resized";
                case "Similar.SeriesImage":
                    return "Series";
                case "Similar.Other":
                    return "Other";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Marks double clicks handled so they do not reach ListItem_MouseDoubleClick or other
        /// handlers further up.
        /// </summary>
        private void Prevent_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Keeps one item per current group, the newest or the oldest by CreateTimeObject, and
        /// marks every other item in the sequence for removal. OrderBy is stable, so among equal
        /// times the oldest choice takes the first listed item and the newest choice takes the
        /// last.
        /// </summary>
        public void ChangeKeepRule(bool isKeepNewest)
        {
            List<ItemBase> deleteItems = itemsSequence.ToList();
            List<ItemBase> keepItems = new List<ItemBase>();
            foreach (var dupItem in this.CurrentItems)
            {
                var items = dupItem.Items.OrderBy(item => item.CreateTimeObject);
                if (!isKeepNewest)
                {
                    var item = items.ElementAt(0);
                    keepItems.Add(item);
                    if (deleteItems.Contains(item))
                    {
                        deleteItems.Remove(item);
                    }
                }
                else
                {
                    var item = items.ElementAt(items.Count() - 1);
                    keepItems.Add(item);
                    if (deleteItems.Contains(item))
                    {
                        deleteItems.Remove(item);
                    }
                }
            }
            this.SetKeepItems(deleteItems, false);
            this.SetKeepItems(keepItems, true);
            this.Duplicate.Items.ForEach(i => { if (i != null) { i.UpdateCount(); } });
            this.Duplicate.UpdateSummaryInfo();
        }

        /// <summary>
        /// Marks every item of the current sequence for removal; items in duplicate-folder mode
        /// keep their state.
        /// </summary>
        public void KeepNone()
        {
            List<ItemBase> deleteItems = itemsSequence.ToList();
            this.SetKeepItems(deleteItems, false);
            this.Duplicate.Items.ForEach(i => { if (i != null) { i.UpdateCount(); } });
            this.Duplicate.UpdateSummaryInfo();
        }

        /// <summary>
        /// Exact-mode groups are always fully visible. In similar groups, a file uses its taken
        /// time, inclusive within [startTime, endTime]; without one it uses its modification date
        /// from startTime.Date. A folder is visible if its modification or creation time is in
        /// range. Example: range day 3 00:00 to day 6 00:00 shows an item taken at day 5 23:59.
        /// </summary>
        private void DateFilter(DateTime startTime, DateTime endTime, DupItem group)
        {
            if (!(group as SimilarDupItem).SimilarMode.StartsWith("Similar"))
            {
                foreach (var item in group.Items)
                {
                    item.IsVisible = true;
                }
                return;
            }

            for (int index = 0; index < group.Items.Count; index++)
            {
                var item = group.Items[index];
                item.IsVisible = false;
                if (item is SimilarFileItem)
                {
                    var similarFileItem = item as SimilarFileItem;
                    if (similarFileItem.TakenTime.HasValue)
                    {
                        if (similarFileItem.TakenTime >= startTime && similarFileItem.TakenTime <= endTime)
                        {
                            item.IsVisible = true;
                        }
                    }
                    else if (similarFileItem.ModificationDateObject >= startTime.Date && similarFileItem.ModificationDateObject <= endTime)
                    {
                        item.IsVisible = true;
                    }
                }
                else if (item is FileItem)
                {
                    var fileItem = item as FileItem;
                    if (fileItem.TakenTime.HasValue)
                    {
                        if (fileItem.TakenTime >= startTime && fileItem.TakenTime <= endTime)
                        {
                            item.IsVisible = true;
                        }
                    }
                    else if (fileItem.ModificationDateObject >= startTime.Date && fileItem.ModificationDateObject <= endTime)
                    {
                        item.IsVisible = true;
                    }
                }
                else if (item is FolderItem)
                {
                    var folderItem = item as FolderItem;
                    if (folderItem.ModificationDateObject >= startTime && folderItem.ModificationDateObject <= endTime)
                    {
                        item.IsVisible = true;
                    }
                    else if (folderItem.CreateTimeObject >= startTime && folderItem.CreateTimeObject <= endTime)
                    {
                        item.IsVisible = true;
                    }
                }
            }
            // After the per-item flags are set, the group recomputes its own visibility from them.
            group.UpdateVisibility();
        }

        /// <summary>
        /// Loads the groups of one mode into CurrentItems. The first request for a mode filters
        /// those groups by date and caches them; later requests reuse the cached collection until
        /// RefleshView clears the cache. A mode with no groups leaves an empty collection.
        /// </summary>
        private void UpdateDataList(string type)
        {
            CurrentItems = new ObservableCollection<SimilarDupItem>();
            var items = duplicate.Items.OfType<SimilarDupItem>();
            if (similarDupItemList.ContainsKey(type))
            {
                CurrentItems = similarDupItemList[type] as ObservableCollection<SimilarDupItem>;
                UpdateItemsSequence(this.CurrentItems);
            }
            else if (items != null && items.Count() > 0)
            {
                ObservableCollection<SimilarDupItem> similarItem = new ObservableCollection<SimilarDupItem>();
                foreach (var item in items.Where(i => i.SimilarMode == type))
                {
                    DateFilter(startTime, endTime, item);
                    similarItem.Add(item);
                }
                similarDupItemList.Add(type, similarItem);
                CurrentItems = similarDupItemList[type] as ObservableCollection<SimilarDupItem>;
                UpdateItemsSequence(this.CurrentItems);
            }
            // Every fill after the first scrolls the group list to the top; the first fill only
            // clears isFirstLoaded.
            if (!isFirstLoaded)
            {
                var scrollViewer = GetVisualChild<ScrollViewer>(dupListBox);
                if (scrollViewer != null)
                {
                    scrollViewer.ScrollToTop();
                }
            }
            else
            {
                isFirstLoaded = false;
            }
        }

        /// <summary>
        /// Saves the old sub mode's scroll offset, loads the new sub mode's data, updates the
        /// empty-list text and tracks the view once per change. It then restores the new mode's
        /// saved offset. A null oldValue, as passed by ViewMode_Changed, skips the save and the
        /// LiveGuide call.
        /// </summary>
        private void SimilerSubViewMode_Changed(string oldValue, string newValue)
        {
            if (oldValue != null)
            {
                App.LiveGuide.Select(2, 1, 4, 0, 1, 0, newValue, "");
            }

            string oldValueSave = oldValue;
            // In list display the offsets come from similarListView's ScrollViewer instead of
            // dupListBox's, under a "List"-suffixed key.
            var scrollViewer = FrameworkElementExtension.FindChildByType(dupListBox, typeof(ScrollViewer)) as ScrollViewer;
            if (this.DisplayType == DisplayType.List)
            {
                oldValueSave = oldValue + "List";
                scrollViewer = FrameworkElementExtension.FindChildByType(this.similarListView, typeof(ScrollViewer)) as ScrollViewer;
            }
            if (!DuplicateHelper.IsNullOrEmpty(oldValue) && scrollViewer != null)
            {
                if (scrollbarOffsets.ContainsKey(oldValueSave))
                {
                    scrollbarOffsets[oldValueSave] = scrollViewer.VerticalOffset;
                }
                else
                {
                    scrollbarOffsets.Add(oldValueSave, scrollViewer.VerticalOffset);
                }
            }
            currentSubViewMode = newValue;
            Settings.Default.LastSimilarSubViewMode = currentSubViewMode;

            UpdateDataList(currentSubViewMode);

            SetSimilarEmptyString(ESScannerManager.Instance.IsBusy, ESScannerManager.Instance.IsSimilarCanceled, currentSubViewMode);

            //1.通过点击不发生改变的sub-viewmode，比如picturebrowserview进来，不统计；2.通过summeryview进来的数据，统计
            if (currentViewMode == "Similar"
                && (lastSubViewMode != newValue))
            {
                lastSubViewMode = newValue;

                int totalCount = 0;
                var similarTabs = this.SimilarSubTabBar;
                if (similarTabs != null)
                {
                    // The tracked count is the Count shown on the matching sub-tab selector, or 0
                    // when none matches.
                    var similarModel = similarTabs.ViewModeSelectors.FirstOrDefault(item => item.ViewMode as string == currentSubViewMode);
                    if (similarModel != null)
                    {
                        totalCount = (similarModel as SimilarViewModeSelector).Count;
                    }
                }

                var exactFolder = ViewModeToTab(currentSubViewMode);
                var title = String.Format("View {0}", exactFolder);
                var topFolder = String.Format("{0} view", exactFolder);
                GAnalyticsHelper.TrackLevelTwoEvent(
                            topFolder,
                            "Check similar images in category",
                            title,
                            totalCount);
            }
            oldValueSave = currentSubViewMode;
            similarListView.UpdateDisplayMenu();
            if (this.DisplayType == DisplayType.List)
            {
                oldValueSave = currentSubViewMode + "List";
            }
            // The offset is set at half, then at full, and applied once more 100 ms later by a
            // one-shot timer. Example: a saved 800 scrolls to 400, then 800, and 800 again when
            // the timer fires.
            if (scrollbarOffsets.ContainsKey(oldValueSave) && scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollbarOffsets[oldValueSave] / 2);
                scrollViewer.ScrollToVerticalOffset(scrollbarOffsets[oldValueSave]);

                System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(100); //delay时间
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    scrollViewer.ScrollToVerticalOffset(scrollbarOffsets[oldValueSave]);
                };
                timer.Start();
            }
            else if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(0);
            }
        }

        /// <summary>
        /// Saves the scroll offset of the mode being left, switches modes, loads data, updates
        /// labels and grid width, then restores the new mode's offset. The old offset is keyed by
        /// currentViewMode rather than oldValue, since RefleshView passes null.
        /// </summary>
        private void ViewMode_Changed(string oldValue, string newValue)
        {
            var scrollViewer = FrameworkElementExtension.FindChildByType(dupListBox, typeof(ScrollViewer)) as ScrollViewer;
            string oldValueSave = currentViewMode;
            if (this.DisplayType == DisplayType.List)
            {
                oldValueSave = currentViewMode + "List";
                scrollViewer = FrameworkElementExtension.FindChildByType(this.similarListView, typeof(ScrollViewer)) as ScrollViewer;
            }
            if (!DuplicateHelper.IsNullOrEmpty(currentViewMode) && scrollViewer != null)
            {
                if (scrollbarOffsets.ContainsKey(oldValueSave))
                {
                    scrollbarOffsets[oldValueSave] = scrollViewer.VerticalOffset;
                }
                else
                {
                    scrollbarOffsets.Add(oldValueSave, scrollViewer.VerticalOffset);
                }
            }

            currentViewMode = newValue;
            var currentMode = currentViewMode;
            Settings.Default.LastViewMode = currentViewMode;

            // In Similar mode an exact sub mode is replaced by "Similar.Location". Because
            // SimilarSubViewMode raises its callback only on a real change,
            // SimilerSubViewMode_Changed is then also called directly so the list always reloads.
            if (newValue.StartsWith("Similar"))
            {
                if (currentSubViewMode.StartsWith("Exact.Exact")
                    || currentSubViewMode.StartsWith("Exact.Audio")
                    || currentSubViewMode.StartsWith("Exact.Video"))
                {
                    SimilarSubViewMode = "Similar.Location";
                }
                else
                {
                    SimilarSubViewMode = currentSubViewMode;
                }

                if (lastViewMode != newValue)
                {
                    GAnalyticsHelper.TrackLevelOneEvent(
                                       "Similar Images View",
                                       "General",
                                        "View Similar Images");
                }
                var similarSubViewMode = currentSubViewMode;

                //点击maintab后数据会通过subtab passive refresh， 不需要单独调用updatedatalist。 尤其当用户切换subtab时，又切换maintab时，便面不响应。
                SimilerSubViewMode_Changed(null, currentSubViewMode);
                SimilarGridSize = new GridLength(1.0, GridUnitType.Star);
                ViewItemMenuItemString = Strings.IDS_IMAGE_PREVIEW;
                MarkKeepMenuItemString = Strings.IDS_MARK_THIS_IMAGE_TO_KEEP;
                MarkRemoveMenuItemString = Strings.IDS_MARK_THIS_IMAGE_TO_REMOVE;
            }
            else if (newValue.StartsWith("Exact.Exact"))
            {
                // Each exact branch loads its list, sets the empty-list text and hides the similar
                // column; clearing lastSubViewMode lets a later return to Similar be tracked
                // again.
                UpdateDataList("Exact.Exact");
                SetExactEmptyString();
                lastSubViewMode = "";
                ViewItemMenuItemString = Strings.IDS_IMAGE_PREVIEW;
                MarkKeepMenuItemString = Strings.IDS_MARK_THIS_IMAGE_TO_KEEP;
                MarkRemoveMenuItemString = Strings.IDS_MARK_THIS_IMAGE_TO_REMOVE;
                SimilarGridSize = new GridLength(0.0);
            }
            else if (newValue.StartsWith("Exact.Audio"))
            {
                UpdateDataList("Exact.Audio");
                SetExactEmptyString();
                lastSubViewMode = "";
                ViewItemMenuItemString = Strings.IDS_AUDIOS_PREVIEW;
                MarkKeepMenuItemString = Strings.IDS_MARK_THIS_AUDIO_TO_KEEP;
                MarkRemoveMenuItemString = Strings.IDS_MARK_THIS_AUDIO_TO_REMOVE;
                SimilarGridSize = new GridLength(0.0);
            }
            else if (newValue.StartsWith("Exact.Video"))
            {
                UpdateDataList("Exact.Video");
                SetExactEmptyString();
                lastSubViewMode = "";
                ViewItemMenuItemString = Strings.IDS_VIDEOS_PREVIEW;
                MarkKeepMenuItemString = Strings.IDS_MARK_THIS_VIDEO_TO_KEEP;
                MarkRemoveMenuItemString = Strings.IDS_MARK_THIS_VIDEO_TO_REMOVE;
                SimilarGridSize = new GridLength(0.0);
            }

            // The resolution column is shown only when the similar grid has width, that is, in
            // Similar mode.
            similarListView.UpdateDisplayMenu();
            similarListView.SetResolutionColumnVisible(SimilarGridSize.Value > 0);
            lastViewMode = newValue;

            // The scanning placeholder is shown in Similar mode until the scan finishes, and is
            // always hidden in the exact modes.
            if (!IsSimilarScaningFinished && currentViewMode == "Similar")
            {
                DisplaySimilarScaningView = true;
            }
            else if (currentViewMode != "Similar")
            {
                DisplaySimilarScaningView = false;
            }

            oldValueSave = currentViewMode;
            if (this.DisplayType == DisplayType.List)
            {
                oldValueSave = currentViewMode + "List";
            }
            if (scrollbarOffsets.ContainsKey(oldValueSave) && scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollbarOffsets[oldValueSave] / 2);
                scrollViewer.ScrollToVerticalOffset(scrollbarOffsets[oldValueSave]);

                System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(100); //delay时间
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    scrollViewer.ScrollToVerticalOffset(scrollbarOffsets[oldValueSave]);
                };
                timer.Start();
            }
            else if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(0);
            }
        }

        //Helper method 
        private T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            // Depth-first search of the visual tree that returns the first descendant of type T,
            // or null when there is none.
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }
        #endregion

        #region RefleshView
        /// <summary>
        /// Order matters: InitTabBar picks the mode, the cache is cleared so lists are filtered
        /// again with the current dates, and ViewMode_Changed is called directly, since assigning
        /// an unchanged ViewMode raises no callback.
        /// </summary>
        private void RefleshView()
        {
            InitTabBar();
            similarDupItemList.Clear();
            ViewMode_Changed(null, currentViewMode);
            Duplicate.UpdateSummaryInfo();
        }
        #endregion

        #region Property
        private ObservableCollection<ItemBase> itemsSequence = new ObservableCollection<ItemBase>();

        /// <summary>
        /// MinValue and MaxValue mean "not yet set"; Loaded replaces them before any filtering.
        /// After a range change, endTime is exclusive-day midnight.
        /// </summary>
        private DateTime startTime = DateTime.MinValue;
        private DateTime endTime = DateTime.MaxValue;
        /// <summary>
        /// Per-mode cache of filtered group collections, keyed by mode string such as "Exact.Audio"
        /// or "Similar.Motive".
        /// </summary>
        Dictionary<string, ICollection<SimilarDupItem>> similarDupItemList = new Dictionary<string, ICollection<SimilarDupItem>>();
        string currentSubViewMode;

        string currentViewMode;

        /// <summary>
        /// Shortcut to the XAML-named selector, valid only after InitializeComponent.
        /// </summary>
        private DateTimeSelector dateTimeSelector { get { return dateTimeSelectorXaml; } }

        #endregion

        #region IViewCommon
        /// <summary>
        /// Gets the Duplicate.
        /// </summary>
        /// <value>The Duplicate.</value>
        /// 
        Duplicate duplicate;
        public Duplicate Duplicate
        {
            get { return duplicate; }
            set
            {
                duplicate = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether should diplay timeline or not.
        /// </summary>
        /// <value><c>true</c> if should diplay timeline; otherwise, <c>false</c>.</value>
        public bool IsShowMarkButton
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether should display title bar or not.
        /// </summary>
        /// <value><c>true</c> if should display title bar; otherwise, <c>false</c>.</value>
        public bool IsShowMainWindowTitleBar
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether display title bar's back button.
        /// </summary>
        /// <value><c>true</c> if should display back button; otherwise, <c>false</c>.</value>
        public bool IsShowMainWindowBackButton
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether display title bar's refresh button or not.
        /// </summary>
        /// <value><c>true</c> if should display refresh button; otherwise, <c>false</c>.</value>
        public bool IsShowRefreshButton
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether the zoom slider is visible or not.
        /// </summary>
        /// <value><c>true</c> if is zoom slider is visible; otherwise, <c>false</c>.</value>
        public bool IsZoomVisible
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 是否能够切换Viewmode
        /// </summary>
        public bool IsShowViewTypeChangeButton
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Gets a value indicating whether changing zoom slider's position.
        /// </summary>
        /// <value><c>true</c> if changing zoom slider's position; otherwise, <c>false</c>.</value>
        public bool IsZooming
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the size of the thumbnail.
        /// </summary>
        /// <value>The size of the thumbnail.</value>
        public int ThumbnailSize
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the refresh command.
        /// </summary>
        /// <value>The refresh command.</value>
        public ICommand RefreshCommand
        {
            get;
        }

        /// <summary>
        /// Gets the type of the current view.
        /// </summary>
        /// <value>The type of the current view.</value>
        public ViewType CurrentViewType
        {
            get
            {
                return ViewType.SimilarView;
            }
        }
        #endregion

        #region IViewwStatus
        /// <summary>
        /// True only while btn_next_Click is collecting or deleting items.
        /// </summary>
        public bool IsInProgressing
        {
            get
            {
                return !isDeleteStoped;
            }
        }
        #endregion

        #region IViewCommon 里是否为免费试用版

        /// <summary>
        /// True when any of the three media limitations reads 0, the same test btn_next_Click uses
        /// to turn on its caps.
        /// </summary>
        public bool IsTrialVersion
        {
            get
            {
                return EllemexLicenseWrap.License_GetLimitation(License_BusinessID.LI_BIZ_DUPLICATE_FREETIER, License_AttributeID.LI_ATTR_DUPLICATE_FREETIER_SW_FEATURE_REMOVECOUNT_IMAGE) == 0
                    || EllemexLicenseWrap.License_GetLimitation(License_BusinessID.LI_BIZ_DUPLICATE_FREETIER, License_AttributeID.LI_ATTR_DUPLICATE_FREETIER_SW_FEATURE_REMOVECOUNT_AUDIO) == 0
                    || EllemexLicenseWrap.License_GetLimitation(License_BusinessID.LI_BIZ_DUPLICATE_FREETIER, License_AttributeID.LI_ATTR_DUPLICATE_FREETIER_SW_FEATURE_REMOVECOUNT_VIDEO) == 0;
            }
        }

        public bool IsEnableSimilarScanNextButton
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// Occurs when property changed.
        /// 改变通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised by the sort command for "CurrentItems" after every group has received a newly
        /// ordered collection.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #endregion
    }
}
