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
        private object itemContext;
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
        /// Whether the view offers filtering its items by media kind.
        /// </summary>
        public virtual bool IsMediaFilterSupported => false;

        /// <summary>
        /// Whether the user closed the view's balloon (tip) window.
        /// </summary>
        public virtual bool IsBalloonWindowClosed { get; set; }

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
        protected string SearchQuery => searchString ?? string.Empty;

        /// <summary>
        /// Runs the action later on the view model's (UI) thread.
        /// </summary>
        protected void BeginInvoke(Action action)
        {
            Dispatcher.BeginInvoke(action);
        }

        public virtual string Title => string.Empty;

        public virtual string Subtitle => string.Empty;

        public virtual string BackButtonText => string.Empty;

        public virtual bool CanGoBack => false;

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
                }
            }
        }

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
        /// What the view is showing inside its mode (an album, a folder, a person...).
        /// </summary>
        public object ItemContext
        {
            get { return itemContext; }
            set
            {
                if (!Equals(itemContext, value))
                {
                    var oldValue = itemContext;
                    itemContext = value;
                    ReportPropertyChanged(nameof(ItemContext));
                    OnItemContextChanged(oldValue, value);
                }
            }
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

        protected virtual void OnSearchStringChanged()
        {
        }

        protected virtual void OnSearchStopped()
        {
        }

        protected virtual void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
        }

        private void Library_FilesChanged(object sender, MediaLibraryFilesChangedEventArgs e)
        {
            OnFilesChanged(sender as MediaLibrary, e);
        }
    }
}
