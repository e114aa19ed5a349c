using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.SmmContracts;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.License;
using Ellemex.MediaLibrary;
using Elnolin.Dialogs;
using Elnolin.Helper;
using Elnolin.IndexingManager;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Elnolin.Tasks;
using MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The hub's main view model (the main window's DataContext): it shows one view model at a time, chosen by its view
    /// mode; offers the commands that act on the current view's selection; takes the drops and the files that the views
    /// hand on; starts the library's upgrade and scanning; and adds the demo content on the first start.
    /// </summary>
    [Export]
    [Export(typeof(IMainViewModel))]
    public sealed partial class MainViewModel
    {
        public static readonly DependencyProperty ViewModeProperty =
            DependencyProperty.Register("ViewMode", typeof(string), typeof(MainViewModel));

        public static readonly DependencyProperty ThumbnailSizeProperty =
            DependencyProperty.Register("ThumbnailSize", typeof(int), typeof(MainViewModel), new UIPropertyMetadata(DefaultThumbnailSize,
                (sender, e) => ((MainViewModel)sender).OnThumbnailSizeChanged((int)e.NewValue)));

        public static readonly DependencyProperty ActivePlayerContextProperty =
            DependencyProperty.Register("ActivePlayerContext", typeof(MainViewStatus), typeof(MainViewModel));

        public static readonly DependencyProperty CurrentViewModelProperty =
            DependencyProperty.Register("CurrentViewModel", typeof(MainViewModelBase), typeof(MainViewModel));

        /// <summary>
        /// Bound to CurrentViewModel.ContentViewModel, so it follows the view changes; each change also sets
        /// CurrentItemInfoSupportingViewModel.
        /// </summary>
        public static readonly DependencyProperty CurrentContentViewModelProperty =
            DependencyProperty.Register("CurrentContentViewModel", typeof(MainViewModelBase), typeof(MainViewModel), new UIPropertyMetadata(null,
                (sender, e) => ((MainViewModel)sender).OnCurrentContentViewModelChanged()));

        public static readonly DependencyProperty CurrentItemInfoSupportingViewModelProperty =
            DependencyProperty.Register("CurrentItemInfoSupportingViewModel", typeof(IItemInfoSupportingViewModel), typeof(MainViewModel));

        public static readonly DependencyProperty IsOpenInWindowsExplorerVisibleProperty =
            DependencyProperty.Register("IsOpenInWindowsExplorerVisible", typeof(bool), typeof(MainViewModel), new PropertyMetadata(true));

        private const int DefaultThumbnailSize = 91;
        private const string FullScreenViewModePart = ".FullScreen";
        private const string DemoContentFolderName = "Demo Content";

        private static readonly string[] PlaylistExtensions = { ".M3U8", ".M3U", ".PLS", ".WPL" };

        private readonly HashSet<string> nonDropTargetViewModes = new HashSet<string>(StringComparer.Ordinal);
        private bool isShowDemoWizard;
        private ThumbnailSize autoThumbnailSize = Ellemex.Framework.SmmContracts.ThumbnailSize.Medium;
        private SidebarItem appStoreCategory;
        private bool isStreamServerEnabled;

        public event EventHandler ViewModeChanged;

        public event EventHandler<EventArgs> AutoThumbnailSizeChanged;

        public event EventHandler<CancelEventArgs> ClosingWithAutoRun;

        /// <summary>
        /// Raised when the hub enters or leaves a full-screen playback view.
        /// </summary>
        public event EventHandler FullScreenStateChanged;

        /// <summary>
        /// Raised once the library has been opened and, where it came from an older version, upgraded.
        /// </summary>
        public static event EventHandler MediaLibraryUpgradeFinished;

        /// <summary>
        /// Whether the library has been opened and upgraded (see <see cref="MediaLibraryUpgradeFinished"/>).
        /// </summary>
        public static bool IsMediaLibraryUpgraded { get; private set; }

        public MainViewModel()
        {
            BindingOperations.SetBinding(this, CurrentContentViewModelProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("CurrentViewModel.ContentViewModel")
            });

            isShowDemoWizard = !Elnolin.Properties.Settings.Default.IsNewFolderAdded;

            var library = MediaLibraries.LocalLibrary;
            if (library != null)
            {
                library.IndexedFoldersChanged += LocalLibrary_IndexedFoldersChanged;
                // Opening the library on its own thread upgrades an older database; its upgrade contents are known then.
                library.BeginInvoke(mediaLibrary =>
                {
                    var upgradeContent = MediaLibraryAdapter.Instance.UpgradeContent;
                    Dispatcher.BeginInvoke(new Action(() => UpgradeMediaLibrary(upgradeContent)));
                });
            }
        }

        #region Views

        public string ViewMode
        {
            get { return (string)GetValue(ViewModeProperty); }
            private set { SetValue(ViewModeProperty, value); }
        }

        public MainViewModelBase CurrentViewModel
        {
            get { return (MainViewModelBase)GetValue(CurrentViewModelProperty); }
            private set { SetValue(CurrentViewModelProperty, value); }
        }

        public MainViewModelBase CurrentContentViewModel
        {
            get { return (MainViewModelBase)GetValue(CurrentContentViewModelProperty); }
        }

        public IItemInfoSupportingViewModel CurrentItemInfoSupportingViewModel
        {
            get { return (IItemInfoSupportingViewModel)GetValue(CurrentItemInfoSupportingViewModelProperty); }
            private set { SetValue(CurrentItemInfoSupportingViewModelProperty, value); }
        }

        /// <summary>
        /// The content view mode of the current view (e.g. its browsing mode); null without a current view.
        /// </summary>
        public string ContentViewMode
        {
            get { return CurrentViewModel == null ? null : CurrentViewModel.ContentViewMode; }
        }

        /// <summary>
        /// The last view that played media (its view mode and view model).
        /// </summary>
        public MainViewStatus ActivePlayerContext
        {
            get { return (MainViewStatus)GetValue(ActivePlayerContextProperty); }
            private set { SetValue(ActivePlayerContextProperty, value); }
        }

        /// <summary>
        /// The view model of the last view that played media; null when none did.
        /// </summary>
        public IPlaybackViewModel CurrentPlaybackViewModel
        {
            get { return ActivePlayerContext.GetPlaybackViewModel(); }
        }

        /// <summary>
        /// The playback controller of the last view that played media; null when none did.
        /// </summary>
        public PlaybackController ActivePlaybackController
        {
            get { return ActivePlayerContext.GetPlaybackController(); }
        }

        public bool IsInFullScreenPlayback
        {
            get { return ViewMode != null && ViewMode.Contains(FullScreenViewModePart); }
        }

        public bool IsVideoBrowsingAndPlaybackSupported
        {
            get { return true; }
        }

        public bool HasStartPage
        {
            get { return false; }
        }

        /// <summary>
        /// Whether the hub runs as the trial edition (the library viewer limitation is not lifted).
        /// </summary>
        public bool IsTrialVersion
        {
            get { return !LicenseHelper.GetLimitation(LicenseLimitationId.MediaLibraryViewer, GetLimitation_Flag.GL_Ok); }
        }

        public bool TrySelectView(string viewMode)
        {
            if (string.IsNullOrEmpty(viewMode))
            {
                return false;
            }

            var newViewModel = Locator.Instance.ViewModels[viewMode] as MainViewModelBase;
            if (newViewModel == null)
            {
                return false;
            }

            bool wasInFullScreen = IsInFullScreenPlayback;
            var oldViewModel = CurrentViewModel;
            // The old view is deactivated before the new one becomes current, so the two are never active together (a view
            // model shown again, e.g. under another of its modes, is activated anew).
            if (oldViewModel != null && oldViewModel.IsActive)
            {
                oldViewModel.Deactivate();
            }

            ViewMode = viewMode;
            CurrentViewModel = newViewModel;
            ReportPropertyChanged(nameof(SelectionViewModel));
            newViewModel.Activate(viewMode);

            if (newViewModel is IPlaybackViewModel)
            {
                ActivePlayerContext = new MainViewStatus(viewMode, newViewModel);
            }

            ViewModeChanged?.Invoke(this, EventArgs.Empty);
            if (wasInFullScreen != IsInFullScreenPlayback)
            {
                FullScreenStateChanged?.Invoke(this, EventArgs.Empty);
            }

            return true;
        }

        public bool TrySelectView(string viewMode, object itemContext)
        {
            if (!TrySelectView(viewMode))
            {
                return false;
            }

            CurrentViewModel.ItemContext = itemContext;
            return true;
        }

        /// <summary>
        /// Selects the view and shows the overview of its content (a stack view leaves its details).
        /// </summary>
        public bool TrySelectOverview(string viewMode)
        {
            if (!TrySelectView(viewMode))
            {
                return false;
            }

            var stackDetailView = (CurrentContentViewModel ?? CurrentViewModel) as IStackDetailView;
            if (stackDetailView != null)
            {
                stackDetailView.GoToOverview();
            }

            return true;
        }

        private void OnCurrentContentViewModelChanged()
        {
            CurrentItemInfoSupportingViewModel = (CurrentContentViewModel ?? CurrentViewModel) as IItemInfoSupportingViewModel;
            ReportPropertyChanged(nameof(SelectionViewModel));
        }

        /// <summary>
        /// The view model shown: the content shown inside the current view, or the view. The commands act on its
        /// selection, and the main window's back is its own.
        /// </summary>
        public MainViewModelBase SelectionViewModel
        {
            get { return CurrentContentViewModel ?? CurrentViewModel; }
        }

        private IEnumerable<LibraryItemViewModel> GetSelectedLibraryItems(MediaKind mediaKind)
        {
            var selectionProvider = SelectionViewModel as ISelectionProvider;
            if (selectionProvider == null || selectionProvider.SelectedItems == null)
            {
                return Enumerable.Empty<LibraryItemViewModel>();
            }

            return selectionProvider.SelectedItems.OfType<LibraryItemViewModel>().Where(item => item.MediaKind == mediaKind).ToList();
        }

        #endregion

        #region Thumbnail size

        public int ThumbnailSize
        {
            get { return (int)GetValue(ThumbnailSizeProperty); }
            set { SetValue(ThumbnailSizeProperty, value); }
        }

        public ThumbnailSize AutoThumbnailSize
        {
            get { return autoThumbnailSize; }
            private set
            {
                if (autoThumbnailSize != value)
                {
                    autoThumbnailSize = value;
                    AutoThumbnailSizeChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private void OnThumbnailSizeChanged(int newValue)
        {
            // Sizes above 105 show the large thumbnails.
            AutoThumbnailSize = newValue > 105 ? Ellemex.Framework.SmmContracts.ThumbnailSize.Large : Ellemex.Framework.SmmContracts.ThumbnailSize.Medium;

            // The size goes to the content shown inside the current view when there is one, else to the view.
            var target = SelectionViewModel;
            if (target != null)
            {
                target.ThumbnailSize = newValue;
            }
        }

        #endregion

        #region Commands

        public ICommand CreateSlideshowCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => GetSelectedLibraryItems(MediaKind.Image).Any(),
                    ExecuteCallback = parameter =>
                    {
                        var slideshowBrowsing = CompositionHelper.Default.Container.GetExportedValue<SlideshowBrowsingViewModel>();
                        var slideshow = new SlideshowViewModel(slideshowBrowsing.GenerateNewSlideshowName(), GetSelectedLibraryItems(MediaKind.Image));
                        slideshowBrowsing.AddSlideshow(slideshow);
                        TrySelectView("MainViewMode.SlideshowDetails", slideshow);
                    }
                };
            }
        }

        public ICommand CreateImageAlbumCommand
        {
            get { return CreateAlbumCommand<ImageAlbumManagerViewModel>(MediaKind.Image); }
        }

        public ICommand CreateVideoAlbumCommand
        {
            get { return CreateAlbumCommand<VideoAlbumManagerViewModel>(MediaKind.Video); }
        }

        public ICommand CreateMovieAlbumCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = parameter => CompositionHelper.Default.Container.GetExportedValue<MovieAlbumBrowsingViewModel>()
                        .CreateAlbum(GetSelectedLibraryItems(MediaKind.Movie))
                };
            }
        }

        public ICommand CreateTVShowAlbumCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = parameter => CompositionHelper.Default.Container.GetExportedValue<TVShowAlbumBrowsingViewModel>()
                        .CreateAlbum(GetSelectedLibraryItems(MediaKind.TVShowClip))
                };
            }
        }

        /// <summary>
        /// Creates an album of the selected items of the kind (the sample album name while the demo wizard shows) and
        /// shows it.
        /// </summary>
        private ICommand CreateAlbumCommand<TManager>(MediaKind mediaKind) where TManager : AlbumManagerViewModel
        {
            return new GenericCommand
            {
                ExecuteCallback = parameter =>
                {
                    var manager = CompositionHelper.Default.Container.GetExportedValue<TManager>();
                    var name = manager.GenerateNewAlbumName(IsShowDemoWizard ? Strings.IDS_SAMPLE_ALBUM : Elnolin.Sdk.Resources.Strings.IDS_ALBUM, true);
                    manager.CreateAlbumWithName(name, GetSelectedLibraryItems(mediaKind), true);
                }
            };
        }

        /// <summary>
        /// Publishes the current view's selection (shown by the publish view, which goes back to the current view).
        /// </summary>
        public ICommand PublishCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => SelectionViewModel is ISelectionProvider && !((ISelectionProvider)SelectionViewModel).IsEmptySelection,
                    ExecuteCallback = parameter => SelectPublishView(false)
                };
            }
        }

        /// <summary>
        /// Uploads the current view's selection to the cloud.
        /// </summary>
        public ICommand UploadCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => SelectionViewModel is ISelectionProvider && !((ISelectionProvider)SelectionViewModel).IsEmptySelection,
                    ExecuteCallback = parameter => SelectPublishView(true)
                };
            }
        }

        private void SelectPublishView(bool isUpload)
        {
            var selection = ((ISelectionProvider)SelectionViewModel).SelectedItems.OfType<object>().ToList();
            if (isUpload)
            {
                CompositionHelper.Default.Container.GetExportedValue<UploadViewModel>().TryUpload(selection, null);
                return;
            }

            var publish = CompositionHelper.Default.Container.GetExportedValue<PublishViewModel>();
            publish.PreviousView = new MainViewStatus(ViewMode, CurrentViewModel);
            TrySelectView("MainViewMode.Publish", selection);
        }

        /// <summary>
        /// Shows the current view's images in the image editor; the parameter, when an ImageEditMode, chooses the mode.
        /// </summary>
        public ICommand EditImageCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        var provider = SelectionViewModel as IEditImageItemsProvider;
                        return provider != null && provider.Items != null && provider.Items.OfType<IUIMediaItem>().Any(item => item.MediaKind == MediaKind.Image);
                    },
                    ExecuteCallback = parameter =>
                    {
                        var provider = (IEditImageItemsProvider)SelectionViewModel;
                        var mode = parameter is ImageEditMode ? (ImageEditMode)parameter : provider.ImageEditMode;
                        var items = provider.Items as ICollectionView ?? CollectionViewSource.GetDefaultView(provider.Items.OfType<IUIMediaItem>().Where(item => item.MediaKind == MediaKind.Image).ToList());
                        CompositionHelper.Default.Container.GetExportedValue<ImageEditViewModel>().SetItems(items, mode, provider.EffectiveGroupDescription);
                        TrySelectView("MainViewMode.ImageEdit");
                    }
                };
            }
        }

        /// <summary>
        /// Resizes the selected photos in a batch: the resize dialog asks how, the progress dialog shows the run.
        /// </summary>
        public ICommand BatchResizeCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => GetSelectedItems().OfType<LibraryItemViewModel>().Any(item => item.MediaKind == MediaKind.Image),
                    ExecuteCallback = parameter => CompositionHelper.Default.Container.GetExportedValue<BatchResizeViewModel>()
                        .BatchResize(GetSelectedItems().OfType<LibraryItemViewModel>().Where(item => item.MediaKind == MediaKind.Image).ToList())
                };
            }
        }

        /// <summary>
        /// Changing the date and time of items is work that no part holds (the views that offer it hand on to this
        /// command), so it offers nothing.
        /// </summary>
        public ICommand ChangeDateAndTimeCommand
        {
            get { return NullCommand.Default; }
        }

        public ICommand OpenFileDialogCommand
        {
            get { return SdkBrowsingCommands.OpenFileDialogCommand(this); }
        }

        /// <summary>
        /// The app store's sidebar category, which the sidebar hands over (SetAppStoreCategory) instead of listing it;
        /// null while the app store plug-in is not loaded.
        /// </summary>
        public SidebarItem AppStoreCategory
        {
            get { return appStoreCategory; }
        }

        /// <summary>
        /// Opens the app store's sidebar category as if it were clicked in the sidebar.
        /// </summary>
        public ICommand GoToAppStoreCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => appStoreCategory != null,
                    ExecuteCallback = parameter =>
                    {
                        CompositionHelper.Default.Container.GetExportedValue<SidebarViewModel>().SelectedItem = appStoreCategory;
                        appStoreCategory.OnClick();
                    }
                };
            }
        }

        /// <summary>
        /// Opens the photo-book product selection (when the photo book is supported and licensed).
        /// </summary>
        public ICommand CreatePrintItemCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => RegistryHelper.IsPhotobookSupported
                        && LicenseHelper.GetLimitation(LicenseLimitationId.ProductPhotobook, GetLimitation_Flag.LF_IGNOREEVAL),
                    ExecuteCallback = parameter =>
                    {
                        if (TrySelectView("Photobook.Browsing"))
                        {
                            CurrentViewModel.ContentViewMode = "Photobook.ProductSelection";
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Sends the selected online photos to the AI tool given as parameter.
        /// </summary>
        public ICommand SendToEllemexAICommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => GetSelectedItems().OfType<IUIMediaItem>().Any(item => !item.IsFileOffline && item.MediaKind == MediaKind.Photo),
                    ExecuteCallback = parameter =>
                    {
                        if (parameter is EllemexAITools)
                        {
                            EllemexAITaskManager.Instance.SendToEllemexAIOnline(GetSelectedItems(), (EllemexAITools)parameter);
                        }
                    }
                };
            }
        }

        private IEnumerable GetSelectedItems()
        {
            var selectionProvider = SelectionViewModel as ISelectionProvider;
            return selectionProvider == null || selectionProvider.SelectedItems == null ? Enumerable.Empty<object>() : selectionProvider.SelectedItems;
        }

        #endregion

        #region Options

        public ICommand OpenOptionsDialogCommand
        {
            get { return new GenericCommand { ExecuteCallback = parameter => OpenOptionDialog() }; }
        }

        public void OpenOptionDialog()
        {
            OpenOptionDialog(null);
        }

        public void OpenOptionDialog(Type tab)
        {
            var dialog = new MainOptionsDialog(tab) { Owner = Application.Current.FindActiveWindow() };
            dialog.ShowDialog();
        }

        /// <summary>
        /// Lets the user pick a folder and adds it to the library's watched folders.
        /// </summary>
        public void OpenAddFolderToLibrary()
        {
            var library = MediaLibraries.LocalLibrary;
            var indexedFolders = library.Invoke(mediaLibrary => mediaLibrary.IndexedFolders
                .ToDictionary(folder => folder.FolderPath, folder => (IEnumerable<string>)folder.ScannedMediaKindsStrings.ToList()),
                System.Windows.Threading.DispatcherPriority.Normal);
            var folderData = Elnolin.Sdk.Dialogs.OptionDialog.BrowseForAddFolder(null, indexedFolders, null);
            if (folderData == null)
            {
                return;
            }

            var folders = new IndexedFolderCollectionViewModel(library);
            if (folders.TryAdd(folderData))
            {
                folders.SaveChanges();
                MediaLibraryIndexingManager.Instance.UpdateChangedFolders();
            }
        }

        #endregion

        #region Drag and drop

        /// <summary>
        /// Takes media files, folders and playlist files dropped from outside (2; 10002 for subtitle files), unless the
        /// current view mode refuses drops.
        /// </summary>
        public int CanDrop(DragEventArgs e, int insertionIndex)
        {
            if (e == null || (ViewMode != null && nonDropTargetViewModes.Contains(ViewMode)))
            {
                return 0;
            }

            int supported = e.GetSupportedMediaFilePaths();
            return supported == 0 && GetPlaylists(e.Data.GetData(DataFormats.FileDrop) as IEnumerable<string>).Count > 0 ? 2 : supported;
        }

        public void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
            if (CanDrop(e, insertionIndex) <= 0)
            {
                return;
            }

            var paths = e.Data.GetData(DataFormats.FileDrop) as IEnumerable<string>;
            if (paths != null)
            {
                ImportMusicPlaylist(GetPlaylists(paths));
                ProcessDragDrop(null, paths.ToList());
            }
        }

        public bool CanDropToTargetItem(DragEventArgs e, object targetItem, int data)
        {
            return CanDrop(e, -1) > 0;
        }

        /// <summary>
        /// Adds dropped (or opened) files and folders to the library: folders and the folders of files (not of playlist
        /// files, which the callers import first) become watched folders, which the indexing manager then scans.
        /// </summary>
        public void ProcessDragDrop(IList<string> arguments, IEnumerable<string> paths)
        {
            if (paths == null)
            {
                return;
            }

            var pathList = paths.Where(path => !string.IsNullOrEmpty(path)).ToList();
            var folderPaths = pathList.Except(GetPlaylists(pathList))
                .Select(path => Directory.Exists(path) ? path : Path.GetDirectoryName(path))
                .Where(path => !string.IsNullOrEmpty(path) && Directory.Exists(path))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
            if (folderPaths.Count == 0)
            {
                return;
            }

            var folders = new IndexedFolderCollectionViewModel(MediaLibraries.LocalLibrary);
            bool added = false;
            foreach (var folderPath in folderPaths)
            {
                added |= folders.TryAdd(folderPath);
            }

            if (added)
            {
                folders.SaveChanges();
                MediaLibraryIndexingManager.Instance.UpdateChangedFolders();
            }
        }

        /// <summary>
        /// The playlist files among the paths (which the drop, the open-file command and the command line import before
        /// handing the paths to <see cref="ProcessDragDrop"/>).
        /// </summary>
        internal static IList<string> GetPlaylists(IEnumerable<string> paths)
        {
            return (paths ?? Enumerable.Empty<string>()).Where(path => File.Exists(path) && PlaylistExtensions.Contains(Path.GetExtension(path).ToUpperInvariant())).ToList();
        }

        public void ImportMusicPlaylist(IList<string> playlists)
        {
            if (playlists == null || playlists.Count == 0)
            {
                return;
            }

            MediaLibraryIndexingManager.Instance.StartTask(new ImportMusicPlaylistTask(playlists, false));
        }

        public void RegisterNonDropTargetViewMode(string viewMode)
        {
            if (!string.IsNullOrEmpty(viewMode))
            {
                nonDropTargetViewModes.Add(viewMode);
            }
        }

        #endregion

        #region Others

        public bool IsOpenInWindowsExplorerVisible
        {
            get { return (bool)GetValue(IsOpenInWindowsExplorerVisibleProperty); }
            set { SetValue(IsOpenInWindowsExplorerVisibleProperty, value); }
        }

        /// <summary>
        /// The most items for which "open in Windows Explorer" is offered.
        /// </summary>
        public int ShowWindowsExplorerCount
        {
            get { return 15; }
        }

        /// <summary>
        /// The most Explorer windows the command opens at once.
        /// </summary>
        public int OpenWindowsExplorerCount
        {
            get { return 4; }
        }

        public void SetAppStoreCategory(SidebarItem item)
        {
            appStoreCategory = item;
            ReportPropertyChanged(nameof(AppStoreCategory));
        }

        /// <summary>
        /// Switches the hub's media (stream) server on or off; the state is kept for GetSystemStreamServerState.
        /// </summary>
        public bool SetStreamServerState(bool isEnable, bool isAutoRun)
        {
            isStreamServerEnabled = isEnable;
            return true;
        }

        public bool GetSystemStreamServerState
        {
            get { return isStreamServerEnabled; }
        }

        #endregion

        #region Library start

        /// <summary>
        /// Upgrades the library where it came from an older version, then reports the library ready, starts scanning the
        /// watched folders and sees to the demo content.
        /// </summary>
        private void UpgradeMediaLibrary(IEnumerable<UpgradeContent> upgradeContent)
        {
            if (upgradeContent != null && upgradeContent.Any())
            {
                MediaLibraryIndexingManager.Instance.MediaLibraryUpgraded += IndexingManager_MediaLibraryUpgraded;
                MediaLibraryIndexingManager.Instance.MediaLibraryUpgrade(upgradeContent);
            }
            else
            {
                OnMediaLibraryUpgraded();
            }
        }

        private void IndexingManager_MediaLibraryUpgraded(object sender, EventArgs e)
        {
            MediaLibraryIndexingManager.Instance.MediaLibraryUpgraded -= IndexingManager_MediaLibraryUpgraded;
            Dispatcher.BeginInvoke(new Action(OnMediaLibraryUpgraded));
        }

        private void OnMediaLibraryUpgraded()
        {
            IsMediaLibraryUpgraded = true;
            MediaLibraryUpgradeFinished?.Invoke(null, EventArgs.Empty);

            AddSampleFolder();
            CheckNewFolderAdded();
            MediaLibraryIndexingManager.Instance.StartScanning(true);
        }

        /// <summary>
        /// On the first start of an edition, adds the program's demo folder to the library; the first files the library
        /// then reports become the sample album, playlist and slideshow (LibraryAdapter_FilesChanged).
        /// </summary>
        private void AddSampleFolder()
        {
            var settings = Elnolin.Properties.Settings.Default;
            if (IsTrialVersion ? settings.IsSampleFolderAddedFor2019TrialVersion : settings.IsSampleFolderAdded)
            {
                return;
            }

            string demoFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), DemoContentFolderName);
            if (!Directory.Exists(demoFolder))
            {
                return;
            }

            var folders = new IndexedFolderCollectionViewModel(MediaLibraries.LocalLibrary);
            if (folders.TryAdd(demoFolder))
            {
                MediaLibraries.LocalLibrary.FilesChanged += LibraryAdapter_FilesChanged;
                folders.SaveChanges();
                MediaLibraryIndexingManager.Instance.UpdateChangedFolders();
                IsShowDemoWizard = true;
            }
        }

        private void LocalLibrary_IndexedFoldersChanged(object sender, IndexedFoldersChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(CheckNewFolderAdded));
        }

        #endregion
    }
}
