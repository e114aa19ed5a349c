/*
 * Keeps two lists of the same item objects: externalItems for matching and updating, and the
 * observable items that the read-only Items wraps for the view. Update merges each chunk into
 * both, and the last chunk prunes them and sets Count and IsItemsLoaded; PlaylistCollectionChanged
 * fires after every chunk. Editing, removing, moving, adding to the library and deleting are
 * switched off, and OnActivated asks the provider to hurry this playlist's import while it isn't
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.Sdk.ExternalPlaylist.PlaylistProvider;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.ExternalPlaylist
{
    /// <summary>
    /// A playlist of another player (iTunes, Windows Media Player), shown read-only. Its items
    /// arrive from the import task through Update: a chunk adds the items that are new and refreshes
    /// the ones already there; the last chunk also drops the items the player no longer lists.
    /// Count is the player's count until the items are loaded, then the number of items kept.
    /// </summary>
    public abstract class ExternalPlaylistViewModel : NotifyPropertyChangedImplementation, IExternalPlaylistViewModel
    {
        /// <summary>
        /// Both lists must be changed together; the view only sees items.
        /// </summary>
        private readonly ObservableCollection<IPlaylistItemWithSetPosition> items = new ObservableCollection<IPlaylistItemWithSetPosition>();
        private readonly List<IExternalPlaylistItemViewModel> externalItems = new List<IExternalPlaylistItemViewModel>();
        private int count;
        private string playlistName;
        private bool isPlaying;
        private bool isEditing;
        private bool isItemsLoaded;

        /// <summary>
        /// Items wraps items once; callers can watch it but change it only through Update.
        /// </summary>
        protected ExternalPlaylistViewModel()
        {
            Items = new ReadOnlyObservableCollection<IPlaylistItemWithSetPosition>(items);
        }

        public event EventHandler PlaylistCollectionChanged;

        public PlaylistExternalKind PlaylistExternalKind { get; protected set; }

        public ExternalPlaylistCategory Category
        {
            // WMP maps to the WMP category; every other kind counts as ITunes.
            get { return PlaylistExternalKind == PlaylistExternalKind.WMP ? ExternalPlaylistCategory.WMP : ExternalPlaylistCategory.ITunes; }
        }

        public bool IsAutoPlaylist { get; protected set; }

        /// <summary>
        /// Returns the live list itself; changes made through it don't reach Items.
        /// </summary>
        public IList<IExternalPlaylistItemViewModel> ExternalPlaylistItems
        {
            get { return externalItems; }
        }

        public ReadOnlyObservableCollection<IPlaylistItemWithSetPosition> Items { get; private set; }

        public int Count
        {
            get
            {
                return count;
            }

            protected set
            {
                if (count != value)
                {
                    count = value;
                    ReportPropertyChanged("Count");
                }
            }
        }

        public string PlaylistName
        {
            get
            {
                return playlistName;
            }

            set
            {
                if (playlistName != value)
                {
                    playlistName = value;
                    ReportPropertyChanged("PlaylistName");
                }
            }
        }

        public bool IsPlaying
        {
            get
            {
                return isPlaying;
            }

            set
            {
                if (isPlaying != value)
                {
                    isPlaying = value;
                    ReportPropertyChanged("IsPlaying");
                }
            }
        }

        public bool IsEditing
        {
            get
            {
                return isEditing;
            }

            set
            {
                if (isEditing != value)
                {
                    isEditing = value;
                    ReportPropertyChanged("IsEditing");
                }
            }
        }

        /// <summary>
        /// The playlist belongs to the other player: it is not edited here.
        /// </summary>
        public bool IsEditingDisabled
        {
            get { return true; }
        }

        public bool IsAddToLibraryAvailable
        {
            get { return false; }
        }

        public ICommand AddToLibraryCommand
        {
            get { return NullCommand.Default; }
        }

        public bool IsDeletePlaylistAvailable
        {
            get { return false; }
        }

        public ICommand DeletePlaylistCommand
        {
            get { return NullCommand.Default; }
        }

        public abstract PlaylistKind PlaylistKind { get; }

        /// <summary>
        /// Set to true only by the last chunk and never reset here.
        /// </summary>
        public bool IsItemsLoaded
        {
            get
            {
                return isItemsLoaded;
            }

            private set
            {
                if (isItemsLoaded != value)
                {
                    isItemsLoaded = value;
                    ReportPropertyChanged("IsItemsLoaded");
                }
            }
        }

        public CollectionSortBase ListViewSort { get; set; }

        /// <summary>
        /// An item is matched by Equals. The match keeps its object and takes the new data through
        /// Update, so the view keeps the same entries, while unmatched items are appended to both
        /// lists. Each lookup scans the whole list.
        /// </summary>
        public void Update(IList<IExternalPlaylistItemViewModel> source, bool isLastChunk = false)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            foreach (var item in source)
            {
                var existing = externalItems.FirstOrDefault(other => other.Equals(item));
                if (existing != null)
                {
                    existing.Update(item);
                }
                else
                {
                    externalItems.Add(item);
                    items.Add(item);
                }
            }

            if (isLastChunk)
            {
                // Only items equal to one in the last chunk survive. Example: chunks [A, B] and
                // then a last chunk [B, C] leave B and C, with a Count of 2. ToList takes a
                // snapshot, since removing from externalItems while the Where query runs over it
                // would throw.
                foreach (var item in externalItems.Where(item => !source.Contains(item)).ToList())
                {
                    externalItems.Remove(item);
                    items.Remove(item);
                }

                // Before the last chunk, Count keeps whatever a subclass set.
                Count = externalItems.Count;
                IsItemsLoaded = true;
            }

            // Raised after every chunk, even an empty one.
            OnPlaylistCollectionChanged();
        }

        /// <summary>
        /// The playlist is read-only: nothing is removed.
        /// </summary>
        public void RemoveItems(IEnumerable<IPlaylistItemWithSetPosition> playlistItems)
        {
        }

        /// <summary>
        /// The playlist is read-only: nothing is moved.
        /// </summary>
        public void MoveItems(ICollectionView collectionView, IEnumerable<IPlaylistItemWithSetPosition> playlistItems, int position)
        {
        }

        /// <summary>
        /// The playlist is shown: its import is started ahead of the others.
        /// </summary>
        public void OnActivated()
        {
            // Once the items are loaded, activation asks for nothing.
            if (!IsItemsLoaded)
            {
                ExternalPlaylistProvider.BoostSpecificTask(this);
            }
        }

        /// <summary>
        /// Raises PropertyChanged under the name the sort passes in.
        /// </summary>
        public void CollectionSortChanged(string propertyName)
        {
            ReportPropertyChanged(propertyName);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Disposes the sort once; setting it to null makes a second Dispose do nothing. The
            // items are left alone.
            if (disposing && ListViewSort != null)
            {
                ListViewSort.Dispose();
                ListViewSort = null;
            }
        }

        private void OnPlaylistCollectionChanged()
        {
            // Copied to a local so that a handler removed on another thread between the check and
            // the call can't leave it null.
            var handler = PlaylistCollectionChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
