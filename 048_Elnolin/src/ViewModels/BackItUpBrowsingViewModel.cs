/*
 * Drives the cloud backup browsing screen. It tracks account sign-in and storage use, lists cloud
 * folders into a sorted and filtered collection view, and keeps a separate breadcrumb path for
 * each content mode. It also hands selected files to download, viewing or playback. Account and
 * connection events from BIUAccountViewModel and CallManager switch BackItUpViewMode between
 * Account, Empty and Media. Folder listings come from the BackItUpStoreHelper cache or from a
 * running EnumEntries, and each finished listing is cached and checked against the local media
 * library. Media library work runs through LibraryAdapter, while changes to items and views are
 * posted back to the Dispatcher.
 */
namespace Elnolin.ViewModels
{
    using Ellemex.FileScannerLib;
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.MediaLibrary.Helper;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.Library;
    using Ellemex.Library.Extensions;
    using Ellemex.MediaLibrary;
    using Elnolin.Helper;
    using Elnolin.Helper.BackItUp;
    using Elnolin.Sdk;
    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.CaptureMedia;
    using Elnolin.Sdk.Dialogs;
    using Elnolin.Sdk.Helper;
    using Elnolin.Sdk.Helper.BackItUp;
    using Elnolin.Sdk.ViewModels;
    using Elnolin.Sdk.ViewModels.VideoPlayback;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Threading;

    /// <summary>
    /// Exported to the composition container both as its own type and as IBackItUpBrowsing, and
    /// registered as a view model under two names, one of them equal to ContractName.
    /// </summary>
    [Export, Export(typeof(IBackItUpBrowsing))]
    [ExportViewModel("Core.BIUViewModel")]
    [ExportViewModel("MainViewMode.BackItUpBrowsing")]
    public class BackItUpBrowsingViewModel : ContentHostViewModel, IItemInfoSupportingViewModel, ISelectionProvider, IBrowsingExtension, IBackItUpBrowsing, IHeaderBarControlsSupported, IDropTarget
    {
        // Export Contract Name
        public const string ContractName = "Core.BIUViewModel";

        /// <summary>
        /// Backing list for CurrentCollectionView, and EnumEntries is handed this instance to fill
        /// as entries arrive. ListEntries either clears it or replaces it with a new collection
        /// built from the cache. After a replacement the view must be rebuilt through
        /// ReportCollectionViewChanged, or it keeps showing the old instance.
        /// </summary>
        private IList<CloudItemViewModel> items = new ObservableCollection<CloudItemViewModel>();
        /// <summary>
        /// The running folder listing, if any. It is stopped and set to null before ListEntries
        /// starts another one and when GotoAccountView resets the screen, so only one listing
        /// writes into items at a time.
        /// </summary>
        private EnumEntries entriesEnumerator;
        private bool isBackItUpView;
        private BackItUpViewMode backItUpViewMode;
        private ICollectionView currentCollectionView;
        /// <summary>
        /// The image and music breadcrumbs are kept apart so that switching content mode brings
        /// back each mode's own path. navigationFolderPath points at one of them and is chosen in
        /// GoToMediaView and OnContentViewModeChanged. Path, GoToDirectory and ListEntries all read
        /// through that field.
        /// </summary>
        private readonly ObservableCollection<SelectablePathButton> navigationImagePath = new ObservableCollection<SelectablePathButton>();
        private readonly ObservableCollection<SelectablePathButton> navigationMusicPath = new ObservableCollection<SelectablePathButton>();
        private ObservableCollection<SelectablePathButton> navigationFolderPath;
        private bool hasHiddenPath;
        private ICollectionView filteringModes;
        private string title;
        private bool isItemInfoVisible;
        /// <summary>
        /// The three filter choices offered by FilteringModes, in display order. The first, All, is
        /// the fallback when the saved setting is not in this array.
        /// </summary>
        private static readonly ImageVideoFilterModes[] RawFilterModes =
        new[]
            {
            ImageVideoFilterModes.All,
            ImageVideoFilterModes.Photos,
            ImageVideoFilterModes.Videos
        };
        private MediaItemDisplayMode mediaItemDisplayMode;
        /// <summary>
        /// Whole-number percentage of capacity in use, or -1 when capacity is zero or less.
        /// SpaceDescription uses the sign to choose between the percentage text and a byte-size
        /// text built from used.
        /// </summary>
        private int usedPercentage;
        /// <summary>
        /// Raw used byte count. It is refreshed only when capacity is not positive, which is also
        /// the only case in which SpaceDescription reads it.
        /// </summary>
        private long used;
        /// <summary>
        /// Starts as the shared empty list, and SetSelectedItems maps null back to that list, so
        /// Count and Any calls on the selection read a list rather than null.
        /// </summary>
        private IList<IUIMediaItem> selectedItems = MainViewModelBase.EmptyItemsList;
        private bool IsBIULibrary = true;
        /// <summary>
        /// Ids of files the user asked to open before they were local. Entries are added when a
        /// selected or double-clicked file is not yet downloaded. The list is emptied whenever
        /// BackItUpViewMode really changes and when the view is deactivated.
        /// </summary>
        private List<string> previewDownloadingFiles = new List<string>();
        /// <summary>
        /// Music playback view model fetched lazily from the composition container. The first read
        /// of Value, in MediaItemDisplayMode, PlayMusic or ExitMusicPlaybackView, creates it.
        /// </summary>
        private Lazy<BackItUpMusicPlaybackViewModel> lazyMusicPlaybackView = CompositionHelper.Default.Container.GetExport<BackItUpMusicPlaybackViewModel>();

        public BackItUpBrowsingViewModel()
        {
            // Starts on the account screen; OnLoaded moves to Media or Empty once the sign-in
            // state is known.
            this.BackItUpViewMode = BackItUpViewMode.Account;
            // Restores the thumbnail size saved under the image and video browsing key.
            this.ThumbnailSize = (int)KwikViewHelper.Value.GetThumbnailSize("MainViewMode.BackItUpImageAndVideoBrowsing");

            App.Current.MainWindow.Closing += this.MainWindow_Closing;
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Subscribes to account and call-manager changes, shows the download progress panel, and
        /// picks the starting screen. When signed in it computes usage and enters Media view. When
        /// a sign-in is still starting and IsBIULibrary is set, it shows a loading Empty view.
        /// Otherwise the Account mode set in the constructor stays.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();
            BIUAccountViewModel.Instance.PropertyChanged += this.BIUAccountViewModel_PropertyChanged;
            CallManager.Instance.PropertyChanged += this.CallManager_PropertyChanged;
            DownloadProgressViewModel.Show();

            if (BIUAccountViewModel.Instance.IsAuthenticated)
            {
                if (BIUAccountViewModel.Instance.Capacity > 0)
                {
                    // The multiply comes before the divide so that integer division does not drop
                    // the value to zero. For example, Used 250 with Capacity 1000 gives 25, and
                    // Used 999 with Capacity 1000 gives 99 because the fraction is truncated.
                    this.usedPercentage = (int)(BIUAccountViewModel.Instance.Used * 100 / BIUAccountViewModel.Instance.Capacity);
                }
                else
                {
                    // With no positive capacity a percentage cannot be formed, so the raw byte
                    // count is kept and -1 tells SpaceDescription to show a size with a unit.
                    this.used = BIUAccountViewModel.Instance.Used;
                    this.usedPercentage = -1;
                }
                // Both properties derive from usedPercentage, so both are raised together.
                this.ReportPropertyChanged("UsedPercentage", "SpaceDescription");

                GoToMediaView();
            }
            else
            {
                if (BIUAccountViewModel.Instance.IsStartLogOn && this.IsBIULibrary)
                {
                    this.IsLoading = true;
                    this.BackItUpViewMode = BackItUpViewMode.Empty;
                }
            }
        }

        /// <summary>
        /// Reacts to the account singleton. Signing in enters Media view and lists the folder with
        /// id "0", which GoToDirectory names as the root when the path is empty. Signing out
        /// returns to the account screen and tells BackItUpStoreHelper to reset its stored folder
        /// listings.
        /// </summary>
        private void BIUAccountViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsAuthenticated", StringComparison.OrdinalIgnoreCase))
            {
                if (BIUAccountViewModel.Instance.IsAuthenticated)
                {
                    GoToMediaView();
                    GoToDirectory("0");
                }
                else
                {
                    GotoAccountView();
                    BackItUpStoreHelper.Instance.ResetStoredItems();
                }
            }
            else if (e.PropertyName.Equals("Used", StringComparison.OrdinalIgnoreCase))
            {
                // Same usage calculation as in OnLoaded, rerun each time the used amount changes.
                if (BIUAccountViewModel.Instance.Capacity > 0)
                {
                    this.usedPercentage = (int)(BIUAccountViewModel.Instance.Used * 100 / BIUAccountViewModel.Instance.Capacity);
                }
                else
                {
                    this.used = BIUAccountViewModel.Instance.Used;
                    this.usedPercentage = -1;
                }
                this.ReportPropertyChanged("UsedPercentage", "SpaceDescription");
            }
        }

        private void CallManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsConnectionBreak", StringComparison.OrdinalIgnoreCase) &&
                CallManager.Instance.IsConnectionBreak)
            {
                // Posted to the Dispatcher because it touches items, which backs a bound
                // collection view. If the screen was still waiting in Empty mode it falls back to
                // the account screen; otherwise only the current listing is emptied.
                this.Dispatcher.BeginInvoke(
                    new Action(
                    () =>
                    {
                        if (this.backItUpViewMode == BackItUpViewMode.Empty)
                        {
                            GotoAccountView();
                        }
                        else
                        {
                            this.items.Clear();
                        }
                    }));
            }
            else if (e.PropertyName.Equals("Username", StringComparison.OrdinalIgnoreCase))
            {
                // A null or empty username gives the plain title resource; any other name is
                // formatted into the second title resource with the current culture.
                if (string.IsNullOrEmpty(CallManager.Instance.Username))
                {
                    this.title = Elnolin.Resources.Strings.IDS_BIT_LOG_ONLINE_STORAGE1;
                }
                else
                {
                    this.title = string.Format(
                        CultureInfo.CurrentCulture,
                        Elnolin.Resources.Strings.IDS_BIT_LOG_ONLINE_STORAGE2,
                        CallManager.Instance.Username);
                }
                this.ReportPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Gets or sets BackItUpViewMode.
        /// </summary>
        public BackItUpViewMode BackItUpViewMode
        {
            get
            {
                return this.backItUpViewMode;
            }

            set
            {
                // Setting the same mode is a no-op. A real change empties previewDownloadingFiles
                // before the notification is raised.
                if (this.backItUpViewMode == value)
                {
                    return;
                }

                this.previewDownloadingFiles.Clear();

                this.backItUpViewMode = value;
                this.ReportPropertyChanged("BackItUpViewMode");
            }
        }

        /// <summary>
        /// Only deletions from the local media library are handled. Each deleted file's
        /// HashValueAtImport is compared with cloud item ids, so matching items in the listing and
        /// inside listed folders are flagged as not downloaded. Added files are flagged when
        /// ListEntries finishes a listing instead.
        /// </summary>
        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (e.Deleted.Any())
            {
                // Deferred query, enumerated again by each Any and Contains call that follows,
                // including inside the posted callbacks.
                var deleteIdList = e.Deleted.Select(f => f.HashValueAtImport);

                if (!deleteIdList.Any())
                {
                    return;
                }

                this.SetItemsState(deleteIdList, false);
                this.SetFolderItemsState(deleteIdList, false);
            }
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            this.isBackItUpView = true;
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            this.isBackItUpView = false;
            // Leaving the view drops any pending open-after-download requests.
            this.previewDownloadingFiles.Clear();
        }

        /// <summary>
        /// Built lazily as the default view of items and sorted by IsDirectory and then
        /// DisplayName. Because false sorts before true, files come before folders, each group in
        /// name order. ReportCollectionViewChanged clears this cache so the next read builds a view
        /// over whatever collection items refers to at that point.
        /// </summary>
        public ICollectionView CurrentCollectionView
        {
            get
            {
                if (this.currentCollectionView == null)
                {
                    this.currentCollectionView = CollectionViewSource.GetDefaultView(this.items);
                    this.currentCollectionView.SortDescriptions.Add(new SortDescription("IsDirectory", ListSortDirection.Ascending));
                    this.currentCollectionView.SortDescriptions.Add(new SortDescription("DisplayName", ListSortDirection.Ascending));
                }
                return this.currentCollectionView;
            }
        }

        /// <summary>
        /// Default view of the breadcrumb collection currently in use. navigationFolderPath swaps
        /// between the image and music lists, so this returns a view of a different collection
        /// after a swap, which is why OnContentViewModeChanged raises Path.
        /// </summary>
        public ICollectionView Path
        {
            get { return CollectionViewSource.GetDefaultView(this.navigationFolderPath); }
        }

        public Size ThumbnailViewItemSize { get; private set; }

        public bool HasHiddenPath
        {
            get
            {
                return this.hasHiddenPath;
            }
            set
            {
                if (this.hasHiddenPath == value)
                {
                    return;
                }

                this.hasHiddenPath = value;
                this.ReportPropertyChanged("HasHiddenPath");
            }
        }

        public override bool IsMarkedSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Lazily wraps RawFilterModes in a view whose current item is the saved BIUFilteringMode,
        /// or All when the saved value is not found. The change handler is attached only after this
        /// first positioning, so restoring the saved value does not trigger a save.
        /// </summary>
        public IEnumerable FilteringModes
        {
            get
            {
                if (this.filteringModes == null)
                {
                    this.filteringModes = CollectionViewSource.GetDefaultView(RawFilterModes);
                    if (!this.filteringModes.MoveCurrentTo(Elnolin.Properties.Settings.Default.BIUFilteringMode))
                    {
                        this.filteringModes.MoveCurrentToFirst();
                    }
                    this.filteringModes.CurrentChanged += this.FilteringModes_CurrentChanged;
                }
                return this.filteringModes;
            }
        }

        public override bool CanPlayTo
        {
            get { return false; }
        }

        public string BackItUpDescription
        {
            get
            {
                return Elnolin.Resources.Strings.IDS_BIU_DESCRIPTION1;
            }
        }

        /// <summary>
        /// Fills two placeholders in the resource text. "[WEBSITE_NAME1]" does not contain
        /// "[WEBSITE_NAME]" as a substring, so the first Replace leaves the second placeholder
        /// intact for the second call.
        /// </summary>
        public string BackItUpLearnMore
        {
            get
            {
                string tempUrl = @"https://www.cloud-storage.example/?utm_source=mediahome%20online%20storage%20screen&utm_medium=link&utm_term=learn%20more&utm_campaign=mediahome";
                string title = @"https://www.cloud-storage.example";
                return Elnolin.Resources.Strings.IDS_BIU_LEARN_MORE.Replace("[WEBSITE_NAME]", tempUrl).Replace("[WEBSITE_NAME1]", title);
            }
        }

        /// <summary>
        /// Runs when another filter is picked. A null current item counts as All, and an unchanged
        /// value does nothing. Otherwise the choice is saved to settings before GetFilter runs,
        /// because GetFilter reads that setting.
        /// </summary>
        private void FilteringModes_CurrentChanged(object sender, EventArgs e)
        {
            ImageVideoFilterModes mode = (ImageVideoFilterModes?)this.filteringModes.CurrentItem ?? ImageVideoFilterModes.All;

            if (Elnolin.Properties.Settings.Default.BIUFilteringMode == mode)
            {
                return;
            }

            Elnolin.Properties.Settings.Default.BIUFilteringMode = mode;
            Elnolin.Properties.Settings.Default.Save();
            this.CurrentCollectionView.Filter = GetFilter();
        }

        /// <summary>
        /// Library work such as SetItemsState and ViewOrPlayFiles runs against the local media
        /// library through this adapter.
        /// </summary>
        protected override LibraryAdapter LibraryAdapter
        {
            get { return Ellemex.MediaLibrary.MediaLibraries.LocalLibrary; }
        }

        public override bool IsBrowsingView
        {
            get { return true; }
        }

        #region HeaderBar SupportedActions

        /// <summary>
        /// True in every mode except the account screen.
        /// </summary>
        [PropertyDependency("BackItUpViewMode")]
        public override bool HasTaskbarCenterButtonCutout
        {
            get
            {
                return this.BackItUpViewMode != BackItUpViewMode.Account;
            }
        }

        public override string Title
        {
            get
            {
                // Until CallManager reports a username, the plain title resource is shown.
                if (string.IsNullOrEmpty(this.title))
                {
                    return Elnolin.Resources.Strings.IDS_BIT_LOG_ONLINE_STORAGE1;
                }
                return this.title;
            }
        }

        protected override string ContentType
        {
            get
            {
                return "";
            }
        }

        public override bool IsSidebarVisible
        {
            get { return true; }
        }

        #endregion HeaderBar SupportedActions

        /// <summary>
        /// Saves the size under the current content mode, or under the image and video key when no
        /// mode is set, then derives the item box. For a size of 100, width is 100*0.3*4+25+21 =
        /// 166 and height is 100*0.3*3+23+34+21 = 168.
        /// </summary>
        protected override void OnThumbnailSizeChanged(int newValue)
        {
            KwikViewHelper.Value.SetThumbnailSize(string.IsNullOrEmpty(this.ContentViewMode) ? "MainViewMode.BackItUpImageAndVideoBrowsing" : this.ContentViewMode, newValue);
            var width = newValue * 0.3 * 4 + 25 + 21;
            var height = newValue * 0.3 * 3 + 23 + 34 + 21;
            this.ThumbnailViewItemSize = new Size(width, height);
            this.ReportPropertyChanged("ThumbnailViewItemSize");
        }

        /// <summary>
        /// When IsBIULibrary is false, it leaves music playback and swaps in the breadcrumb list
        /// for the new mode, then reapplies the filter. If signed in, it then opens the root for an
        /// empty path, or relists the last folder, since GoToParent with the full count removes no
        /// entries. When IsBIULibrary is set, GoToParent(0, false) only moves to Media view when
        /// needed. In both cases the main view model takes the thumbnail size stored for the new
        /// mode.
        /// </summary>
        protected override void OnContentViewModeChanged()
        {
            base.OnContentViewModeChanged();
            if (!this.IsBIULibrary)
            {
                ExitMusicPlaybackView(false);
                if (this.ContentViewMode == @"MainViewMode.BackItUpImageAndVideoBrowsing")
                {
                    this.navigationFolderPath = this.navigationImagePath;
                }
                else
                {
                    this.navigationFolderPath = this.navigationMusicPath;
                }
                this.CurrentCollectionView.Filter = GetFilter();
                if (BIUAccountViewModel.Instance.IsAuthenticated)
                {
                    if (this.navigationFolderPath.Count == 0)
                    {
                        GoToDirectory("0");
                    }
                    else
                    {
                        GoToParent(this.navigationFolderPath.Count, false);
                    }
                }
                this.ReportPropertyChanged("Path");
            }
            else
            {
                GoToParent(0, false);
            }

            CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>().ThumbnailSize = (int)KwikViewHelper.Value.GetThumbnailSize(this.ContentViewMode);

            // isBackItUpView becomes true only for the two browsing modes; any other mode leaves
            // it as it was.
            if (this.ContentViewMode == @"MainViewMode.BackItUpImageAndVideoBrowsing" ||
                this.ContentViewMode == @"MainViewMode.BackItUpMusicBrowsing")
            {
                this.isBackItUpView = true;
            }
        }

        public IList<IUIMediaItem> SelectedItems
        {
            get { return this.selectedItems; }
        }

        public bool IsItemInfoEnabled
        {
            get { return false; }
        }

        public bool IsItemInfoVisible
        {
            get { return this.isItemInfoVisible; }
            set
            {
                if (this.isItemInfoVisible == value)
                {
                    return;
                }

                this.isItemInfoVisible = value;
                this.ReportPropertyChanged("IsItemInfoVisible");
            }
        }

        /// <summary>
        /// These explicit ISelectionProvider members all read the selectedItems list that
        /// SetSelectedItems replaces. Items also returns that selection, not every listed cloud
        /// item.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        IEnumerable ISelectionProvider.SelectedItems
        {
            get { return this.SelectedItems; }
        }

        [PropertyDependency("SelectedItems")]
        bool ISelectionProvider.IsSingleSelection
        {
            get { return this.SelectedItems.Count == 1; }
        }

        [PropertyDependency("SelectedItems")]
        bool ISelectionProvider.IsEmptySelection
        {
            get { return this.SelectedItems.Count == 0; }
        }

        SelectionSource ISelectionProvider.SelectionSource
        {
            get { return SelectionSource.MainView; }
        }

        IEnumerable ISelectionProvider.Items
        {
            get { return this.SelectedItems; }
        }

        System.ComponentModel.GroupDescription ISelectionProvider.Description
        {
            get { return null; }
        }

        SortDescription? ISelectionProvider.SortDescription
        {
            get { return null; }
        }

        /// <summary>
        /// Starts with an empty handler so that ReportSelectionChanged can invoke it without a null
        /// check even when nobody has subscribed.
        /// </summary>
        private event EventHandler selectionChanged = (sender, e) => { };
        event System.EventHandler ISelectionProvider.SelectionChanged
        {
            add
            {
                this.selectionChanged += value;
            }
            remove
            {
                this.selectionChanged -= value;
            }
        }

        public virtual bool CanZoom
        {
            get { return true; }
        }

        public virtual bool IsZoomVisible
        {
            get { return true; }
        }

        public virtual bool CanChangeMediaItemDisplayMode
        {
            get { return true; }
        }

        public virtual bool IsMediaItemDisplayModesSelectorVisible
        {
            get { return true; }
        }

        /// <summary>
        /// The getter reads the mode stored for the current ContentViewMode, so it follows
        /// content-mode switches. The setter passes the new mode to the music playback view, stores
        /// it for this content mode and raises the change. It also clears the selection when this
        /// is the current content view.
        /// </summary>
        [PropertyDependency("ContentViewMode")]
        public virtual MediaItemDisplayMode MediaItemDisplayMode
        {
            get
            {
                return KwikViewHelper.Value.GetMediaItemDisplayMode(this.ContentViewMode);
            }
            set
            {
                if (value == this.MediaItemDisplayMode)
                {
                    return;
                }
                this.lazyMusicPlaybackView.Value.MediaItemDisplayMode = value;
                this.mediaItemDisplayMode = value;
                KwikViewHelper.Value.SetMediaItemDisplayMode(this.ContentViewMode, value);
                this.ReportPropertyChanged("MediaItemDisplayMode");
                if (object.ReferenceEquals(MainView.CurrentContentViewModel, this))
                {
                    this.SetSelectedItems(null);
                }
            }
        }

        /// <summary>
        /// Only the image and video mode reports a position entry; every other mode gets an empty
        /// list. Each read builds a new list.
        /// </summary>
        public IEnumerable<string> Positions
        {
            get
            {
                if (ContentViewMode == "MainViewMode.BackItUpImageAndVideoBrowsing")
                {
                    return new List<string>() { "PositionRight4" };
                }

                return new List<string>();
            }
        }

        /// <summary>
        /// Null becomes the empty list. After bindings and ISelectionProvider listeners are told,
        /// InvalidateRequerySuggested makes WPF query CanExecute again for commands such as
        /// DownloadFilesCommand and PlayFilesCommand, whose conditions read the selection.
        /// </summary>
        public void SetSelectedItems(IList<IUIMediaItem> value)
        {
            this.selectedItems = value ?? EmptyItemsList;
            this.ReportPropertyChanged("SelectedItems");
            this.ReportSelectionChanged(this, EventArgs.Empty);
            CommandManager.InvalidateRequerySuggested();
        }

        private void ReportSelectionChanged(MainViewModelBase viewModel, EventArgs e)
        {
            this.selectionChanged(viewModel, e);
        }

        /// <summary>
        /// Resets to the signed-out screen. It stops music playback outright and clears both
        /// breadcrumb lists. If a listing is running, it stops it and empties items; with no
        /// running listing, items is left as it is.
        /// </summary>
        public void GotoAccountView()
        {
            ExitMusicPlaybackView(true);
            this.BackItUpViewMode = BackItUpViewMode.Account;
            this.IsLoading = false;
            navigationMusicPath.Clear();
            navigationImagePath.Clear();
            if (this.entriesEnumerator != null)
            {
                this.entriesEnumerator.StopListEntries();
                this.entriesEnumerator = null;
                this.items.Clear();
            }
        }

        /// <summary>
        /// Prepares Media view for the current content mode. It uses the music breadcrumb only in
        /// music browsing mode and the image and video breadcrumb for any other mode. It then
        /// clears CallManager's connection-break flag, switches to Media mode and asks
        /// BackItUpFilesManager to refresh.
        /// </summary>
        public void GoToMediaView()
        {
            this.IsLoading = true;
            if (this.ContentViewMode == @"MainViewMode.BackItUpMusicBrowsing")
            {
                this.navigationFolderPath = this.navigationMusicPath;
            }
            else
            {
                this.navigationFolderPath = this.navigationImagePath;
            }

            Elnolin.Sdk.Helper.BackItUp.CallManager.Instance.IsConnectionBreak = false;
            this.BackItUpViewMode = BackItUpViewMode.Media;
            BackItUpFilesManager.Refresh();
        }

        /// <summary>
        /// With IsBIULibrary set, this only shows Media view in its loading state. Otherwise it
        /// appends a breadcrumb for id and lists that folder, unless id is already in the path. The
        /// name comes from the root resource when the path is empty, or else from a directory in
        /// items with that id. If no name is found, nothing changes.
        /// </summary>
        public void GoToDirectory(string id)
        {
            if (this.IsBIULibrary)
            {
                this.IsLoading = true;
                this.BackItUpViewMode = BackItUpViewMode.Media;
                return;
            }
            if (!this.navigationFolderPath.Any(entry => entry.Id == id))
            {
                string name = null;
                if (this.navigationFolderPath.Count == 0)
                {
                    name = Elnolin.Resources.Strings.IDS_BIU_ROOT_DIRECTORY;
                }
                else
                {
                    var viewModel = this.items.FirstOrDefault(item => item.Id == id) as CloudDirectoryViewModel;
                    if (viewModel != null)
                    {
                        name = viewModel.DisplayName;
                    }
                }

                if (!string.IsNullOrEmpty(name))
                {
                    this.IsLoading = true;

                    if (this.navigationFolderPath.Count > 0)
                    {
                        this.navigationFolderPath.Last().IsLast = false;
                    }
                    // Depth and IsFirst read the count before the Add, and the previous last entry
                    // has just lost IsLast. With two entries already present, the new button gets
                    // Depth 3 and IsFirst false. Depth equals the entry count that GoToParent
                    // keeps, so GoToParent(3, ...) leaves this button last.
                    this.navigationFolderPath.Add(
                        new SelectablePathButton
                        {
                            Id = id,
                            Depth = this.navigationFolderPath.Count + 1,
                            Name = name,
                            IsFirst = this.navigationFolderPath.Count == 0,
                            IsLast = true,
                            IsLoading = true,
                            SelectedAction = GoToParent,
                        });

                    // Makes the new button the current item of the Path view.
                    this.Path.MoveCurrentToLast();

                    this.BackItUpViewMode = BackItUpViewMode.Media;
                    // ListEntries reads the last breadcrumb entry, so it must run after the Add.
                    this.ListEntries(false);
                }
            }
        }

        /// <summary>
        /// With IsBIULibrary set, it only switches to Media view in its loading state, and only
        /// when not already in Media mode and auto logon is on. Otherwise depth is the number of
        /// breadcrumb entries to keep: with four entries, depth 2 removes indexes 2 and 3. The new
        /// last entry is then marked last and loading and its folder is listed, with isRefresh
        /// bypassing the cache.
        /// </summary>
        public void GoToParent(int depth, bool isRefresh)
        {
            if (this.IsBIULibrary)
            {
                if (this.BackItUpViewMode != BackItUpViewMode.Media && BIUAccountViewModel.Instance.IsAutoLogOn)
                {
                    this.IsLoading = true;
                    this.BackItUpViewMode = BackItUpViewMode.Media;
                }
                return;
            }

            while (depth < this.navigationFolderPath.Count)
            {
                navigationFolderPath.RemoveAt(depth);
            }

            this.ExitMusicPlaybackView(false);
            this.IsLoading = true;
            // Precondition: at least one entry must remain after the removal loop, since Last()
            // throws on an empty list.
            this.navigationFolderPath.Last().IsLoading = true;
            this.navigationFolderPath.Last().IsLast = true;
            this.Path.MoveCurrentToLast();

            this.BackItUpViewMode = BackItUpViewMode.Media;
            this.ListEntries(isRefresh);
        }

        /// <summary>
        /// Lists the folder at the end of the breadcrumb. Any earlier listing is stopped and items
        /// emptied first, so results from two folders never mix. Without isRefresh, a listing
        /// cached by BackItUpStoreHelper is used and nothing is fetched. With isRefresh, the cached
        /// copy is removed and the folder is fetched again.
        /// </summary>
        private void ListEntries(bool isRefresh)
        {
            if (this.entriesEnumerator != null)
            {
                this.entriesEnumerator.StopListEntries();
                this.entriesEnumerator = null;
            }
            this.items.Clear();
            // Rebuilds the view at once so the empty folder is shown while loading.
            this.ReportCollectionViewChanged();

            string name = this.navigationFolderPath.Last().Name;
            string parentId = this.navigationFolderPath.Last().Id;
            BIUFolderMetadata folderFromStore = isRefresh ? null : BackItUpStoreHelper.Instance.GetFolderByNameId(name, parentId);
            if (folderFromStore != null)
            {
                this.IsLoading = false;
                this.navigationFolderPath.Last().IsLoading = false;
                // During a connection break the cached items are not loaded, so the folder shows
                // as empty with loading already cleared.
                if (CallManager.Instance.IsConnectionBreak == false)
                {
                    // Replaces the collection instead of filling it, so the next call must rebuild
                    // the view to follow the new instance.
                    this.items = new ObservableCollection<CloudItemViewModel>
                        (
                        BackItUpStoreHelper.Instance.RetrieveFolderItems(folderFromStore)
                        );
                    this.ReportCollectionViewChanged();
                }

                return;
            }
            else
            {
                if (isRefresh)
                {
                    BackItUpStoreHelper.Instance.RemoveFolderByNameId(name, parentId);
                }
            }

            // EnumEntries receives a factory that builds a ListEntriesCall from a parent id, an
            // offset and a count, plus the folder id, the Dispatcher and the items collection to
            // fill. The final callback runs when the listing ends.
            this.entriesEnumerator = new EnumEntries(
                (pId, offset, count) => new ListEntriesCall(pId, offset, count),
                parentId,
                true,
                this.Dispatcher,
                this.items,
                (count) => 
                {
                    // On completion it clears both loading flags and rebuilds the view. It then
                    // flags listed ids that already exist in the local library and stores this
                    // folder's items under its name, id and depth, so a later visit without
                    // refresh skips the fetch.
                    this.IsLoading = false;
                    this.navigationFolderPath.Last().IsLoading = false;
                    this.ReportCollectionViewChanged();
                    this.SetItemsState(this.items.Select(it => it.Id).ToList(), true);

                    BackItUpStoreHelper.Instance.StoreCurrentFolderItems(name, parentId, this.navigationFolderPath.Count, this.items.ToList());
                });

            // Started only after the field is set, so GotoAccountView or a later ListEntries can
            // stop it.
            this.entriesEnumerator.ListEntries();
        }

        /// <summary>
        /// Dropping the cached view makes CurrentCollectionView build one over the collection items
        /// refers to now. The filter is assigned to the view that comes back, and bindings are told
        /// to read it again.
        /// </summary>
        private void ReportCollectionViewChanged()
        {
            this.currentCollectionView = null;
            this.CurrentCollectionView.Filter = GetFilter();
            this.ReportPropertyChanged("CurrentCollectionView");
        }

        /// <summary>
        /// Picks a predicate from the content mode and the saved setting. In image and video mode,
        /// Photos gives images only, Videos gives videos only, and any other value, such as All,
        /// gives both. Every other content mode shows audio only.
        /// </summary>
        private Predicate<object> GetFilter()
        {
            if (this.ContentViewMode == @"MainViewMode.BackItUpImageAndVideoBrowsing")
            {
                if (Elnolin.Properties.Settings.Default.BIUFilteringMode == ImageVideoFilterModes.Photos)
                {
                    return FilterImage;
                }
                else if (Elnolin.Properties.Settings.Default.BIUFilteringMode == ImageVideoFilterModes.Videos)
                {
                    return FilterVideo;
                }
                return FilterImageAndVideo;
            }
            return FilterMusic;
        }

        /// <summary>
        /// Each filter rejects objects that are not CloudItemViewModel and asks the item whether it
        /// is one of the wanted kinds; how folders answer is left to IsDesireMediaKind.
        /// </summary>
        private bool FilterImageAndVideo(object obj)
        {
            var item = obj as CloudItemViewModel;
            if (item == null)
            {
                return false;
            }
            return item.IsDesireMediaKind(MediaKind.Image, MediaKind.Video);
        }

        private bool FilterImage(object obj)
        {
            var item = obj as CloudItemViewModel;
            if (item == null)
            {
                return false;
            }
            return item.IsDesireMediaKind(MediaKind.Image);
        }

        private bool FilterVideo(object obj)
        {
            var item = obj as CloudItemViewModel;
            if (item == null)
            {
                return false;
            }
            return item.IsDesireMediaKind(MediaKind.Video);
        }

        private bool FilterMusic(object obj)
        {
            var item = obj as CloudItemViewModel;
            if (item == null)
            {
                return false;
            }
            return item.IsDesireMediaKind(MediaKind.Audio);
        }

        /// <summary>
        /// Flags cloud items as downloaded or not, and an empty id list returns at once. For true,
        /// the local library is queried through LibraryAdapter for files whose HashValueAtImport is
        /// among the ids, and only matching non-folder items are flagged. For false, every item
        /// with a listed id is flagged without a query. The item updates are posted to the
        /// Dispatcher.
        /// </summary>
        private void SetItemsState(IEnumerable<string> itemIds, bool state)
        {
            if (!itemIds.Any())
            {
                return;
            }

            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                if (state)
                {
                    // ToList gathers the ids inside the library callback, so the Dispatcher
                    // callback works on a plain list.
                    var downloadedFileIds = mediaLibrary.Entities.File.Where(f => itemIds.Contains(f.HashValueAtImport))
                    .Select(f => f.HashValueAtImport).ToList();

                    if (downloadedFileIds.Any())
                    {
                        this.Dispatcher.BeginInvoke(
                        new Action(
                        ()  =>
                        {
                            items.Where(it => !it.IsDirectory && downloadedFileIds.Contains(it.Id)).ToList().ForEach(
                                (it) =>
                                {
                                    it.IsFileDownloaded = state;
                                });
                        }));
                    }
                }
                else
                {
                    this.Dispatcher.BeginInvoke(
                        new Action(
                        () =>
                        {
                            items.Where(it => itemIds.Contains(it.Id)).ToList().ForEach(
                                (it) =>
                                {
                                    it.IsFileDownloaded = state;
                                });
                        }));
                }
            });
        }

        /// <summary>
        /// Passes the same ids and state to every folder in the current listing so each can update
        /// the items it holds.
        /// </summary>
        private void SetFolderItemsState(IEnumerable<string> itemIds, bool state)
        {
            List<CloudDirectoryViewModel> folders = this.items.OfType<CloudDirectoryViewModel>().ToList();
            if (folders.Any())
            {
                folders.ForEach(
                    (fd) =>
                    {
                        fd.UpdateItemsState(itemIds, state);
                    });
            }
        }

        /// <summary>
        /// The first selected file decides what opens. If it is local, every local file in the
        /// selection opens; if not, only its id is recorded. Either way, every file not yet local
        /// is downloaded. For a selection of A (remote) and B (local), nothing opens, A's id is
        /// recorded and A is downloaded.
        /// </summary>
        public void HandleSelectedFiles()
        {
            var cloudFiles = this.SelectedItems.OfType<CloudFileViewModel>();
            if (!cloudFiles.IsNullOrEmpty())
            {
                var firstFile = cloudFiles.First();
                if (firstFile.IsFileDownloaded)
                {
                    var files = cloudFiles.Where(f => f.IsFileDownloaded).Select(f => f.File).ToList();
                    this.ViewOrPlayFiles(files);
                }
                else
                {
                    this.previewDownloadingFiles.Add(firstFile.File.Id);
                }

                var filesToDownload = cloudFiles.Where(f => !f.IsFileDownloaded).Select(f => f).ToList();
                if (filesToDownload.Any())
                {
                    this.DownloadItems(filesToDownload, -1);
                }
            }
        }

        /// <summary>
        /// A double-click opens a local file at once, or records a remote file's id and downloads
        /// it. Objects other than CloudFileViewModel are ignored.
        /// </summary>
        public void HandleDoubleClickFile(object item)
        {
            var cloudFile = item as CloudFileViewModel;
            if (cloudFile != null)
            {
                var files = new List<Elnolin.Sdk.Helper.BackItUp.File>() { cloudFile.File };

                if (!cloudFile.IsFileDownloaded)
                {
                    this.previewDownloadingFiles.Add(cloudFile.Id);
                    this.DownloadFiles(files, -1);
                }
                else
                {
                    this.ViewOrPlayFiles(files);
                }
            }
        }

        /// <summary>
        /// Splits the mix into files and folders and downloads each group through its own path;
        /// other objects are ignored. A category of -1 lets the download step choose an album or
        /// playlist.
        /// </summary>
        public void DownloadItems(IEnumerable<object> cloudItems, int category)
        {
            var cloudFiles = cloudItems.OfType<CloudFileViewModel>().ToList();
            if (cloudFiles.Any())
            {
                this.DownloadFiles(cloudFiles.Select(cf => cf.File), category);
            }

            var cloudFolders = cloudItems.OfType<CloudDirectoryViewModel>().ToList();
            if (cloudFolders.Any())
            {
                this.DownloadDirectories(cloudFolders.Select(fd => fd.Directory), category);
            }
        }

        /// <summary>
        /// A category of -1 is replaced by a new album or playlist id when the
        /// BIUDownloadAddToAlbumOrPlaylist setting is on; otherwise it is passed on unchanged. The
        /// local target folders are set from settings before each download, so setting changes
        /// apply to the next download.
        /// </summary>
        private void DownloadFiles(IEnumerable<Elnolin.Sdk.Helper.BackItUp.File> files, int category)
        {
            if (files.Any())
            {
                if (category == -1 && Elnolin.Properties.Settings.Default.BIUDownloadAddToAlbumOrPlaylist)
                {
                    category = this.GetBIUAlbumOrPlaylist();
                }

                CallManager.Instance.DownloadManager.SetLocalDirectories(
                    Elnolin.Properties.Settings.Default.BIUDownloadImageFolder,
                    Elnolin.Properties.Settings.Default.BIUDownloadVideoFolder,
                    Elnolin.Properties.Settings.Default.BIUDownloadMusicFolder,
                    Elnolin.Properties.Settings.Default.BIUDownloadTemporaryFolder);

                CallManager.Instance.DownloadManager.DownloadFiles(files, category, false);
            }
        }

        private void DownloadDirectories(IEnumerable<Elnolin.Sdk.Helper.BackItUp.Directory> directories, int category)
        {
            if (directories.Any())
            {
                if (category == -1 && Elnolin.Properties.Settings.Default.BIUDownloadAddToAlbumOrPlaylist)
                {
                    category = this.GetBIUAlbumOrPlaylist();
                }

                CallManager.Instance.DownloadManager.SetLocalDirectories(
                    Elnolin.Properties.Settings.Default.BIUDownloadImageFolder,
                    Elnolin.Properties.Settings.Default.BIUDownloadVideoFolder,
                    Elnolin.Properties.Settings.Default.BIUDownloadMusicFolder,
                    Elnolin.Properties.Settings.Default.BIUDownloadTemporaryFolder);

                // Folder downloads are limited to the media kinds of the current content mode:
                // images and videos in that mode, audio in any other.
                if (this.ContentViewMode == @"MainViewMode.BackItUpImageAndVideoBrowsing")
                {
                    CallManager.Instance.DownloadManager.DownloadDirectories(directories, category, false, MediaKind.Image, MediaKind.Video);
                }
                else
                {
                    CallManager.Instance.DownloadManager.DownloadDirectories(directories, category, false, MediaKind.Audio);
                }
            }
        }

        /// <summary>
        /// Creates an album in image and video mode, or a playlist in any other mode, named by the
        /// resource. It returns that id offset by 40000, the form then passed as category to the
        /// download manager.
        /// </summary>
        private int GetBIUAlbumOrPlaylist()
        {
            if (this.ContentViewMode == @"MainViewMode.BackItUpImageAndVideoBrowsing")
            {
                var albumManager = CompositionHelper.Default.Container.GetExportedValue<Elnolin.ViewModels.AlbumManagerViewModel>();
                return 40000 + (int)albumManager.CreateAlbumWithName(Elnolin.Resources.Strings.IDS_BIT_ALBUM_NAME);
            }
            else
            {
                var playlistManager = CompositionHelper.Default.Container.GetExportedValue<Elnolin.ViewModels.PlaylistManager>();
                return 40000 + (int)playlistManager.CreatePlaylistWithName(Elnolin.Resources.Strings.IDS_BIT_PLAYLIST_NAME);
            }
        }

        private void DownloadManager_FileDownloaded(object sender, Elnolin.Sdk.Helper.BackItUp.FileDownloadedEventArgs e)
        {
            if (!e.Succeeded)
            {
                return;
            }

            this.LibraryAdapter.Invoke(
                mediaLibrary =>
                {
                    var file = this.AddFile(mediaLibrary, e.FileUpdateInfo, e.Drive, e.FileId);

                    if (file == null)
                    {
                        return;
                    }

                    switch (file.MediaKind)
                    {
                        case MediaKind.Image:
                            CompositionHelper.Default.Container.GetExportedValue<ImageEditViewModel>().ShowImage(
                                new LibraryItemViewModel(file));
                            break;
                        case MediaKind.Video:
                            if (file.GetExtensionPart().Equals(".m4a", StringComparison.OrdinalIgnoreCase))
                            {
                                PlayMusic(new List<LibraryItemViewModel>
                                {
                                    new LibraryItemViewModel(file)
                                });
                            }
                            else
                            {
                                this.MainView.TrySelectView("MainViewMode.VideoPlayback");
                                CompositionHelper.Default.Container.GetExportedValue<VideoPlaybackViewModel>()
                                    .Play(file);
                            }
                            break;

                        case MediaKind.Audio:
                            PlayMusic(new List<LibraryItemViewModel>
                            {
                                new LibraryItemViewModel(file)
                            });
                            break;
                    }
                },
                DispatcherPriority.Normal);
        }

        private Ellemex.Framework.MediaLibrary.File AddFile(MediaLibrary mediaLibrary, FileUpdateInfo fileUpdateInfo, Drive drive, string fileId)
        {
            var fileSystem = IndexingManager.LocalFileSystem.Instance;

            IFileInfo fileInfo = fileSystem.GetFileInfo(fileUpdateInfo.FileUri);
            if (fileInfo == null)
            {
                return null;
            }

            Uri folderUri = fileSystem.GetDirectoryName(fileUpdateInfo.FileUri);
            string title = LibraryPathHelper.GetFileNamePart(fileUpdateInfo.FileUri);
            string folderNamePart = LibraryPathHelper.GetFolderNamePart(folderUri);
            Folder folder = mediaLibrary.ForceFolder(drive, folderNamePart);
            var file = folder.GetFile(fileUpdateInfo.FileUri);
            if (file == null)
            {
                file = Ellemex.Framework.MediaLibrary.File.CreateFile(
                    0,
                    folder.PKFolder,
                    title,
                    LibraryPathHelper.GetExtensionPart(fileUpdateInfo.FileUri),
                    fileUpdateInfo.Metadata.FileSize,
                    fileInfo.LastWriteTimeUtc,
                    fileInfo.CreationTimeUtc,
                    fileUpdateInfo.Metadata.MediaKind.ToString(),
                    fileSystem.GetLocalizedFolderName(folderUri),
                    MediaLibrary.GenerateGuid(),
                    DateTime.Now);

                file.Folder = folder;
                file.Title = title;
                file.ThumbnailState = ThumbnailState.Thumbnail_NotStarted;

                mediaLibrary.Entities.AddToFile(file);
            }
            else
            {
                file.ThumbnailState = ThumbnailState.Thumbnail_NotStarted;
            }

            if (file.EntityState != System.Data.Entity.EntityState.Deleted
                && file.EntityState != System.Data.Entity.EntityState.Detached)
            {
                file.HashValueAtImport = fileId;
                file.UpdateMetadataFrom(fileUpdateInfo.Metadata);
            }

            return file;
        }

        /// <summary>
        /// Opens downloaded cloud files from the local library. Through LibraryAdapter, cloud ids
        /// are matched to local files by HashValueAtImport and ids without a local file are
        /// skipped. The kind of viewer is then chosen on the Dispatcher.
        /// </summary>
        private void ViewOrPlayFiles(IList<Elnolin.Sdk.Helper.BackItUp.File> cloudFiles)
        {
            if (cloudFiles.IsNullOrEmpty())
            {
                return;
            }

            LibraryAdapter.BeginInvoke(
               (mediaLibrary) =>
               {
                   var fileIds = cloudFiles.Select(f => f.Id).ToList();
                   var localFiles = mediaLibrary.Entities.File.Where(f => fileIds.Contains(f.HashValueAtImport)).ToList();
                   IList<Ellemex.Framework.MediaLibrary.File> playList = new List<Ellemex.Framework.MediaLibrary.File>();

                   foreach (var id in fileIds)
                   {
                       // Looping over fileIds rather than localFiles keeps the order of the cloud
                       // list.
                       var file = localFiles.FirstOrDefault(localFile => localFile.HashValueAtImport == id);
                       if (file != null)
                       {
                           playList.Add(file);
                       }
                   }

                   var libItems = (from f in playList select new LibraryItemViewModel(f)).ToList();

                   if (libItems.Any())
                   {
                       this.Dispatcher.BeginInvoke(
                        new Action(
                        () =>
                        {
                            // All videos go to video playback, all images to image edit, and all
                            // audio to music playback. A mix that has any image opens only its
                            // images, and a mix with videos but no image plays only its videos.
                            // For example, a song, a photo and a clip open just the photo, while a
                            // song and a clip play just the clip.
                            if (libItems.All(item => MediaKind.Video == item.MediaKind))
                            {
                                ICollectionView items = CollectionViewSource.GetDefaultView(libItems);
                                if (items != null && this.MainView.TrySelectView("MainViewMode.VideoPlayback"))
                                {
                                    CompositionHelper.Default.Container.GetExportedValue<VideoPlaybackViewModel>()
                                        .Play(items);
                                }
                                return;
                            }
                            else if (libItems.All(item => MediaKind.Image == item.MediaKind))
                            {
                                ICollectionView items = CollectionViewSource.GetDefaultView(libItems);
                                if (items != null)
                                {
                                    CompositionHelper.Default.Container.GetExportedValue<ImageEditViewModel>().SetItems(
                                        items,
                                        ImageEditMode.Normal,
                                        null);
                                    this.MainView.TrySelectView("MainViewMode.ImageEdit");
                                }
                                return;
                            }
                            else if (libItems.All(item => MediaKind.Audio == item.MediaKind))
                            {
                                this.PlayMusic(libItems);
                            }
                            else if (libItems.FirstOrDefault(it => it.MediaKind == MediaKind.Image) != null)
                            {
                                var items = CollectionViewSource.GetDefaultView(libItems.Where(it => it.MediaKind == MediaKind.Image));
                                if (items != null)
                                {
                                    CompositionHelper.Default.Container.GetExportedValue<ImageEditViewModel>().SetItems(
                                        items,
                                        ImageEditMode.Normal,
                                        null);
                                    this.MainView.TrySelectView("MainViewMode.ImageEdit");
                                }
                            }
                            else if (libItems.FirstOrDefault(it => it.MediaKind == MediaKind.Video) != null)
                            {
                                ICollectionView items = CollectionViewSource.GetDefaultView(libItems.Where(it => it.MediaKind == MediaKind.Video));
                                if (items != null && this.MainView.TrySelectView("MainViewMode.VideoPlayback"))
                                {
                                    CompositionHelper.Default.Container.GetExportedValue<VideoPlaybackViewModel>().Play(items);
                                }
                            }
                        }));
                   }
               });
        }

        /// <summary>
        /// Reads -1 when SpaceDescription shows a byte size instead of a percentage.
        /// </summary>
        public double UsedPercentage
        {
            get
            {
                return this.usedPercentage;
            }
        }

        /// <summary>
        /// A non-negative percentage uses the percentage text. Otherwise the byte count is divided
        /// by 1024 while it stays above 1024, one unit step each time. 5,000,000 bytes becomes
        /// 4882.8 and then 4.77 at order 2, the MB unit. Exactly 1024 stays as 1024 bytes because
        /// the test is strict.
        /// </summary>
        public string SpaceDescription
        {
            get
            {
                if (this.usedPercentage >= 0)
                {
                    return string.Format(
                        CultureInfo.InvariantCulture,
                        Elnolin.Resources.Strings.IDS_BIU_USED_PERCENTAGE,
                        this.usedPercentage);
                }
                else
                {
                    double n = this.used;
                    int order = 0;

                    String[] units = { Elnolin.Resources.Strings.IDS_UNIT_BYTES,
                            Elnolin.Resources.Strings.IDS_UNIT_KB,
                            Elnolin.Resources.Strings.IDS_UNIT_MB,
                            Elnolin.Resources.Strings.IDS_UNIT_GB };
                    while (n > 1024)
                    {
                        order++;
                        n = n / 1024;
                    }

                    return string.Format(
                        CultureInfo.InvariantCulture,
                        Elnolin.Resources.Strings.IDS_BIU_USED,
                        n,
                        units[order]);
                }
            }
        }

        /// <summary>
        /// A new command is built on each read. It can run when the selection has any item, and it
        /// downloads the whole selection, files and folders alike.
        /// </summary>
        public ICommand DownloadFilesCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => { return selectedItems.Any(); },
                    ExecuteCallback = (p) =>
                    {
                        this.DownloadItems(this.selectedItems, -1);
                    }
                };
            }
        }

        /// <summary>
        /// Enabled only for a non-empty selection with no folders in it; running it goes through
        /// HandleSelectedFiles.
        /// </summary>
        public ICommand PlayFilesCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (p) =>
                    {
                        var directories = this.SelectedItems.OfType<CloudDirectoryViewModel>();
                        if (this.SelectedItems.IsNullOrEmpty() || directories.Any())
                        {
                            return false;
                        }

                        return true;
                    },
                    ExecuteCallback = (p) =>
                    {
                        this.HandleSelectedFiles();
                    }
                };
            }
        }

        /// <summary>
        /// Builds a music view sorted by track number and then name over the given items. In the
        /// playback view, it selects the items whose local file HashValueAtImport matches a
        /// selected cloud file id. Playback starts only if switching to the playback view succeeds.
        /// </summary>
        private void PlayMusic(IEnumerable<LibraryItemViewModel> itemsToPlay)
        {
            if (itemsToPlay == null)
            {
                return;
            }

            var musicCustomSort = new MusicCustomSort(
                new SortDescriptionCollection(),
                null,
                new SortDescriptionCollection { new SortDescription("TrackNumber", ListSortDirection.Ascending), new SortDescription("DisplayName", ListSortDirection.Ascending) });

            var customCollectionView = new CustomCollectionView(
                new ObservableCollection<IUIMediaItem>(itemsToPlay),
                new DetailViewGroupFactory(musicCustomSort),
                musicCustomSort,
                false);

            // Position -1 puts the view before its first item, so it has no current item.
            customCollectionView.MoveCurrentToPosition(-1);

            var selectedIds = this.SelectedItems.OfType<CloudFileViewModel>().Select(f => f.Id).ToList();
            this.lazyMusicPlaybackView.Value.SetSelectedItems(itemsToPlay.Where(it => selectedIds.Contains(it.FileEntity.HashValueAtImport)).OfType<IUIMediaItem>().ToList());
            if (this.MainView.TrySelectView("MainViewMode.BackItUpMusicPlayback", this.ItemContext))
            {
                this.lazyMusicPlaybackView.Value.Play(customCollectionView);
            }
        }

        /// <summary>
        /// With isStop false, it leaves the playback screen: if music playback is showing and
        /// switching back to browsing works, the music browsing thumbnail size is restored on this
        /// view and the main view model. With isStop true, it runs the playback StopCommand when
        /// that can execute, without changing views.
        /// </summary>
        private void ExitMusicPlaybackView(bool isStop)
        {
            if (!isStop)
            {
                if (this.MainView.ViewMode == @"MainViewMode.BackItUpMusicPlayback" &&
                    this.MainView.TrySelectView("MainViewMode.BackItUpBrowsing", this.ItemContext))
                {
                    this.ThumbnailSize = (int)KwikViewHelper.Value.GetThumbnailSize("MainViewMode.BackItUpMusicBrowsing");
                    CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>().ThumbnailSize = this.ThumbnailSize;
                }
            }
            else
            {
                if (this.lazyMusicPlaybackView.Value.StopCommand.CanExecute(null))
                {
                    this.lazyMusicPlaybackView.Value.StopCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Returns 0, meaning no drop, when the trial has expired or there are no arguments or
        /// data. It also returns 0 for a list stored under the DragDropHelper type. Any other
        /// payload is judged by MainView.CanDrop with index -1.
        /// </summary>
        public int CanDrop(DragEventArgs e, int insertionIndex)
        {
            if (LicenseHelper.IsTrialExpired())
            {
                return 0;
            }

            if (e == null)
            {
                return 0;
            }

            if (e.Data != null)
            {
                // cannot drag from mh onto dlna/bit right now
                if (e.Data.GetData(typeof(DragDropHelper)) is IList)
                {
                    return 0;
                }

                // drop items from outside ...
                else
                {
                    return this.MainView.CanDrop(e, -1);
                }
            }

            return 0;
        }

        /// <summary>
        /// Data from outside the app goes to MainView.Drop. For an in-app list, only
        /// LibraryItemViewModel items that are local files and not offline are considered.
        /// </summary>
        public void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
            if (e == null)
            {
                return;
            }
            if (e.Data != null)
            {
                var draggedItems = e.Data.GetData(typeof(DragDropHelper)) as IList;
                if (draggedItems == null)
                {
                    this.MainView.Drop(e, -1, null);
                    return;
                }

                IList<LibraryItemViewModel> selectedItems = draggedItems.OfType<LibraryItemViewModel>().Where(item => !item.IsFileOffline && item.IsLocalFile).ToList();

                // More than 1000 uploadable items shows the limit message and uploads nothing.
                if (selectedItems.Count > 1000)
                {
                    UXMessageBox.Show((NeverShowAgain)null, Elnolin.Sdk.Resources.Strings.IDS_BIU_UPLOAD_LIMITATION, MessageBoxButton.OK);
                    return;
                }

                // The analytics label is chosen from the current cloud listing, not from the
                // dropped items. All is true on an empty listing, so an empty folder gives the
                // music label.
                string uploadAction = "Upload photo&video to cloud";
                if (this.items.All(item => item.MediaKind == MediaKind.Audio))
                {
                    uploadAction = "Upload Music to cloud";
                }
                else if (this.items.All(item => item.MediaKind == MediaKind.Image))
                {
                    uploadAction = "Upload photo to cloud";
                }
                else if (this.items.All(item => item.MediaKind == MediaKind.Video))
                {
                    uploadAction = "Upload Video to cloud";
                }
                GAnalyticsHelper.TrackEvent("Happend Screen", new[] { "General", "Upload to Ellemex Cloud", uploadAction });

                var expectSize = selectedItems.Sum(item => item.FileSize);
                // Signed in, or holding a non-empty BIUPermanentToken: each item is uploaded only
                // if the total fits in Available. With items of 300 and 500 bytes and Available at
                // 700, the total of 800 is too large, so the space message shows and nothing is
                // uploaded.
                if (BIUAccountViewModel.Instance.IsAuthenticated || !string.IsNullOrEmpty(BIUPermanentToken))
                {
                    if (expectSize > BIUAccountViewModel.Instance.Available)
                    {
                        UXMessageBox.Show(Elnolin.Sdk.Resources.Strings.IDS_SEND_IT_SPACE_NOT_ENOUGH);
                    }
                    else
                    {
                        // upload to cloud.
                        foreach (var item in selectedItems)
                        {
                            CallManager.Instance.FileManager.UploadFile(item.Uri.OriginalString, item.MimeType, item.FileSize, item.FileModificationTime);
                        }
                    }

                    // Runs whether or not the upload went ahead. It covers dropped slideshows that
                    // have at least one slide not offline.
                    TranscodeProgressViewModel.Show(
                        draggedItems.OfType<SlideshowViewModel>().Where(
                            item => !item.Items.IsNullOrEmpty() && item.Items.OfType<ISlideshowItem>().Any(slide => !slide.IsFileOffline)).ToList());
                }
                else
                {
                    // Not signed in: the account dialog gets the items, their total size and a
                    // callback that shows the same slideshow progress and returns true. The dialog
                    // opens modally over the active window.
                    var statpanel = new BIUAccountDialog(null, false, selectedItems, false, () =>
                    {
                        TranscodeProgressViewModel.Show(
                              draggedItems.OfType<SlideshowViewModel>().Where(
                                  item => !item.Items.IsNullOrEmpty() && item.Items.OfType<ISlideshowItem>().Any(slide => !slide.IsFileOffline)).ToList());
                        return true;
                    }, expectSize);
                    statpanel.Owner = Application.Current.FindActiveWindow();
                    statpanel.ShowDialog();
                    return;
                }
            }
        }

        /// <summary>
        /// Only changes the loading indicator when IsBIULibrary is set and the view is in Media
        /// mode; otherwise the call has no effect.
        /// </summary>
        public void ShowIndicator(bool isShow)
        {
            if (this.IsBIULibrary && this.backItUpViewMode == BackItUpViewMode.Media)
            {
                this.IsLoading = isShow;
            }
        }
    }
}
