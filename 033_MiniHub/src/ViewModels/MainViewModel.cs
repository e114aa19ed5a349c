/*
 * Acts as the top-level view model for the MiniHub window. Setting the dependency property
 * ViewMode picks a child view model from Locator and activates it, and a binding then derives the
 * current content and item-info view models from it. Selected media items leave through one of two
 * commands chosen by IsStandalone: either they open in the shell's associated programs, or their
 * paths and keys go to Communicator when an output pipe name was given. Three OneDrive flags
 * together gate the OneDrive button and the refresh command, and each place that changes a flag
 * raises OneDriveButtonVisible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Ellemex;
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Framework.SmmContracts;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Ellemex.MediaLibrary.TaskResource;
using Ellemex.ViewModels;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Framework.Wpf.UI;
using Ellemex.License;
using Ellemex.Library.Extensions;
using Ellemex.OnlineMovie;
using Elnolin.Helper;
using Elnolin.IndexingManager;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Indexers;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.Properties;
using Ellemex.FileScannerLib;
using Ellemex.FileScannerLib.MovieAndTVShow;
using Elnolin.Sdk.Extensions;
using System.ComponentModel.Composition;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// Exported through MEF as itself, as IMainViewModel and as a view model under ContractName.
    /// The command properties that do real work build a new GenericCommand on each get, so every
    /// binding read gets a fresh instance; the shared NullCommand.Default is returned by the
    /// inactive ones.
    /// </summary>
    [Export]
    [Export(typeof(IMainViewModel))]
    [ExportViewModel(MainViewModel.ContractName)]
    public class MainViewModel: ViewModelBase, IMainViewModel
    {
        /// <summary>
        /// Contract name of this ViewModel
        /// </summary>
        public const string ContractName = "MiniHub.MainViewModel";

        public static readonly DependencyProperty IsZoomingProperty =
            DependencyProperty.Register("IsZooming", typeof(bool), typeof(MainViewModel), new UIPropertyMetadata(false));

        /// <summary>
        /// Starts at 75, the same as MinThumbnailSize. Each change runs ThumbnailSize_Changed,
        /// which recomputes AutoThumbnailSize and pushes the value into the active view model.
        /// </summary>
        public static readonly DependencyProperty ThumbnailSizeProperty =
            DependencyProperty.Register("ThumbnailSize", typeof(int), typeof(MainViewModel), new UIPropertyMetadata(75, ThumbnailSize_Changed));

        /// <summary>
        /// Changing ViewMode is what switches views, through ViewMode_Changed. Dependency-property
        /// callbacks fire only when the value really changes, so setting the mode that is already
        /// current neither reactivates the view nor raises ViewModeChanged.
        /// </summary>
        public static readonly DependencyProperty ViewModeProperty =
            DependencyProperty.Register("ViewMode", typeof(string), typeof(MainViewModel), new UIPropertyMetadata(ViewMode_Changed));

        public static readonly DependencyProperty SearchModeProperty =
            DependencyProperty.Register("SearchMode", typeof(string), typeof(MainViewModel));

        /// <summary>
        /// Registered with null metadata, so until it is set it holds the default value of
        /// MainViewStatus.
        /// </summary>
        public static readonly DependencyProperty ActivePlayerContextProperty =
            DependencyProperty.Register("ActivePlayerContext", typeof(MainViewStatus), typeof(MainViewModel), null);

        /// <summary>
        /// Set by ViewMode_Changed. It is also the source of the constructor's binding that feeds
        /// CurrentContentViewModel.
        /// </summary>
        public static readonly DependencyProperty CurrentViewModelProperty =
            DependencyProperty.Register("CurrentViewModel", typeof(MainViewModelBase), typeof(MainViewModel));
        /// <summary>
        /// Normally not set directly: the constructor binds it to
        /// CurrentViewModel.ContentViewModel. Each new value goes to
        /// CurrentContentViewModel_Changed, so CurrentItemInfoSupportingViewModel follows it.
        /// </summary>
        public static readonly DependencyProperty CurrentContentViewModelProperty =
            DependencyProperty.Register("CurrentContentViewModel", typeof(MainViewModelBase), typeof(MainViewModel), new UIPropertyMetadata(null,
                (DependencyObject sender, DependencyPropertyChangedEventArgs e) => ((MainViewModel)sender).CurrentContentViewModel_Changed((MainViewModelBase)e.NewValue)));
        /// <summary>
        /// Holds the current content view model when it implements IItemInfoSupportingViewModel,
        /// and null otherwise.
        /// </summary>
        public static readonly DependencyProperty CurrentItemInfoSupportingViewModelProperty =
            DependencyProperty.Register("CurrentItemInfoSupportingViewModel", typeof(IItemInfoSupportingViewModel), typeof(MainViewModel));
        public static readonly DependencyProperty CurrentSearchViewModelProperty =
            DependencyProperty.Register("CurrentSearchViewModel", typeof(MainViewModelBase), typeof(MainViewModel));
        public static readonly DependencyProperty IsOpenInWindowsExplorerVisibleProperty =
            DependencyProperty.Register("IsOpenInWindowsExplorerVisible", typeof(bool), typeof(MainViewModel), new PropertyMetadata(true));

        /// <summary>
        /// Lazy cache behind OneDriveMenuItems. It is reset to null when the
        /// ScanOneDriveOfflineFile setting changes, so the next read rebuilds it.
        /// </summary>
        private IList<string> oneDriveMenuItems;
        /// <summary>
        /// True when the active view model is a timeline view or shows one of the listed content
        /// types. It is set in ViewMode_Changed and is one of the three inputs to
        /// OneDriveButtonVisible.
        /// </summary>
        private bool doseViewSupportOneDrive;
        /// <summary>
        /// True when at least one local indexed folder lies under the OneDrive folder.
        /// CheckOneDriveFolder computes it at construction and again whenever the indexed folders
        /// change.
        /// </summary>
        private bool hasOneDriveFolder;

        /// <summary>
        /// Shell lookup of the program associated with a file. The executable path is written into
        /// lpResult, and the returned handle value tells GetPlayerPath whether the lookup
        /// succeeded.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "FindExecutable", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindExecutable(string lpFile, string lpDirectory, [Out] StringBuilder lpResult);

        public event EventHandler ViewModeChanged;
        /// <summary>
        /// Starts at Medium, which matches the starting ThumbnailSize of 75 because 75 is not above
        /// the 105 threshold.
        /// </summary>
        private ThumbnailSize autoThumbnailSize = Ellemex.Framework.SmmContracts.ThumbnailSize.Medium;
        public event EventHandler<EventArgs> AutoThumbnailSizeChanged;
        public event EventHandler<CancelEventArgs> ClosingWithAutoRun;

        /// <summary>
        /// Third OneDrive gate, settable from outside through DoseApplicationSupportOneDrive. It
        /// starts true, so until it is changed the button depends only on the other two flags.
        /// </summary>
        private bool doseApplicationSupportOneDrive = true;

        /// <summary>
        /// Wires the view model to shared services. The handlers subscribed here keep the OneDrive
        /// button and menu in step with library and settings changes.
        /// </summary>
        public MainViewModel()
        {
            // Bind CurrentContentViewModel to the content view model of the current view
            BindingOperations.SetBinding(this, CurrentContentViewModelProperty, new Binding {
                Source = this,
                Path = new PropertyPath("CurrentViewModel.ContentViewModel")
            });

            // Keep the media library up-to-date when changes happen in external processes by listening to
            // notifications from Ellemex MediaSmart.

            FolderDeletionHelper.SetApplicationName(App.ApplicationName);

            SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate += this.SmmNotificationHandler_ExternalMediaLibraryUpdate;

            // Copied from the settings once, at construction.
            MHStackTrace.ShowStackTraceDialog = CommonSettings.Instance.ShowStackTraceDialog;
            // Only the ScanOneDriveOfflineFile property is acted on; see
            // CommonSettings_PropertyChanged.
            CommonSettings.Instance.PropertyChanged += CommonSettings_PropertyChanged;

            // Runs against the local library at Normal priority. The first OneDrive check and the
            // subscription to IndexedFoldersChanged happen in the same call, so every later folder
            // change is handled by IndexedFolders_IndexedFoldersChanged.
            MediaLibraries.LocalLibrary.Invoke(library =>
            {
                this.hasOneDriveFolder = CheckOneDriveFolder(library.IndexedFolders);
                // Needed because OneDriveButtonVisible is computed from the flags and not stored,
                // so bindings must be told to read it again.
                ReportPropertyChanged("OneDriveButtonVisible");

                // Add notification if the indexed folders changed
                library.IndexedFolders.IndexedFoldersChanged += this.IndexedFolders_IndexedFoldersChanged;
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Handles change notifications from other processes in two steps. First it queues a
        /// refresh of the cached file, movie/TV show, season and episode entities. Then it reacts
        /// to a one-shot folder flag stored in the settings.
        /// </summary>
        private void SmmNotificationHandler_ExternalMediaLibraryUpdate(object sender, EventArgs e)
        {
            // BeginInvoke only queues the refresh and returns, so the folder-flag checks below run
            // without waiting for it.
            MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
            {
                // StoreWins makes the values read from the database overwrite the cached entity
                // values, so changes written by the other process replace what this context holds.
                mediaLibrary.Entities.Refresh(System.Data.Entity.Core.Objects.RefreshMode.StoreWins, mediaLibrary.Entities.File);
                mediaLibrary.Entities.Refresh(System.Data.Entity.Core.Objects.RefreshMode.StoreWins, mediaLibrary.Entities.MovieAndTVShow);
                mediaLibrary.Entities.Refresh(System.Data.Entity.Core.Objects.RefreshMode.StoreWins, mediaLibrary.Entities.TVShowSeason);
                mediaLibrary.Entities.Refresh(System.Data.Entity.Core.Objects.RefreshMode.StoreWins, mediaLibrary.Entities.TVShowEpisode);
            });

            // An empty AppFolderFiltering means no folder change was signalled. Any non-empty
            // value other than "MH_FOLDER" is ignored as well.
            if(string.IsNullOrEmpty(CommonSettings.Instance.AppFolderFiltering))
            {
                return;
            }

            if(CommonSettings.Instance.AppFolderFiltering == "MH_FOLDER")
            {
                // The flag is cleared and saved right after the changed folders are updated, so
                // one stored value triggers only one update.
                MediaLibraryIndexingManager.Instance.UpdateChangedFolders();
                CommonSettings.Instance.AppFolderFiltering = string.Empty;
                CommonSettings.Instance.Save();

                // Fetches the options view model from the MEF container and tells it to refresh
                // its watched-folder list.
                LibraryOptionsViewModel libraryOptionsViewModel = CompositionHelper.Default.Container.GetExportedValue<LibraryOptionsViewModel>();
                libraryOptionsViewModel.IsRefreshWatchedFolders = true;
            }
        }

        /// <summary>
        /// Raises ClosingWithAutoRun with a new CancelEventArgs when there is at least one
        /// subscriber.
        /// </summary>
        public void SendClosingWithAutoRunEvent()
        {
            if(this.ClosingWithAutoRun != null)
            {
                this.ClosingWithAutoRun(this, new CancelEventArgs());
            }
        }

        public bool IsShowDemoWizard
        {
            get;
            set;
        }

        public void SetAppStoreCategory(SidebarItem item)
        {
        }

        /// <summary>
        /// CanExecute always returns false, so bound controls stay disabled. Executing it anyway
        /// triggers Trace.Fail.
        /// </summary>
        public ICommand GoToAppStoreCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => false,
                    ExecuteCallback = parameter =>
                    {
                        System.Diagnostics.Trace.Fail("AppStore not supported in MiniHub.");
                    }
                };
            }
        }

        /// <summary>
        /// Builds the window title from the resource string, adding the running App's
        /// ApplicationType after a space when that value is not empty. If the current Application
        /// is not an App, the plain title is returned.
        /// </summary>
        public string Title
        {
            get
            {
                string title = Strings.IDS_APP_TITLE;
                string appStoreCategoryName = string.Empty;
                App app = System.Windows.Application.Current as App;
                if(app != null)
                {
                    appStoreCategoryName = app.ApplicationType;
                }

                if(!appStoreCategoryName.IsNullOrEmpty())
                {
                    title += " " + appStoreCategoryName;
                }

                return title;
            }
        }

        /// <summary>
        /// Get the auto changed thumbnail size
        /// </summary>
        public ThumbnailSize AutoThumbnailSize
        {
            get
            {
                return this.autoThumbnailSize;
            }
            private set
            {
                // Raises AutoThumbnailSizeChanged only on a real change. Moving the size within
                // one band, for example from 80 to 100, raises nothing.
                if(this.autoThumbnailSize != value)
                {
                    this.autoThumbnailSize = value;
                    if(this.AutoThumbnailSizeChanged != null)
                    {
                        this.AutoThumbnailSizeChanged.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        public bool IsZooming
        {
            get
            {
                return (bool)this.GetValue(IsZoomingProperty);
            }
            set
            {
                this.SetValue(IsZoomingProperty, value);
            }
        }

        /// <summary>
        /// MinThumbnailSize, MaxThumbnailSize and DefaultThumbnailSize are fixed values for
        /// bindings: 75 to 225, with 91 as the default. The ThumbnailSize dependency property
        /// itself starts at 75.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Used in binding")]
        public int MinThumbnailSize
        {
            get
            {
                return 75;
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Used in binding")]
        public int MaxThumbnailSize
        {
            get
            {
                return 225;
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Used in binding")]
        public int DefaultThumbnailSize
        {
            get
            {
                return 91;
            }
        }

        /// <summary>
        /// The setter does not clamp the value to MinThumbnailSize or MaxThumbnailSize.
        /// </summary>
        public int ThumbnailSize
        {
            get
            {
                return (int)this.GetValue(ThumbnailSizeProperty);
            }
            set
            {
                this.SetValue(ThumbnailSizeProperty, value);
            }
        }

        /// <summary>
        /// Static dependency-property callback that forwards to the instance overload. The cast
        /// relies on the property being registered on MainViewModel.
        /// </summary>
        private static void ThumbnailSize_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if(d == null)
            {
                throw new ArgumentNullException("d");
            }
            MainViewModel model = (MainViewModel)d;
            model.ThumbnailSize_Changed((int)e.NewValue);
        }

        /// <summary>
        /// Maps the pixel size to a band and pushes the raw value down. For example, 91 is not
        /// above 105, so AutoThumbnailSize is Medium, while 150 gives Large. The value goes to the
        /// content view model when the current view has one, otherwise to the current view itself.
        /// With no current view, only the band is updated.
        /// </summary>
        private void ThumbnailSize_Changed(int newValue)
        {
            AutoThumbnailSize = newValue > 105 ? Ellemex.Framework.SmmContracts.ThumbnailSize.Large : Ellemex.Framework.SmmContracts.ThumbnailSize.Medium;

            if(this.CurrentViewModel != null)
            {
                if(this.CurrentViewModel.ContentViewModel != null)
                {
                    this.CurrentViewModel.ContentViewModel.ThumbnailSize = newValue;
                }
                else
                {
                    this.CurrentViewModel.ThumbnailSize = newValue;
                }
            }
        }

        public bool IsVideoBrowsingAndPlaybackSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The setter is private, so views are chosen through TrySelectView or TrySelectOverview.
        /// </summary>
        public string ViewMode
        {
            get
            {
                return (string)this.GetValue(ViewModeProperty);
            }
            private set
            {
                SetValue(ViewModeProperty, value);
            }
        }

        /// <summary>
        /// A null mode clears CurrentViewModel and returns at once: the old view is not deactivated
        /// and ViewModeChanged is not raised. Otherwise the old view is deactivated before
        /// CurrentViewModel changes, and the new one is activated after it.
        /// </summary>
        private static void ViewMode_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var model = d as MainViewModel;
            if(e.NewValue == null)
            {
                model.CurrentViewModel = null;
                return;
            }

            var viewMode = e.NewValue.ToString();

            var oldViewModel = model.CurrentViewModel;
            // The mode string is the key into Locator's view-model table, and the same string is
            // passed to Activate.
            var newViewModel = (MainViewModelBase)Locator.Instance.ViewModels[viewMode];

            if(oldViewModel != null)
            {
                oldViewModel.Deactivate();
            }
            model.CurrentViewModel = newViewModel;
            if(newViewModel != null)
            {
                newViewModel.Activate(viewMode);
                // Recomputed only when a new view model is present; with a null one the previous
                // value stays. For example, a view whose CurrentContentType is "ContentType.Music"
                // qualifies. A view with any unlisted type qualifies only if it is a
                // TimelineBrowsingViewModelBase.
                model.doseViewSupportOneDrive = newViewModel is TimelineBrowsingViewModelBase ||
                    newViewModel.CurrentContentType == "ContentType.Image" ||
                    newViewModel.CurrentContentType == "ContentType.Music" ||
                    newViewModel.CurrentContentType == "ContentType.Video" ||
                    newViewModel.CurrentContentType == "ContentType.Movie" ||
                    newViewModel.CurrentContentType == "ContentType.TVShow";
                model.ReportPropertyChanged("OneDriveButtonVisible");
            }

            // Raised for every non-null mode change, after the new view has been activated.
            if(model.ViewModeChanged != null)
            {
                model.ViewModeChanged.Invoke(model, EventArgs.Empty);
            }
        }

        public string SearchMode
        {
            get
            {
                return (string)this.GetValue(SearchModeProperty);
            }
            private set
            {
                SetValue(SearchModeProperty, value);
            }
        }

        /// <summary>
        /// Exposes the ArgumentProcessor singleton statically. It is the same instance that
        /// supplies SingleSelection and the OutPipeName behind IsStandalone.
        /// </summary>
        public static MiniHub.Helper.ArgumentProcessor SupportedViews
        {
            get
            {
                return MiniHub.Helper.ArgumentProcessor.Instance;
            }
        }

        /// <summary>
        /// Always returns true; it does not check that the mode names a registered view.
        /// </summary>
        public bool TrySelectView(string viewMode)
        {
            this.ViewMode = viewMode;
            return true;
        }

        /// <summary>
        /// After switching, asks the content view to go back to its overview when it implements
        /// IStackDetailView. Otherwise it only switches.
        /// </summary>
        public bool TrySelectOverview(string viewMode)
        {
            bool result = TrySelectView(viewMode);

            if(result)
            {
                IStackDetailView stackDetailView = this.CurrentContentViewModel as IStackDetailView;
                if(stackDetailView != null)
                {
                    stackDetailView.GoToOverview();
                }
            }

            return result;
        }

        /// <summary>
        /// ItemContext is assigned after the switch, so it lands on the newly activated view. If
        /// the mode was already current, it goes to the view that is already active.
        /// </summary>
        public bool TrySelectView(string viewMode, object itemContext)
        {
            this.ViewMode = viewMode;
            if(this.CurrentViewModel != null)
            {
                this.CurrentViewModel.ItemContext = itemContext;
            }
            return true;
        }

        public ICommand OpenOptionsDialogCommand
        {
            get
            {
                return NullCommand.Default;
            }
        }

        public void OpenOptionDialog()
        {
        }

        public void OpenAddFolderToLibrary()
        {
        }
        public void OpenOptionDialog(System.Type tab)
        {
        }

        public MainViewStatus ActivePlayerContext
        {
            get
            {
                return (MainViewStatus)GetValue(ActivePlayerContextProperty);
            }

            private set
            {
                SetValue(ActivePlayerContextProperty, value);
            }
        }

        public MainViewModelBase CurrentViewModel
        {
            get
            {
                return (MainViewModelBase)this.GetValue(CurrentViewModelProperty);
            }
            set
            {
                this.SetValue(CurrentViewModelProperty, value);
            }
        }

        public MainViewModelBase CurrentContentViewModel
        {
            get
            {
                return (MainViewModelBase)this.GetValue(CurrentContentViewModelProperty);
            }
            set
            {
                this.SetValue(CurrentContentViewModelProperty, value);
            }
        }

        /// <summary>
        /// Called from the CurrentContentViewModel property callback. A content view that does not
        /// implement IItemInfoSupportingViewModel yields null.
        /// </summary>
        private void CurrentContentViewModel_Changed(MainViewModelBase newValue)
        {
            this.CurrentItemInfoSupportingViewModel = newValue as IItemInfoSupportingViewModel;
        }

        public IItemInfoSupportingViewModel CurrentItemInfoSupportingViewModel
        {
            get
            {
                return (IItemInfoSupportingViewModel)this.GetValue(CurrentItemInfoSupportingViewModelProperty);
            }
            set
            {
                this.SetValue(CurrentItemInfoSupportingViewModelProperty, value);
            }
        }

        public MainViewModelBase CurrentSearchViewModel
        {
            get
            {
                return (MainViewModelBase)this.GetValue(CurrentSearchViewModelProperty);
            }
            set
            {
                this.SetValue(CurrentSearchViewModelProperty, value);
            }
        }

        public bool IsInFullScreenPlayback
        {
            get
            {
                return false;
            }
        }

        public ICommand CreateSlideshowCommand
        {
            get
            {
                return NullCommand.Default;
            }
        }
        public ICommand PublishCommand
        {
            get
            {
                return NullCommand.Default;
            }
        }

        public ICommand UploadCommand
        {
            get
            {
                return NullCommand.Default;
            }
        }

        public ICommand CreateImageAlbumCommand
        {
            get
            {
                return NullCommand.Default;
            }
        }

        public ICommand CreateVideoAlbumCommand
        {
            get
            {
                return NullCommand.Default;
            }
        }

        public ICommand CreateMovieAlbumCommand
        {
            get
            {
                return NullCommand.Default;
            }
        }

        public ICommand CreateTVShowAlbumCommand
        {
            get
            {
                return NullCommand.Default;
            }
        }

        public ICommand EditImageCommand
        {
            get
            {
                return NullCommand.Default;
            }
        }

        /// <summary>
        /// Returns DefaultCommand, so viewing an image follows the same IsStandalone choice.
        /// </summary>
        public ICommand ViewImageCommand
        {
            get
            {
                return this.DefaultCommand;
            }
        }

        public ICommand ChangeDateAndTimeCommand
        {
            get
            {
                return NullCommand.Default;
            }
        }

        public ICommand OpenFileDialogCommand
        {
            get
            {
                return NullCommand.Default;
            }
        }

        public ICommand SendToEllemexAICommand
        {
            get
            {
                return NullCommand.Default;
            }
        }

        /// <summary>
        /// Chooses the command by how the process was started. When standalone (no output pipe
        /// name), items open in their associated programs. Otherwise they are handed to the calling
        /// process through AddCommand.
        /// </summary>
        public ICommand DefaultCommand
        {
            get
            {
                if(this.IsStandalone)
                {
                    return this.OpenInDefaultAppCommand;
                }
                else
                {
                    return this.AddCommand;
                }
            }
        }

        /// <summary>
        /// CanExecute requires three things: a current view that provides selected items, at least
        /// one IMediaItem among them, and, when the arguments ask for single selection, a view that
        /// supports single selection.
        /// </summary>
        public ICommand OpenInDefaultAppCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) =>
                    {
                        ISelectedItemsProvider selectedItemsProvider = this.CurrentViewModel as ISelectedItemsProvider;
                        if(selectedItemsProvider != null)
                        {
                            if(MiniHub.Helper.ArgumentProcessor.Instance.SingleSelection
                               && !selectedItemsProvider.CanSingleSelect)
                            {
                                return false;
                            }

                            IEnumerable<IMediaItem> items = selectedItemsProvider.SelectedItems.OfType<IMediaItem>();
                            return !(items.IsNullOrEmpty());
                        }
                        return false;
                    },
                    ExecuteCallback = (a) =>
                    {
                        ISelectedItemsProvider selectedItemsProvider = this.CurrentViewModel as ISelectedItemsProvider;
                        if(selectedItemsProvider != null)
                        {
                            // Checked once before filtering, so every online-only item in the
                            // selection sees the same answer.
                            bool isOneDriveClientRunning = OneDriveHelper.IsOneDriveClientRunning();
                            bool dialog = false;
                            // Only online Document, Image, Music and Video items qualify, plus OneDrive
                            // online-only items while the OneDrive client is running. Online-only
                            // items found while the client is not running are dropped and set the
                            // flag for a single warning.
                            var items = selectedItemsProvider.SelectedItems.OfType<IUIMediaItem>().Where((item) =>
                            {
                                if(!item.IsFileOffline)
                                {
                                    if(item.MediaKind == MediaKind.Document || item.MediaKind == MediaKind.Image || item.MediaKind == MediaKind.Music || item.MediaKind == MediaKind.Video)
                                    {
                                        return true;
                                    }
                                }
                                LibraryItemViewModel viewModel = item as LibraryItemViewModel;
                                if(viewModel != null && viewModel.IsOneDriveFileOffline)
                                {
                                    if(!isOneDriveClientRunning)
                                    {
                                        dialog = true;
                                        return false;
                                    }
                                    return true;
                                }
                                return false;
                            }).ToList();
                            // Where runs lazily, so the dialog flag is only reliable after ToList
                            // has walked the whole selection. The warning is shown once, however
                            // many items were dropped.
                            if(dialog)
                            {
                                UXMessageBox.Show(Strings.IDS_ONEDRIVE_CLIENT_NOT_RUNNING);
                            }

                            if(items.Any())
                            {
                                // Holding Alt shows each file selected in an Explorer window
                                // instead of opening it.
                                bool useAltClick = ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt);
                                if(useAltClick)
                                {
                                    OpenItems(items, true);
                                }
                                else
                                {
                                    // Image and video items go to the player for the first file's type
                                    // all together in one call. If no player is found they are
                                    // opened one by one, and all other items are always opened one by
                                    // one.
                                    IEnumerable<IUIMediaItem> imageVideoItems = items.Where(item => (item.MediaKind == MediaKind.Image || item.MediaKind == MediaKind.Video));
                                    // imageVideoItems is a lazy query over the already filtered
                                    // list, so OpenItems gets exactly the items the player call
                                    // was given.
                                    bool isImageVideoPlayed = PlayMultipleItems(imageVideoItems);
                                    if(!isImageVideoPlayed)
                                    {
                                        OpenItems(imageVideoItems, false);
                                    }

                                    // Everything else, such as documents and music, is opened one
                                    // process start per item.
                                    IEnumerable<IUIMediaItem> mediaDocuments = items.Where(item => (item.MediaKind != MediaKind.Image && item.MediaKind != MediaKind.Video));
                                    if(mediaDocuments.Any())
                                    {
                                        OpenItems(mediaDocuments, false);
                                    }
                                }
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Starts one process per item: either Explorer with /select and the quoted path, or the
        /// path itself, which the shell opens with its associated program. Each start has its own
        /// try/catch, so a failing item is traced and the remaining items still open.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static void OpenItems(IEnumerable<IMediaItem> items, bool isOpenExplorer)
        {
            foreach(var item in items)
            {
                string mediaPath = item.FilePath();
                try
                {
                    if(isOpenExplorer)
                    {
                        System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + mediaPath + "\"");
                    }
                    else
                    {
                        System.Diagnostics.Process.Start(mediaPath);
                    }
                }
                catch(Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }
        }

        /// <summary>
        /// Launches one process for all items with the program associated with the first path,
        /// passing every path as an argument. It returns false when the list is empty, no program
        /// is found or the start throws, and the caller then opens the items one by one.
        /// </summary>
        private static bool PlayMultipleItems(IEnumerable<IMediaItem> items)
        {
            bool isPlayerLaunched = false;
            if(items.Any())
            {
                var paths = items.Select(k => k.FilePath());
                // Only the first file decides the player. Later files of another type are passed
                // to the same program.
                string playerPath = GetPlayerPath(paths.FirstOrDefault());
                if(playerPath != null)
                {
                    try
                    {
                        //Each argument separated by space and 
                        //space as a part of single file name should be wrapped in quote
                        string arguments = string.Join(" ", paths.Select(QuoteSpaces));
                        // Example: the paths C:\Media\a b.jpg and C:\Media\c.jpg give the
                        // arguments "C:\Media\a b.jpg" C:\Media\c.jpg.
                        ProcessStartInfo processStart = new ProcessStartInfo(playerPath, arguments);
                        Process.Start(processStart);
                        isPlayerLaunched = true;
                    }
                    catch(Exception ex)
                    {
                        Trace.Fail(ex.ToString());
                    }
                }
            }
            return isPlayerLaunched;
        }

        /// <summary>
        /// Asks the shell for the program associated with filePath. A returned value of 32 or more
        /// is taken as success and the buffer text is returned. A lower value, or an exception,
        /// gives null.
        /// </summary>
        private static string GetPlayerPath(string filePath)
        {
            string playerPath = null;
            // Buffer of 1024 characters that FindExecutable fills with the executable path.
            StringBuilder playerExecutablePath = new StringBuilder(1024);
            try
            {
                IntPtr result = MainViewModel.FindExecutable(filePath, string.Empty, playerExecutablePath);
                var resultValue = result.ToInt64();
                if(resultValue >= 32)
                {
                    playerPath = playerExecutablePath.ToString();
                }
            }
            catch(Exception e)
            {
                Trace.Fail(e.ToString());
            }
            return playerPath;
        }

        /// <summary>
        /// Wraps a value in double quotes only when it contains a space. Quotes already inside the
        /// value are left as they are.
        /// </summary>
        private static string QuoteSpaces(string value)
        {
            if(!value.Contains(' ')) return value;
            return "\"" + value + "\"";
        }

        /// <summary>
        /// True only when the license limitation check passes and SolutionExplorerHelper reports
        /// the manual as installed. OpenHelpCommand uses it to choose between that manual and the
        /// About box.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "KnowHow")]
        public bool IsKnowHowManualVisible
        {
            get
            {
                return LicenseHelper.GetLimitation(LicenseLimitationId.NmbKnowHowManual_OpenKnowHow, GetLimitation_Flag.UseCache_False_Then_Silent_True)
                       && SolutionExplorerHelper.IsEllemexKnownHowInstalled();
            }
        }

        /// <summary>
        /// CanExecute uses the same selection checks as OpenInDefaultAppCommand and also needs a
        /// Communicator OutputWriter. Executing hands the selection over through AddSelection and
        /// then records a tracking event through GAnalyticsHelper.
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) =>
                    {
                        ISelectedItemsProvider selectedItemsProvider = this.CurrentViewModel as ISelectedItemsProvider;
                        if(selectedItemsProvider != null && MiniHub.Helper.Communicator.Instance.OutputWriter != null)
                        {
                            if(MiniHub.Helper.ArgumentProcessor.Instance.SingleSelection
                               && !selectedItemsProvider.CanSingleSelect)
                            {
                                return false;
                            }

                            IEnumerable<IMediaItem> items = selectedItemsProvider.SelectedItems.OfType<IMediaItem>();
                            return !(items.IsNullOrEmpty());
                        }
                        return false;
                    },
                    ExecuteCallback = (a) =>
                    {
                        AddSelection();
                        GAnalyticsHelper.TrackEvent("Happend Screen", "General", "Handover files from NMB to applications", "Handover files from NMB to applications via Add button");
                    }
                };
            }
        }

        /// <summary>
        /// Launches the manual through SolutionExplorerHelper, with Constants.NoStartingPage as the
        /// first argument, when IsKnowHowManualVisible is true. Otherwise it shows a modal About
        /// box owned by the active window.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Used in binding")]
        public ICommand OpenHelpCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = a =>
                    {
                        if(!this.IsKnowHowManualVisible)
                        {
                            AboutBox aboutBox = new AboutBox();
                            aboutBox.Owner = System.Windows.Application.Current.FindActiveWindow();
                            aboutBox.ShowDialog();
                        }
                        else
                        {
                            SolutionExplorerHelper.LaunchEllemexKnownHow(new string[]{ Constants.NoStartingPage, string.Empty});
                            GAnalyticsHelper.TrackLevelTwoEvent("Happend Screen", "Ellemex KnowHow PLUS", "Click Ellemex KnowHow PLUS");
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Sends the selected library items to the calling process as two lists, file paths and
        /// file keys. Both are built from the same filtered list in the same order, so position n
        /// in each refers to the same item. Only LibraryItemViewModel selections are sent. OneDrive
        /// online-only items are dropped, with one warning, while the client is not running.
        /// </summary>
        internal void AddSelection()
        {
            ISelectedItemsProvider selectedItemsProvider = this.CurrentViewModel as ISelectedItemsProvider;
            if(selectedItemsProvider != null && !selectedItemsProvider.SelectedItems.IsNullOrEmpty())
            {
                bool dialog = false;
                bool isOneDriveClientRunning = OneDriveHelper.IsOneDriveClientRunning();
                // Set before filtering, so it becomes true even when every item is then dropped.
                IsAddSelection = true;
                List<LibraryItemViewModel> items = selectedItemsProvider.SelectedItems.OfType<LibraryItemViewModel>().Where((LibraryItemViewModel libraryItem) =>
                    {
                        if(libraryItem.IsOneDriveFileOffline && !isOneDriveClientRunning)
                        {
                            dialog = true;
                            return false;
                        }
                        return true;
                    }).ToList();
                if(dialog)
                {
                    UXMessageBox.Show(Strings.IDS_ONEDRIVE_CLIENT_NOT_RUNNING);
                }

                if(items.Any())
                {
                    MiniHub.Helper.Communicator.Instance.AddFilesCommand(items.Select(item => item.FilePath()));
                    // Keys are formatted with the invariant culture, so their text does not depend
                    // on the user's number format.
                    MiniHub.Helper.Communicator.Instance.AddKeysCommand(items.Select(item => item.FileKey.ToString(CultureInfo.InvariantCulture)));
                }
            }
        }

        /// <summary>
        /// Set by AddSelection and not reset anywhere in this class.
        /// </summary>
        public bool IsAddSelection
        {
            get;
            set;
        }

        public bool HasStartPage
        {
            get
            {
                return false;
            }
        }

        public int CanDrop(DragEventArgs e, int insertionIndex)
        {
            return 0;
        }

        public void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
        }

        public bool CanDropToTargetItem(DragEventArgs e, object targetItem, int data)
        {
            return false;
        }

        public void ProcessDragDrop(IList<string> arguments, IEnumerable<string> paths)
        {
        }

        public void ImportMusicPlaylist(IList<string> playlists)
        {
        }

        public void RegisterNonDropTargetViewMode(string viewMode)
        {
        }

        public bool IsOpenInWindowsExplorerVisible
        {
            get
            {
                return (bool)GetValue(IsOpenInWindowsExplorerVisibleProperty);
            }

            set
            {
                SetValue(IsOpenInWindowsExplorerVisibleProperty, value);
            }
        }

        public int ShowWindowsExplorerCount
        {
            get
            {
                return 15;
            }
        }

        public int OpenWindowsExplorerCount
        {
            get
            {
                return 4;
            }
        }

        public ICommand CreatePrintItemCommand
        {
            get
            {
                return NullCommand.Default;
            }
        }

        /// <summary>
        /// True when ArgumentProcessor has no OutPipeName. It decides whether DefaultCommand opens
        /// items or hands them over.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Used in XAML.")]
        public bool IsStandalone
        {
            get
            {
                return MiniHub.Helper.ArgumentProcessor.Instance.OutPipeName.IsNullOrEmpty();
            }
        }

        public DragDropEffects DragDropEffect
        {
            get
            {
                return DragDropEffects.Copy | DragDropEffects.Link;
            }
        }

        public bool SetStreamServerState(bool isEnable, bool isAutoRun)
        {
            return false;
        }
        public bool GetSystemStreamServerState
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Drops the cached menu items and notifies, so the next read of OneDriveMenuItems rebuilds
        /// them for the new setting.
        /// </summary>
        private void CommonSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "ScanOneDriveOfflineFile")
            {
                this.oneDriveMenuItems = null;
                ReportPropertyChanged("OneDriveMenuItems");
            }
        }

        /// <summary>
        /// All three flags must be true. Each place that changes one of them raises a change
        /// notification for this property.
        /// </summary>
        public bool OneDriveButtonVisible
        {
            get
            {
                return this.hasOneDriveFolder && this.doseViewSupportOneDrive && this.doseApplicationSupportOneDrive;
            }
        }

        public bool DoseApplicationSupportOneDrive
        {
            get
            {
                return this.doseApplicationSupportOneDrive;
            }

            set
            {
                // Notifies only on a real change, because the button visibility depends on this
                // flag.
                if(this.doseApplicationSupportOneDrive != value)
                {
                    this.doseApplicationSupportOneDrive = value;
                    ReportPropertyChanged("OneDriveButtonVisible");
                }
            }
        }

        /// <summary>
        /// Built on first read and reused afterwards: a setting of -1 gives one entry, and any
        /// other value gives two.
        /// </summary>
        public IList<string> OneDriveMenuItems
        {
            get
            {
                if(this.oneDriveMenuItems == null)
                {
                    this.oneDriveMenuItems = new List<string>();
                    if(CommonSettings.Instance.ScanOneDriveOfflineFile == -1)
                    {
                        this.oneDriveMenuItems.Add(Strings.IDS_ONEDRIVE_ACCESS_ONLINE);
                    }
                    else
                    {
                        this.oneDriveMenuItems.Add(Strings.IDS_ONEDRIVE_REFRESH_ONLINE_TOOLTIP);
                        this.oneDriveMenuItems.Add(Strings.IDS_ONEDRIVE_NOT_ACCESS_ONLINE);
                    }
                }
                return this.oneDriveMenuItems;
            }
        }

        /// <summary>
        /// CanExecute repeats the OneDriveButtonVisible test. Executing does nothing when no
        /// OneDrive folder is known. Otherwise, for each local indexed folder under that folder, it
        /// restarts the online scan on the indexing manager.
        /// </summary>
        public ICommand OneDriveRefreshCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        return this.hasOneDriveFolder && this.doseViewSupportOneDrive && this.doseApplicationSupportOneDrive;
                    },
                    ExecuteCallback = a =>
                    {
                        if(OneDriveHelper.OneDriveFolder.IsNullOrEmpty())
                        {
                            return;
                        }

                        // Captured on the thread that runs the command, so the task callback below
                        // can post its message box back to that thread.
                        Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

                        MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
                        {
                            mediaLibrary.IndexedFolders.ForEach((indexedFolder) =>
                            {
                                if(indexedFolder.Drive.IsLocalDrive)
                                {
                                    // Trailing backslashes are trimmed so the path gets the same
                                    // Uri and prefix test as in CheckOneDriveFolder. The drive
                                    // part must be a letter and a colon, such as "D:". For
                                    // example, D:\OneDrive\Photos\ becomes D:\OneDrive\Photos and
                                    // passes the prefix test when the OneDrive folder is
                                    // D:\OneDrive.
                                    string oneDriveFolderPath = indexedFolder.FolderPath.TrimEnd(new char[] { '\\' });
                                    string drive = LibraryPathHelper.GetDriveNamePart(new Uri(oneDriveFolderPath));
                                    if(!string.IsNullOrEmpty(drive) && drive.Length == 2 && char.IsLetter(drive[0]) && drive[1] == ':' &&
                                        oneDriveFolderPath.StartsWith(OneDriveHelper.OneDriveFolder, StringComparison.OrdinalIgnoreCase))
                                    {
                                        // A setting of 0 means no decision has been made yet. Only
                                        // then, and only if the folder holds offline files, is the
                                        // user asked; the answer is stored as 1 when confirmed and
                                        // as -1 otherwise.
                                        if((OneDriveHelper.ScanOneDriveOfflineFile == 0) &&
                                            OneDriveHelper.HasOfflineFile(oneDriveFolderPath))
                                        {
                                            if(OneDriveHelper.ConfirmScanningOneDriveOfflineFile())
                                            {
                                                OneDriveHelper.ScanOneDriveOfflineFile = 1;
                                            }
                                            else
                                            {
                                                OneDriveHelper.ScanOneDriveOfflineFile = -1;
                                            }
                                        }

                                        // With the setting at 1, any running OneDriveScanTask for
                                        // this same folder is aborted before the online scan for
                                        // it is started.
                                        if(OneDriveHelper.ScanOneDriveOfflineFile == 1)
                                        {
                                            MediaLibraryIndexingManager.Instance.ActiveTasks.ForEach(task =>
                                            {
                                                OneDriveScanTask oneDriveScanTask = task as OneDriveScanTask;
                                                if(oneDriveScanTask != null && oneDriveScanTask.IndexedFolder == indexedFolder)
                                                {
                                                    oneDriveScanTask.Abort();
                                                }
                                            });
                                            // The first callback posts the
                                            // IDS_MAIL_NETWORK_NOT_AVAILABLE message through the
                                            // captured dispatcher. The second queues movie and TV
                                            // show analysis, plus online info lookups when the
                                            // matching settings are on.
                                            MediaLibraryIndexingManager.Instance.StartTask(new OneDriveOnlineScanTask(MediaLibraries.LocalLibrary, indexedFolder,
                                                MediaLibraries.LocalLibrary.FileScannerSettings, oneDriveFolderPath, () =>
                                                {
                                                    dispatcher.BeginInvoke(new Action(() =>
                                                    {
                                                        UXMessageBox.Show(Strings.IDS_MAIL_NETWORK_NOT_AVAILABLE);
                                                    }));
                                                }, () =>
                                                {
                                                    MediaLibraryIndexingManager.Instance.StartTask(new MovieAnalyzeTask(MediaLibraries.LocalLibrary));
                                                    MediaLibraryIndexingManager.Instance.StartTask(new TVShowAnalyzeTask(MediaLibraries.LocalLibrary));
                                                    if(CommonSettings.Instance.IsGetMovieInformation)
                                                    {
                                                        MediaLibraryIndexingManager.Instance.StartTask(new GetMovieOnlineInfoTask());
                                                    }
                                                    if(CommonSettings.Instance.IsGetTVShowInformation)
                                                    {
                                                        MediaLibraryIndexingManager.Instance.StartTask(new GetTVShowOnlineInfoTask());
                                                    }
                                                }));
                                        }
                                    }
                                }
                            });
                        });
                    }
                };
            }
        }

        /// <summary>
        /// Switches the offline-file setting. From -1 it stores 1, saves, and rescans each OneDrive
        /// folder with the same callbacks as OneDriveRefreshCommand. From any other value it asks
        /// for Yes/No confirmation, stores -1 and restarts the online scan without callbacks.
        /// </summary>
        public ICommand ToggleRefreshingOnlineFiles
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        return true;
                    },
                    ExecuteCallback = a =>
                    {
                        if(CommonSettings.Instance.ScanOneDriveOfflineFile == -1)
                        {
                            // If CommonSettings raises PropertyChanged for this name,
                            // CommonSettings_PropertyChanged resets the cached menu entries.
                            CommonSettings.Instance.ScanOneDriveOfflineFile = 1;
                            // Saved before the rescan is queued on the library.
                            CommonSettings.Instance.Save();

                            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
                            MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
                            {
                                mediaLibrary.IndexedFolders.ForEach((indexedFolder) =>
                                {
                                    if(indexedFolder.Drive.IsLocalDrive)
                                    {
                                        string oneDriveFolderPath = indexedFolder.FolderPath.TrimEnd(new char[] { '\\' });
                                        string drive = LibraryPathHelper.GetDriveNamePart(new Uri(oneDriveFolderPath));
                                        if(!string.IsNullOrEmpty(drive) && drive.Length == 2 && char.IsLetter(drive[0]) && drive[1] == ':' &&
                                            oneDriveFolderPath.StartsWith(OneDriveHelper.OneDriveFolder, StringComparison.OrdinalIgnoreCase))
                                        {
                                            MediaLibraryIndexingManager.Instance.ActiveTasks.ForEach(task =>
                                            {
                                                OneDriveScanTask oneDriveScanTask = task as OneDriveScanTask;
                                                if(oneDriveScanTask != null && oneDriveScanTask.IndexedFolder == indexedFolder)
                                                {
                                                    oneDriveScanTask.Abort();
                                                }
                                            });

                                            MediaLibraryIndexingManager.Instance.StartTask(new OneDriveOnlineScanTask(MediaLibraries.LocalLibrary, indexedFolder,
                                                MediaLibraries.LocalLibrary.FileScannerSettings, oneDriveFolderPath, () =>
                                                {
                                                    dispatcher.BeginInvoke(new Action(() =>
                                                    {
                                                        UXMessageBox.Show(Strings.IDS_MAIL_NETWORK_NOT_AVAILABLE);
                                                    }));
                                                }, () =>
                                                {
                                                    MediaLibraryIndexingManager.Instance.StartTask(new MovieAnalyzeTask(MediaLibraries.LocalLibrary));
                                                    MediaLibraryIndexingManager.Instance.StartTask(new TVShowAnalyzeTask(MediaLibraries.LocalLibrary));
                                                    if(CommonSettings.Instance.IsGetMovieInformation)
                                                    {
                                                        MediaLibraryIndexingManager.Instance.StartTask(new GetMovieOnlineInfoTask());
                                                    }
                                                    if(CommonSettings.Instance.IsGetTVShowInformation)
                                                    {
                                                        MediaLibraryIndexingManager.Instance.StartTask(new GetTVShowOnlineInfoTask());
                                                    }
                                                }));
                                        }
                                    }
                                });
                            });
                        }
                        else
                        {
                            // Any answer other than Yes returns here, leaving the setting and the
                            // running scans untouched.
                            if(UXMessageBox.Show(Strings.IDS_ONE_DRIVE_REMOVE_OFFLINE_ONLY, Strings.IDS_APP_TITLE, System.Windows.MessageBoxButton.YesNo) != System.Windows.MessageBoxResult.Yes)
                            {
                                return;
                            }
                            CommonSettings.Instance.ScanOneDriveOfflineFile = -1;
                            CommonSettings.Instance.Save();

                            MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
                            {
                                mediaLibrary.IndexedFolders.ForEach((indexedFolder) =>
                                {
                                    if(indexedFolder.Drive.IsLocalDrive)
                                    {
                                        string oneDriveFolderPath = indexedFolder.FolderPath.TrimEnd(new char[] { '\\' });
                                        string drive = LibraryPathHelper.GetDriveNamePart(new Uri(oneDriveFolderPath));
                                        if(!string.IsNullOrEmpty(drive) && drive.Length == 2 && char.IsLetter(drive[0]) && drive[1] == ':' &&
                                            oneDriveFolderPath.StartsWith(OneDriveHelper.OneDriveFolder, StringComparison.OrdinalIgnoreCase))
                                        {
                                            MediaLibraryIndexingManager.Instance.ActiveTasks.ForEach(task =>
                                            {
                                                OneDriveScanTask oneDriveScanTask = task as OneDriveScanTask;
                                                if(oneDriveScanTask != null && oneDriveScanTask.IndexedFolder == indexedFolder)
                                                {
                                                    oneDriveScanTask.Abort();
                                                }
                                            });

                                            // Started without callbacks, so this rescan shows no
                                            // network message and starts no follow-up analysis
                                            // tasks.
                                            MediaLibraryIndexingManager.Instance.StartTask(new OneDriveOnlineScanTask(MediaLibraries.LocalLibrary, indexedFolder,
                                                MediaLibraries.LocalLibrary.FileScannerSettings, oneDriveFolderPath));
                                        }
                                    }
                                });
                            });
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Returns true when at least one indexed folder on a local drive lies under
        /// OneDriveHelper.OneDriveFolder, compared as a case-insensitive path prefix. Returns false
        /// when that folder is unknown or nothing matches.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool CheckOneDriveFolder(IndexedFolderCollection indexedFolders)
        {
            if(OneDriveHelper.OneDriveFolder.IsNullOrEmpty())
            {
                return false;
            }

            bool hasOneDrive = false;
            indexedFolders.ForEach((indexedFolder) =>
            {
                if(indexedFolder.Drive.IsLocalDrive)
                {
                    try
                    {
                        string folderPath = indexedFolder.FolderPath;
                        string oneDriveFolderPath = folderPath.TrimEnd(new char[] { '\\' });
                        try
                        {
                            string drive = LibraryPathHelper.GetDriveNamePart(new Uri(oneDriveFolderPath));
                            if(!string.IsNullOrEmpty(drive) && drive.Length == 2 && char.IsLetter(drive[0]) && drive[1] == ':')
                            {
                                if(oneDriveFolderPath.StartsWith(OneDriveHelper.OneDriveFolder, StringComparison.OrdinalIgnoreCase))
                                {
                                    hasOneDrive = true;
                                    // This return only ends the lambda for the current folder.
                                    // ForEach goes on over the rest, which can only leave
                                    // hasOneDrive true.
                                    return;
                                }
                            }
                        }
                        catch(Exception uriException)
                        {
                            // A folder path that cannot form a Uri is logged together with the
                            // path and then skipped, so one bad entry does not end the check.
                            MHStackTrace.Instance.TraceMessage("Invalid URI, local Path {0}", oneDriveFolderPath);
                            MHStackTrace.Instance.Trace(uriException);
                        }
                    }
                    catch(Exception exception)
                    {
                        // Any other failure while reading the folder is written to the trace, and
                        // that folder is skipped.
                        Trace.TraceError(exception.Message);
                    }
                }
            });
            return hasOneDrive;
        }

        private void IndexedFolders_IndexedFoldersChanged(object sender, IndexedFoldersChangedEventArgs e)
        {
            // The sender is cast to IndexedFolderCollection, matching the constructor's
            // subscription. The whole collection is checked again, not only the folders that
            // changed.
            var indexedFolders = (IndexedFolderCollection)sender;
            this.hasOneDriveFolder = CheckOneDriveFolder(indexedFolders);
            ReportPropertyChanged("OneDriveButtonVisible");
        }
    }
}
