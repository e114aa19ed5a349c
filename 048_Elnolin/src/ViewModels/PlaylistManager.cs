using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The music playlists of the library: lists them as sidebar entries, creates and names them,
    /// and reloads one after its files changed. Playlists made by the user are normal lists;
    /// imported ones (iTunes, Windows Media Player, files) are music imported lists.
    /// </summary>
    [Export]
    public class PlaylistManager
    {
        private const string PlaylistViewMode = "MainViewMode.PlaylistEdit";

        private readonly ObservableCollection<SidebarItem> customItems = new ObservableCollection<SidebarItem>();
        private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

        /// <summary>
        /// Raised on the UI thread once the library's playlists are in <see cref="CustomItems"/>.
        /// </summary>
        public event EventHandler Initialized = delegate { };

        public PlaylistManager()
        {
            if (MediaLibraries.LocalLibrary != null)
            {
                LoadPlaylists();
            }
        }

        /// <summary>
        /// The sidebar entries of the playlists, sorted by name.
        /// </summary>
        public ObservableCollection<SidebarItem> CustomItems
        {
            get { return customItems; }
        }

        /// <summary>
        /// The prefix itself when numbering is optional and no playlist has that name; otherwise
        /// "prefix 01", "prefix 02", ... (the first free one, case ignored). Without a library
        /// (null) the local library is asked.
        /// </summary>
        public static string GeneratePlaylistName(MediaLibrary mediaLibrary, string playlistNamePrefix, bool numberedAlways = false)
        {
            Func<MediaLibrary, List<string>> query = library => library.Entities.Playlist
                .Where(playlist => playlist.Name.StartsWith(playlistNamePrefix)
                                   && (playlist.TypeAsNumber == (int)PlaylistType.NormalList || playlist.TypeAsNumber == (int)PlaylistType.MusicImportedList))
                .Select(playlist => playlist.Name)
                .ToList();
            var existingNames = mediaLibrary != null ? query(mediaLibrary) : MediaLibraries.LocalLibrary.Invoke(query, DispatcherPriority.Normal);

            if (!numberedAlways && !existingNames.Contains(playlistNamePrefix, StringComparer.CurrentCultureIgnoreCase))
            {
                return playlistNamePrefix;
            }

            string newName;
            int i = 0;
            do
            {
                newName = string.Format(CultureInfo.CurrentCulture, "{0} {1:00}", playlistNamePrefix, ++i);
            }
            while (existingNames.Contains(newName, StringComparer.CurrentCultureIgnoreCase));

            return newName;
        }

        /// <summary>
        /// Returns -1 for a blank name; the key of the user playlist of that name if one exists;
        /// otherwise the key of a new empty one.
        /// </summary>
        public long CreatePlaylistWithName(string playlistName)
        {
            if (string.IsNullOrWhiteSpace(playlistName))
            {
                return -1;
            }

            var existing = MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
                mediaLibrary.Entities.Playlist.Where(item => item.Name == playlistName && item.TypeAsNumber == (int)PlaylistType.NormalList).FirstOrDefault(),
                DispatcherPriority.Normal);

            return existing != null ? existing.PKPlaylist : CreatePlaylistItemsName(playlistName, null, false).PlaylistKey;
        }

        /// <summary>
        /// Creates a playlist holding the items in the given order (an imported one when
        /// <paramref name="isImported"/>) and adds its sidebar entry.
        /// </summary>
        public LibraryPlaylistViewModel CreatePlaylistItemsName(string playlistName, IEnumerable<LibraryItemViewModel> items, bool isImported)
        {
            var fileKeys = items == null ? new List<long>() : items.Select(item => item.FileKey).ToList();
            var type = isImported ? PlaylistType.MusicImportedList : PlaylistType.NormalList;
            var playlist = MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
                var newPlaylist = Playlist.CreateNewPlaylist(mediaLibrary.Entities, playlistName, type, AlbumSortingMode.Manually);
                newPlaylist.AddFiles(fileKeys);
                mediaLibrary.Save(true);
                return newPlaylist;
            }, DispatcherPriority.Normal);

            var viewModel = new LibraryPlaylistViewModel(playlist, fileKeys.Count);
            AddSidebarItem(viewModel);
            return viewModel;
        }

        /// <summary>
        /// Reads the playlist's name and file count again from the library.
        /// </summary>
        public void ReloadPlaylist(long playlistKey)
        {
            var viewModel = customItems.Select(item => item.ItemContext).OfType<LibraryPlaylistViewModel>().FirstOrDefault(item => item.PlaylistKey == playlistKey);
            if (viewModel == null)
            {
                return;
            }

            MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
            {
                var playlist = mediaLibrary.Entities.Playlist.FirstOrDefault(item => item.PKPlaylist == playlistKey);
                int count = mediaLibrary.Entities.PlaylistFile.Count(item => item.FKPlaylist == playlistKey);
                string name = playlist != null ? playlist.Name : null;
                dispatcher.BeginInvoke(new Action(() =>
                {
                    if (name == null)
                    {
                        var entry = customItems.FirstOrDefault(item => item.ItemContext == viewModel);
                        customItems.Remove(entry);
                        return;
                    }

                    viewModel.Name = name;
                    viewModel.ItemCount = count;
                }));
            });
        }

        private void LoadPlaylists()
        {
            MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
            {
                var playlists = mediaLibrary.Entities.Playlist
                    .Where(item => item.TypeAsNumber == (int)PlaylistType.NormalList || item.TypeAsNumber == (int)PlaylistType.MusicImportedList)
                    .OrderBy(item => item.Name)
                    .ToList()
                    .Select(item => new { Playlist = item, Count = mediaLibrary.Entities.PlaylistFile.Count(file => file.FKPlaylist == item.PKPlaylist) })
                    .ToList();

                dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (var item in playlists)
                    {
                        if (!customItems.Any(entry => entry.ItemContext is LibraryPlaylistViewModel shown && shown.PlaylistKey == item.Playlist.PKPlaylist))
                        {
                            AddSidebarItem(new LibraryPlaylistViewModel(item.Playlist, item.Count));
                        }
                    }

                    Initialized(this, EventArgs.Empty);
                }));
            });
        }

        private void AddSidebarItem(LibraryPlaylistViewModel playlist)
        {
            int index = 0;
            while (index < customItems.Count
                   && string.Compare(customItems[index].SidebarTitle, playlist.Name, StringComparison.CurrentCultureIgnoreCase) <= 0)
            {
                index++;
            }

            customItems.Insert(index, new AlbumSidebarItem(playlist.Name, PlaylistViewMode, playlist));
        }
    }
}
