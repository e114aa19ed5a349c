using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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
    public abstract class AlbumManagerViewModel : AlbumSidebarViewModelBase
    {
        private readonly NewGroupViewModel newAlbumViewModel = new NewGroupViewModel();

        public NewGroupViewModel NewAlbumViewModel
        {
            get { return newAlbumViewModel; }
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

        /// <summary>
        /// Lists the albums of the screen's kind in name order.
        /// </summary>
        protected override void LoadAlbums()
        {
            int playlistType = (int)AlbumPlaylistType;
            LoadAlbums(mediaLibrary => mediaLibrary.Entities.Playlist
                    .Where(item => item.TypeAsNumber == playlistType)
                    .OrderBy(item => item.Name)
                    .ToList(),
                album =>
                {
                    if (!CustomItems.Any(item => item.ItemContext is AlbumViewModel shown && shown.PlaylistKey == album.PKPlaylist))
                    {
                        AddSidebarItem(new AlbumViewModel(album));
                    }
                });
        }

        private void AddSidebarItem(AlbumViewModel album)
        {
            var item = new AlbumSidebarItem(album.AlbumName, ViewMode, album);
            int index = 0;
            while (index < CustomItems.Count
                   && string.Compare(CustomItems[index].SidebarTitle, album.AlbumName, StringComparison.CurrentCultureIgnoreCase) <= 0)
            {
                index++;
            }

            CustomItems.Insert(index, item);
        }
    }
}
