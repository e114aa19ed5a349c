using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ellemex.Framework.MediaLibrary;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Base of the view models that fill the hub's main area (one per view mode). The main view
    /// model activates the one it shows (<see cref="Activate"/>) and deactivates the one it leaves
    /// (<see cref="Deactivate"/>); the first activation also loads it. While active, it hears of
    /// the library's file changes.
    /// </summary>
    public abstract class MainViewModelBase : ViewModelBase, IDisposable
    {
        public static readonly IList<IUIMediaItem> EmptyItemsList = new ReadOnlyCollection<IUIMediaItem>(new IUIMediaItem[0]);

        private bool isLoaded;
        private bool isCurrent;
        private string viewMode;
        private bool isShowBalloonForImage;
        private bool isExportImageBalloonTipVisible;
        private Elnolin.Sdk.Helper.MediaItemDisplayMode mediaItemDisplayMode;
        private string contentViewMode;
        private MainViewModelBase contentViewModel;
        private bool isFolderBrowsing;
        private int thumbnailSize;
        private string searchString;
        private LibraryAdapter observedLibrary;

        /// <summary>
        /// The view mode under which the view model was last activated.
        /// </summary>
        public string ViewMode
        {
            get { return viewMode; }
            protected set { viewMode = value; }
        }

        /// <summary>
        /// The text the view shows when a search finds nothing.
        /// </summary>
        public virtual string SearchEmptyText => string.Empty;

        /// <summary>
        /// The tip the search box shows for this view; none by default.
        /// </summary>
        public virtual string SearchBalloonTip => string.Empty;

        /// <summary>
        /// Leads from the view back to its overview; null where the view has none.
        /// </summary>
        public virtual System.Windows.Input.ICommand OverviewCommand => null;

        /// <summary>
        /// Opens the popup of a taskbar menu button (the MenuItem passed in); views override it to
        /// allow only the popups that fit their state.
        /// </summary>
        public virtual System.Windows.Input.ICommand ShowTaskbarPopupWindowCommand => new Ellemex.Library.GenericCommand
        {
            CanExecuteCallback = param => param is System.Windows.Controls.MenuItem,
            ExecuteCallback = param => ShowTaskbarPopupWindow(param as System.Windows.Controls.MenuItem)
        };

        /// <summary>
        /// Opens the popup (submenu) of a taskbar menu button.
        /// </summary>
        protected virtual void ShowTaskbarPopupWindow(System.Windows.Controls.MenuItem menuItem)
        {
            if (menuItem != null)
            {
                menuItem.IsSubmenuOpen = true;
            }
        }

        /// <summary>
        /// Whether the view offers filtering its items by media kind.
        /// </summary>
        public virtual bool IsMediaFilterSupported => false;

        /// <summary>
        /// Whether play-to devices are offered for the view's items; not by default.
        /// </summary>
        public virtual bool CanPlayTo => false;

        /// <summary>
        /// Whether the view only plays (a playback screen rather than a browsing one); no by default.
        /// </summary>
        public virtual bool IsPurePlayingView => false;

        private PlayToViewModel playToViewModel;

        /// <summary>
        /// The play-to devices of the view and the one chosen (made on first use). Its changes are
        /// reported as a change of this property, so bindings that take the whole object update.
        /// </summary>
        public PlayToViewModel PlayToViewModel
        {
            get
            {
                if (playToViewModel == null)
                {
                    playToViewModel = new PlayToViewModel(this, (sender, e) => ReportPropertyChanged(nameof(PlayToViewModel)));
                }

                return playToViewModel;
            }
        }

        /// <summary>
        /// Whether the view offers searching its items.
        /// </summary>
        public virtual bool IsSearchSupported => false;

        /// <summary>
        /// Whether the view offers marking its items.
        /// </summary>
        public virtual bool IsMarkedSupported => false;

        /// <summary>
        /// Opens the selected items in the main view's image viewer; the parameter is the edit mode
        /// (e.g. ImageEditMode.Normal).
        /// </summary>
        public virtual System.Windows.Input.ICommand DefaultActionCommand => MainView.EditImageCommand;

        /// <summary>
        /// Shows the selected image in the main view's image viewer.
        /// </summary>
        public virtual System.Windows.Input.ICommand ViewImageCommand => MainView.EditImageCommand;

        /// <summary>
        /// Set when the library changed outside this program (another Ellemex program wrote it);
        /// a view that is not active reloads on its next activation and clears it.
        /// </summary>
        protected bool IsExternalMediaLibraryChanged { get; set; }

        /// <summary>
        /// Whether the user closed the view's balloon (tip) window.
        /// </summary>
        public virtual bool IsBalloonWindowClosed { get; set; }

        private bool isSearchBalloonTipVisible;

        /// <summary>
        /// Whether the view shows the tip of its search box (SearchBalloonTip), e.g. on the first
        /// visit of a movie or TV show view.
        /// </summary>
        public bool IsSearchBalloonTipVisible
        {
            get { return isSearchBalloonTipVisible; }
            set
            {
                if (isSearchBalloonTipVisible != value)
                {
                    isSearchBalloonTipVisible = value;
                    ReportPropertyChanged(nameof(IsSearchBalloonTipVisible));
                }
            }
        }

        /// <summary>
        /// Whether the view shows its balloon for images.
        /// </summary>
        public bool IsShowBalloonForImage
        {
            get { return isShowBalloonForImage; }
            set
            {
                if (isShowBalloonForImage != value)
                {
                    isShowBalloonForImage = value;
                    ReportPropertyChanged(nameof(IsShowBalloonForImage));
                }
            }
        }

        /// <summary>
        /// Whether the balloon tip about exporting images is shown.
        /// </summary>
        public bool IsExportImageBalloonTipVisible
        {
            get { return isExportImageBalloonTipVisible; }
            set
            {
                if (isExportImageBalloonTipVisible != value)
                {
                    isExportImageBalloonTipVisible = value;
                    ReportPropertyChanged(nameof(IsExportImageBalloonTipVisible));
                }
            }
        }

        /// <summary>
        /// How the view shows its items.
        /// </summary>
        public virtual Elnolin.Sdk.Helper.MediaItemDisplayMode MediaItemDisplayMode
        {
            get { return mediaItemDisplayMode; }
            set
            {
                if (mediaItemDisplayMode != value)
                {
                    mediaItemDisplayMode = value;
                    ReportPropertyChanged(nameof(MediaItemDisplayMode));
                }
            }
        }

        public bool IsCurrent
        {
            get { return isCurrent; }
            private set
            {
                if (isCurrent != value)
                {
                    isCurrent = value;
                    ReportPropertyChanged(nameof(IsCurrent));
                }
            }
        }

        /// <summary>
        /// True while the view model is the current one (between Activate and Deactivate).
        /// </summary>
        public bool IsActive => IsCurrent;

        /// <summary>
        /// True while the view model reads its items.
        /// </summary>
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                if (isLoading != value)
                {
                    isLoading = value;
                    ReportPropertyChanged(nameof(IsLoading));
                }
            }
        }

        private bool isLoading;

        /// <summary>
        /// The text being searched for; empty when no search runs.
        /// </summary>
        protected string SearchQuery
        {
            get { return searchString ?? string.Empty; }
            // Set by a view that takes over another view's search: the text changes without
            // starting or stopping a search (OnSearchStringChanged/OnSearchStopped are not called).
            set
            {
                if (searchString != value)
                {
                    searchString = value;
                    ReportPropertyChanged(nameof(SearchString));
                }
            }
        }

        /// <summary>
        /// A query of the view's items starts (IsLoading); may be called on the library's thread.
        /// </summary>
        protected void QueryStarted()
        {
            IsLoading = true;
        }

        /// <summary>
        /// The query that QueryStarted announced has ended.
        /// </summary>
        protected void QueryFinished()
        {
            IsLoading = false;
        }

        /// <summary>
        /// Runs the action later on the view model's (UI) thread.
        /// </summary>
        protected void BeginInvoke(Action action)
        {
            Dispatcher.BeginInvoke(action);
        }

        public virtual string Title => string.Empty;

        public virtual string Subtitle => string.Empty;

        // The caption of the way back: the header's back button (the hub's table) unless the view names its own.
        public virtual string BackButtonText => Resources.StringLoader.LoadString("IDS_HEADER_VIEW_BUTTON_BACK");

        public virtual bool CanGoBack => false;

        /// <summary>
        /// The view that going back returns to; null when there is none.
        /// </summary>
        public MainViewStatus PreviousView { get; set; }

        public virtual bool IsBackNavigationSupported => false;

        public virtual bool IsBrowsingView => false;

        public virtual bool IsSidebarVisible => false;

        public virtual bool HasTaskbarCenterButtonCutout => false;

        public virtual bool HasTaskbarMenuButtonCutout => false;

        public virtual bool ShallShowPlayToDeviceText => false;

        /// <summary>
        /// The content type of the items the view shows, e.g. "ContentType.Video".
        /// </summary>
        protected virtual string ContentType => string.Empty;

        public string CurrentContentType => ContentType;

        /// <summary>
        /// The content type that play-to devices are offered for; by default the view's own.
        /// </summary>
        public virtual string PlayToContentType => ContentType;

        protected virtual LibraryAdapter LibraryAdapter => MediaLibraries.LocalLibrary;

        /// <summary>
        /// The online storage's permanent sign-in token that BIUAccountViewModel stored (empty when none);
        /// the cloud views read it to tell a remembered account from none.
        /// </summary>
        protected static string BIUPermanentToken => Elnolin.Sdk.Properties.Settings.Default.BIUPermanentToken;

        /// <summary>
        /// The view mode of the content shown inside this view (e.g. a browsing mode of an album).
        /// </summary>
        public string ContentViewMode
        {
            get { return contentViewMode; }
            set
            {
                if (contentViewMode != value)
                {
                    contentViewMode = value;
                    ReportPropertyChanged(nameof(ContentViewMode));
                    OnContentViewModeChanged();
                }
            }
        }

        /// <summary>
        /// The folder the view is narrowed to (a FolderViewModel), or null for the whole library.
        /// </summary>
        public object CurrentFolder
        {
            get { return currentFolder; }
            set
            {
                if (!Equals(currentFolder, value))
                {
                    var oldValue = currentFolder;
                    currentFolder = value;
                    ReportPropertyChanged(nameof(CurrentFolder));
                    OnCurrentFolderChanged(oldValue, value);
                }
            }
        }

        private object currentFolder;

        public MainViewModelBase ContentViewModel
        {
            get { return contentViewModel; }
            set
            {
                if (contentViewModel != value)
                {
                    contentViewModel = value;
                    ReportPropertyChanged(nameof(ContentViewModel));
                }
            }
        }

        public bool IsFolderBrowsing
        {
            get { return isFolderBrowsing; }
            set
            {
                if (isFolderBrowsing != value)
                {
                    isFolderBrowsing = value;
                    ReportPropertyChanged(nameof(IsFolderBrowsing));
                }
            }
        }

        public int ThumbnailSize
        {
            get { return thumbnailSize; }
            set
            {
                if (thumbnailSize != value)
                {
                    thumbnailSize = value;
                    ReportPropertyChanged(nameof(ThumbnailSize));
                    OnThumbnailSizeChanged(value);
                }
            }
        }

        /// <summary>
        /// The selected items by the folder name they go to when they are copied out (e.g.
        /// "Photos", a person's name).
        /// </summary>
        public Dictionary<string, IList<IUIMediaItem>> SelectedFolderNameToFiles { get; set; }

        /// <summary>
        /// ItemContext as a dependency property, so that views can follow it
        /// (DependencyPropertyDescriptor.AddValueChanged).
        /// </summary>
        public static readonly System.Windows.DependencyProperty ItemContextProperty = System.Windows.DependencyProperty.Register(
            nameof(ItemContext), typeof(object), typeof(MainViewModelBase),
            new System.Windows.PropertyMetadata(null, (d, e) => ((MainViewModelBase)d).ItemContextPropertyChanged(e.OldValue, e.NewValue)));

        /// <summary>
        /// What the view is showing inside its mode (an album, a folder, a person...).
        /// </summary>
        public object ItemContext
        {
            get { return GetValue(ItemContextProperty); }
            set { SetValue(ItemContextProperty, value); }
        }

        private void ItemContextPropertyChanged(object oldValue, object newValue)
        {
            ReportPropertyChanged(nameof(ItemContext));
            OnItemContextChanged(oldValue, newValue);
        }

        public string SearchString
        {
            get { return searchString; }
            set
            {
                if (searchString != value)
                {
                    searchString = value;
                    ReportPropertyChanged(nameof(SearchString));
                    if (string.IsNullOrEmpty(value))
                    {
                        OnSearchStopped();
                    }
                    else
                    {
                        OnSearchStringChanged();
                    }
                }
            }
        }

        public void Activate(string viewMode)
        {
            this.viewMode = viewMode;
            IsCurrent = true;

            if (!isLoaded)
            {
                isLoaded = true;
                SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate += ExternalMediaLibrary_Updated;
                OnLoaded();
            }

            observedLibrary = LibraryAdapter;
            if (observedLibrary != null)
            {
                observedLibrary.FilesChanged += Library_FilesChanged;
            }

            OnActivated();
        }

        public void Deactivate()
        {
            if (observedLibrary != null)
            {
                observedLibrary.FilesChanged -= Library_FilesChanged;
                observedLibrary = null;
            }

            IsCurrent = false;
            OnDeactivated();
        }

        public virtual void GoBack()
        {
        }

        public virtual void BeginSetMarked(IEnumerable<IUIMediaItem> items, bool value)
        {
            BeginSetMarked(items, value, null);
        }

        /// <summary>
        /// Marks or unmarks the items in the library on its own thread, then runs the action.
        /// </summary>
        protected void BeginSetMarked(IEnumerable<IUIMediaItem> items, bool value, Action additionalActionAfterTask)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            var list = new List<IUIMediaItem>(items);
            var library = LibraryAdapter;
            Action setMarked = () =>
            {
                foreach (var item in list)
                {
                    item.SetIsMarked(value);
                }

                additionalActionAfterTask?.Invoke();
            };

            if (library != null)
            {
                library.BeginInvoke(_ => setMarked());
            }
            else
            {
                setMarked();
            }
        }

        /// <summary>
        /// Marks or unmarks the library's files of these keys (File.IsFavorite, as the mark overlay writes
        /// it) on the library's thread, saves, then runs the action.
        /// </summary>
        protected void BeginSetMarked(IEnumerable<long> fileKeys, bool value, Action additionalActionAfterTask)
        {
            var keys = new List<long>(fileKeys);
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                foreach (var file in System.Linq.Queryable.Where(mediaLibrary.Entities.File, file => keys.Contains(file.PKFile)))
                {
                    file.IsFavorite = value;
                }

                mediaLibrary.SaveAndStartWriteBack(StartWriteBack.StartAsync);
                additionalActionAfterTask?.Invoke();
            });
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && observedLibrary != null)
            {
                observedLibrary.FilesChanged -= Library_FilesChanged;
                observedLibrary = null;
            }

            if (disposing && isLoaded)
            {
                SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate -= ExternalMediaLibrary_Updated;
            }
        }

        protected virtual void OnLoaded()
        {
        }

        protected virtual void OnActivated()
        {
        }

        protected virtual void OnDeactivated()
        {
        }

        protected virtual void OnThumbnailSizeChanged(int newValue)
        {
        }

        protected virtual void OnItemContextChanged(object oldValue, object newValue)
        {
        }

        protected virtual void OnContentViewModeChanged()
        {
        }

        /// <summary>
        /// Called when the marks of the selection were completed (MarkOverlay.CompleteMarked).
        /// </summary>
        protected virtual void OnCompleteMarked()
        {
        }

        /// <summary>
        /// Records this view (its ILastView) in the host's last-view context, so that it opens
        /// again next time; nothing is recorded where the view or the host has none.
        /// </summary>
        protected void SaveAsLastView()
        {
            var lastView = (this as Elnolin.Sdk.Features.LastView.ILastViewSupport)?.LastView;
            var container = CompositionHelper.Default.Container;
            if (lastView == null || container == null)
            {
                return;
            }

            var context = container.GetExportedValueOrDefault<Elnolin.Sdk.Features.LastView.ILastViewContext>();
            context?.Save(lastView.Name, lastView.NeededPlugins, lastView.Configuration);
        }

        protected virtual void OnCurrentFolderChanged(object oldValue, object newValue)
        {
        }

        /// <summary>
        /// Called when another program changed the library; flags the change for the view.
        /// </summary>
        protected virtual void OnExternalMediaLibraryChanged(object sender, EventArgs e)
        {
            IsExternalMediaLibraryChanged = true;
        }

        protected virtual void OnSearchStringChanged()
        {
        }

        protected virtual void OnSearchStopped()
        {
        }

        protected virtual void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
        }

        private void ExternalMediaLibrary_Updated(object sender, EventArgs e)
        {
            OnExternalMediaLibraryChanged(sender, e);
        }

        private void Library_FilesChanged(object sender, MediaLibraryFilesChangedEventArgs e)
        {
            OnFilesChanged(sender as MediaLibrary, e);
        }
    }
}
