using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Windows;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The items of a marked list (a playlist of the library) of some media kinds: the visible files of the list, in
    /// their positions, without the offline ones when those are hidden. The reading methods run on the library's thread
    /// and change <see cref="Items"/> without notice; the caller reports the reset on the UI thread.
    /// </summary>
    public class MarkedItemsModel
    {
        private readonly List<string> mediaKinds;
        private Playlist playlist;
        private bool hideOfflineFiles;
        private LibraryAdapter libraryAdapter;

        public MarkedItemsModel(params MediaKind[] mediaKinds)
        {
            // Every name of the kinds counts, as the library keeps a kind under any of its names (Image, Photo...).
            var kinds = mediaKinds ?? new MediaKind[0];
            this.mediaKinds = Enum.GetNames(typeof(MediaKind)).Where(name => kinds.Contains((MediaKind)Enum.Parse(typeof(MediaKind), name))).ToList();
            Items = new CustomObservableCollection<PlaylistItemViewModel>();
        }

        public CustomObservableCollection<PlaylistItemViewModel> Items { get; private set; }

        /// <summary>
        /// Reads the items of the list.
        /// </summary>
        public void Initialize(MediaLibrary mediaLibrary, Playlist playlist, bool hideOfflineFiles)
        {
            this.playlist = playlist;
            this.hideOfflineFiles = hideOfflineFiles;
            libraryAdapter = LibraryAdapter.FromThread(System.Threading.Thread.CurrentThread) ?? libraryAdapter;
            Items.ReplaceInternal(Query(mediaLibrary, playlist, hideOfflineFiles));
        }

        /// <summary>
        /// The number of items of the list.
        /// </summary>
        public int CountQuery(MediaLibrary mediaLibrary, Playlist playlist, bool hideOfflineFiles)
        {
            return Query(mediaLibrary, playlist, hideOfflineFiles).Count;
        }

        /// <summary>
        /// Reads the list again after files were added, modified or deleted; true when its items changed (other files,
        /// another order, or one of its files modified).
        /// </summary>
        public bool UpdatePlaylist(MediaLibrary mediaLibrary, IEnumerable<File> added, IEnumerable<File> modified, IEnumerable<File> deleted)
        {
            if (playlist == null)
            {
                return false;
            }

            var current = Query(mediaLibrary, playlist, hideOfflineFiles);
            var currentKeys = current.Select(item => item.FileKey).ToList();
            var modifiedKeys = new HashSet<long>((modified ?? Enumerable.Empty<File>()).Select(file => file.PKFile));
            bool changed = !currentKeys.SequenceEqual(Items.Select(item => item.FileKey)) || currentKeys.Any(modifiedKeys.Contains);
            if (changed)
            {
                Items.ReplaceInternal(current);
            }

            return changed;
        }

        /// <summary>
        /// Reads the list again after another process changed the library.
        /// </summary>
        public void UpdateFromExternal(MediaLibrary mediaLibrary)
        {
            if (playlist == null)
            {
                return;
            }

            mediaLibrary.Entities.Refresh(RefreshMode.StoreWins, mediaLibrary.Entities.PlaylistFile);
            Items.ReplaceInternal(Query(mediaLibrary, playlist, hideOfflineFiles));
        }

        /// <summary>
        /// Writes the items' order as their positions in the list (on the library's thread), then runs the action on the
        /// UI thread.
        /// </summary>
        public void UpdatePositions(Action completed)
        {
            var items = Items.ToList();
            Action<MediaLibrary> update = mediaLibrary =>
            {
                for (int index = 0; index < items.Count; index++)
                {
                    items[index].SetPosition(index);
                }

                mediaLibrary.Save(true);
                if (completed != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(completed);
                }
            };

            if (libraryAdapter != null)
            {
                libraryAdapter.BeginInvoke(update);
            }
            else
            {
                Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.BeginInvoke(update);
            }
        }

        private List<PlaylistItemViewModel> Query(MediaLibrary mediaLibrary, Playlist list, bool hideOffline)
        {
            if (mediaLibrary == null || list == null)
            {
                return new List<PlaylistItemViewModel>();
            }

            var playlistKey = list.PKPlaylist;
            var entities = mediaLibrary.Entities;
            var entries = entities.PlaylistFile.Where(entry => entry.FKPlaylist == playlistKey).OrderBy(entry => entry.Position).ToList();
            var fileKeys = entries.Select(entry => entry.FKFile).ToList();
            var files = entities.File
                .Where(file => fileKeys.Contains(file.PKFile) && file.IsHidden != true && mediaKinds.Contains(file.MediaKindString))
                .ToList()
                .ToDictionary(file => file.PKFile);

            var items = new List<PlaylistItemViewModel>();
            foreach (var entry in entries)
            {
                File file;
                if (files.TryGetValue(entry.FKFile, out file))
                {
                    var item = new PlaylistItemViewModel(entry, file);
                    if (!hideOffline || !item.IsFileOffline)
                    {
                        items.Add(item);
                    }
                }
            }

            return items;
        }
    }
}
