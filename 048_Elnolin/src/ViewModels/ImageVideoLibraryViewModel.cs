using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.legacydef;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Base of the photo and video libraries ("MainViewMode.ImageLibrary", "MainViewMode.VideoLibrary"): it shows the
    /// view model of its content view mode (the timeline, a folder, tags...) inside itself, lists the watched folders of
    /// its media kind for the sidebar, and takes the searches for its content type.
    /// </summary>
    public abstract class ImageVideoLibraryViewModel : ContentHostViewModel, ISearchResultViewModel, IViewModeSelectorExtension
    {
        private readonly ObservableCollection<SidebarItem> customItems = new ObservableCollection<SidebarItem>();

        public event EventHandler<EventArgs> ExtensionSelectorChanged;

        /// <summary>
        /// The media kind of the library (image or video).
        /// </summary>
        public MediaKind MediaKind { get; protected set; }

        /// <summary>
        /// The sidebar entries of the watched folders of the library's media kind (filled by <see cref="LoadFolders"/>).
        /// </summary>
        public ObservableCollection<SidebarItem> CustomItems
        {
            get { return customItems; }
        }

        /// <summary>
        /// The header's selector of the shared photos and videos (shown while sharing is enabled), which the share
        /// dialog chooses after a share.
        /// </summary>
        public IEnumerable<IViewModeSelector> ExtensionSelector
        {
            get { return new IViewModeSelector[] { new BIUShareImageAndVideoBrowsingViewModeSelector() }; }
        }

        public override bool IsSidebarVisible
        {
            get { return true; }
        }

        private string LibraryViewMode
        {
            get { return MediaKind == MediaKind.Video ? MainViewModeIds.VideoLibrary : MainViewModeIds.ImageLibrary; }
        }

        /// <summary>
        /// Reads the library's watched folders that scan the library's media kind and lists them as sidebar entries
        /// (hidden until the sidebar switches to folder mode).
        /// </summary>
        public void LoadFolders()
        {
            var library = MediaLibraries.LocalLibrary;
            if (library == null)
            {
                return;
            }

            var mediaKindString = MediaKind == MediaKind.Video ? IndexedFolder.MediaKindVideo : IndexedFolder.MediaKindPicture;
            library.BeginInvoke(mediaLibrary =>
            {
                var folders = mediaLibrary.IndexedFolders
                    .Where(folder => folder.ScannedMediaKindsStrings.Contains(mediaKindString))
                    .Select(folder => new FolderViewModel(folder.FolderPath, folder.FolderName, folder.FKDrive))
                    .ToList();
                BeginInvoke(() =>
                {
                    customItems.Clear();
                    foreach (var folder in folders)
                    {
                        customItems.Add(MediaKind == MediaKind.Video
                            ? (SidebarItem)new VideoFolderSidebarCategory(folder.Path, folder.FolderName, 0, folder, false)
                            : new ImageFolderSidebarCategory(folder.Path, folder.FolderName, 0, folder, false));
                    }
                });
            });
        }

        /// <summary>
        /// Shows the library and searches its content for the sender's query.
        /// </summary>
        public void BeginHandleSearchRequest(ISearchViewModel sender)
        {
            if (sender == null)
            {
                throw new ArgumentNullException(nameof(sender));
            }

            BeginInvoke(() =>
            {
                if (MainView.TrySelectView(LibraryViewMode) && ContentViewModel != null)
                {
                    ContentViewModel.SearchString = sender.SearchQuery;
                }
            });
        }

        public void Refresh()
        {
            ExtensionSelectorChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnThumbnailSizeChanged(int newValue)
        {
            base.OnThumbnailSizeChanged(newValue);
            if (ContentViewModel != null)
            {
                ContentViewModel.ThumbnailSize = newValue;
            }
        }
    }
}
