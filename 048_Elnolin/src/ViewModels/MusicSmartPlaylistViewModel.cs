/*
 * Offers the music smart playlists (rated, recently added, recently played) as sidebar entries and
 * clears the shown playlist when it is deleted. The entries are added through the Dispatcher after
 * construction, so CustomItems is empty until PlaylistsLoaded is raised. Each playlist receives
 * Delete as its callback, which removes its sidebar entry.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;
using Strings = Elnolin.Resources.Strings;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The music smart playlist screen: lists the smart playlists (rated, recently added and
    /// recently played music) as sidebar entries and knows the one being shown (the item context).
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.MusicSmartPlaylist")]
    public class MusicSmartPlaylistViewModel : MainViewModelBase
    {
        /// <summary>
        /// Serves both as this screen's view mode and as the view mode of every sidebar entry, so
        /// selecting an entry leads back to this screen.
        /// </summary>
        private const string SmartPlaylistViewMode = "MainViewMode.MusicSmartPlaylist";

        private readonly ObservableCollection<SidebarItem> customItems = new ObservableCollection<SidebarItem>();

        /// <summary>
        /// Raised once the smart playlists are in <see cref="CustomItems"/>.
        /// </summary>
        public event EventHandler PlaylistsLoaded = delegate { };

        public MusicSmartPlaylistViewModel()
        {
            ViewMode = SmartPlaylistViewMode;
            // Queued rather than run here, so the constructor returns before any entry exists.
            Dispatcher.BeginInvoke(new Action(LoadPlaylists));
        }

        protected override string ContentType => "ContentType.Music";

        public ObservableCollection<SidebarItem> CustomItems
        {
            get { return customItems; }
        }

        private void LoadPlaylists()
        {
            // The order of these calls is the order of the entries in the sidebar.
            Add(SmartPlaylistType.Rated, Strings.IDS_SMART_ALBUM_RATED);
            Add(SmartPlaylistType.RecentlyAdded, Strings.IDS_SMART_ALBUM_RECENTLY_ADDED_TITLE);
            Add(SmartPlaylistType.RecentlyPlayed, Strings.IDS_SMART_ALBUM_RECENTLY_PLAYED);
            PlaylistsLoaded(this, EventArgs.Empty);
        }

        private void Add(SmartPlaylistType type, string title)
        {
            // Delete is passed so the playlist can ask this screen to remove it.
            var playlist = new SmartPlaylistViewModel(type, title, Delete);
            customItems.Add(new AlbumSidebarItem(title, SmartPlaylistViewMode, playlist));
        }

        private void Delete(SmartPlaylistViewModel playlist)
        {
            // The entry is found by reference to its playlist; if none is found, nothing is
            // removed.
            var entry = customItems.FirstOrDefault(item => item.ItemContext == playlist);
            if (entry != null)
            {
                customItems.Remove(entry);
            }

            // If the deleted playlist is the one shown, the screen no longer shows it.
            if (ItemContext == playlist)
            {
                ItemContext = null;
            }
        }
    }
}
