using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.ViewModels;
using MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Base of the photo and video album screens: lists the albums of its media kind as sidebar
    /// entries, creates and names albums, and knows the album being shown (the item context).
    /// Photo albums are kept as photo album lists, video albums as video album lists.
    /// </summary>
    public abstract class AlbumManagerViewModel : MainViewModelBase
    {
        private readonly ObservableCollection<SidebarItem> customItems = new ObservableCollection<SidebarItem>();
        private readonly NewGroupViewModel newAlbumViewModel = new NewGroupViewModel();
        private bool albumsRequested;

        /// <summary>
        /// Raised on the UI thread once the albums of the library are in <see cref="CustomItems"/>.
        /// </summary>
        public event EventHandler AlbumsLoaded = delegate { };

        protected AlbumManagerViewModel()
        {
            // The sidebar shows the albums before the screen is first opened.
            if (LibraryAdapter != null)
            {
                LoadAlbums();
            }
        }

        /// <summary>
        /// The kind of the items the albums of this screen hold.
        /// </summary>
        public abstract MediaKind MediaKind { get; }

        public virtual ICommand CreateVirtualAlbumCommand
        {
            get { return null; }
        }

        public NewGroupViewModel NewAlbumViewModel
        {
            get { return newAlbumViewModel; }
        }

        /// <summary>
        /// The sidebar entries of the albums, sorted by name.
        /// </summary>
        public ObservableCollection<SidebarItem> CustomItems
        {
            get { return customItems; }
        }

        /// <summary>
        /// The album being shown, or null.
        /// </summary>
        public AlbumViewModel CurrentAlbum
        {
            get { return ItemContext as AlbumViewModel; }
        }

        protected PlaylistType AlbumPlaylistType
        {
            get { return MediaKind == MediaKind.Video ? PlaylistType.VideoAlbumList : PlaylistType.PhotoAlbumList; }
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            if (!albumsRequested)
            {
                LoadAlbums();
            }
        }

        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);
            ReportPropertyChanged("CurrentAlbum");
        }

        /// <summary>
        /// Returns -1 for a blank name; the key of the album of that name if one exists; otherwise
        /// the key of a new empty album (the view stays where it is).
        /// </summary>
        public long CreateAlbumWithName(string newAlbumName)
        {
            if (string.IsNullOrWhiteSpace(newAlbumName))
            {
                return -1;
            }

            int playlistType = (int)AlbumPlaylistType;
            var existAlbum = LibraryAdapter.Invoke(mediaLibrary =>
                mediaLibrary.Entities.Playlist.Where(item => item.Name == newAlbumName && item.TypeAsNumber == playlistType).FirstOrDefault(),
                DispatcherPriority.Normal);

            return existAlbum != null ? existAlbum.PKPlaylist : CreateAlbumWithName(newAlbumName, null, false);
        }

        /// <summary>
        /// Creates an album holding the items in the given order, adds its sidebar entry and, when
        /// asked, shows it. Returns the new album's key.
        /// </summary>
        public long CreateAlbumWithName(string newAlbumName, IEnumerable<LibraryItemViewModel> items, bool isViewAlbum)
        {
            var playlistType = AlbumPlaylistType;
            var album = LibraryAdapter.Invoke(mediaLibrary =>
            {
                var newPlaylist = Playlist.CreateNewPlaylist(mediaLibrary.Entities, newAlbumName, playlistType, AlbumSortingMode.Manual);
                if (items != null)
                {
                    newPlaylist.AddFiles(items.Select(item => item.FileKey).ToList());
                }

                mediaLibrary.Save(true);
                return newPlaylist;
            }, DispatcherPriority.Normal);

            var newAlbum = new AlbumViewModel(album);
            AddSidebarItem(newAlbum);
            if (isViewAlbum)
            {
                MainView.TrySelectView(ViewMode, newAlbum);
            }

            return newAlbum.PlaylistKey;
        }

        /// <summary>
        /// The prefix itself when numbering is optional and no album of this kind has that name;
        /// otherwise "prefix 01", "prefix 02", ... (the first free one, case ignored).
        /// </summary>
        public string GenerateNewAlbumName(string albumNamePrefix, bool numberedAlways)
        {
            var existingAlbumNames = GetExistingAlbumNames(albumNamePrefix);

            if (!numberedAlways && !existingAlbumNames.Contains(albumNamePrefix, StringComparer.CurrentCultureIgnoreCase))
            {
                return albumNamePrefix;
            }

            string newName;
            int i = 0;
            do
            {
                newName = string.Format(CultureInfo.CurrentCulture, "{0} {1:00}", albumNamePrefix, ++i);
            }
            while (existingAlbumNames.Contains(newName, StringComparer.CurrentCultureIgnoreCase));

            return newName;
        }

        private List<string> GetExistingAlbumNames(string prefix)
        {
            int playlistType = (int)AlbumPlaylistType;
            return LibraryAdapter.Invoke(mediaLibrary =>
                mediaLibrary.Entities.Playlist
                    .Where(playlist => playlist.Name.StartsWith(prefix) && playlist.TypeAsNumber == playlistType)
                    .Select(playlist => playlist.Name)
                    .ToList(),
                DispatcherPriority.Normal);
        }

        private void LoadAlbums()
        {
            albumsRequested = true;
            int playlistType = (int)AlbumPlaylistType;
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                var albums = mediaLibrary.Entities.Playlist
                    .Where(item => item.TypeAsNumber == playlistType)
                    .OrderBy(item => item.Name)
                    .ToList();

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (var album in albums)
                    {
                        if (!customItems.Any(item => item.ItemContext is AlbumViewModel shown && shown.PlaylistKey == album.PKPlaylist))
                        {
                            AddSidebarItem(new AlbumViewModel(album));
                        }
                    }

                    AlbumsLoaded(this, EventArgs.Empty);
                }));
            });
        }

        private void AddSidebarItem(AlbumViewModel album)
        {
            var item = new AlbumSidebarItem(album.AlbumName, ViewMode, album);
            int index = 0;
            while (index < customItems.Count
                   && string.Compare(customItems[index].SidebarTitle, album.AlbumName, StringComparison.CurrentCultureIgnoreCase) <= 0)
            {
                index++;
            }

            customItems.Insert(index, item);
        }
    }
}
