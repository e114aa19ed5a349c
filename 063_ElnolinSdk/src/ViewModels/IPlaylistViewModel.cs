using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace Elnolin.Sdk.ViewModels
{
    public interface IPlaylistViewModel
    {
        /// <summary>
        /// Gets the collection of playlist items.
        /// </summary>
        ReadOnlyObservableCollection<IPlaylistItemWithSetPosition> Items { get; }

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets or sets the name of the playlist.
        /// </summary>
        string PlaylistName { get; set; }

        /// <summary>
        /// Gets or sets whether this playlist is currently played.
        /// </summary>
        bool IsPlaying { get; set; }

        /// <summary>
        /// Gets whether this playlist is currently being edited.
        /// </summary>
        bool IsEditing { get; set; }

        /// <summary>
        /// Gets whether editing this playlist is not possible.
        /// </summary>
        bool IsEditingDisabled { get; }

        /// <summary>
        /// Removes the specified items (i.E. they are no longer part of the playlist).
        /// </summary>
        /// <param name="playlistItems">The items to remove.</param>
        void RemoveItems(IEnumerable<IPlaylistItemWithSetPosition> playlistItems);
 
        /// <summary>
        /// Moves the items in the playlist after the item at the specified position.
        /// </summary>
        /// <param name="collectionView">Source collection view</param>
        /// <param name="playlistItems">The items to move.</param>
        /// <param name="position">The position to move the item to.</param>
        void MoveItems(ICollectionView collectionView, IEnumerable<IPlaylistItemWithSetPosition> playlistItems, int position);

        /// <summary>
        /// called by the player viewmodel when it is set as current player viewmodel
        /// </summary>
        void OnActivated();

        /// <summary>
        /// Gets whether adding all items to the library is available or not.
        /// </summary>
        bool IsAddToLibraryAvailable { get; }

        /// <summary>
        /// Gets the command to add all items to the library.
        /// </summary>
        ICommand AddToLibraryCommand { get; }

        /// <summary>
        /// Gets whether deleting the playlist is available or not.
        /// </summary>
        bool IsDeletePlaylistAvailable { get; }

        /// <summary>
        /// Gets type of playlist.
        /// </summary>
        PlaylistKind PlaylistKind { get; }

        /// <summary>
        /// Is initial load of items completed
        /// </summary>
        /// <value><c>true</c> if this instance is items loaded; otherwise, <c>false</c>.</value>
        bool IsItemsLoaded { get; }

        /// <summary>
        /// Gets the command to delete this playlist.
        /// </summary>
        ICommand DeletePlaylistCommand { get; }

        /// <summary>
        /// Occurs when content of the list is changed (by the dragging for example)
        /// </summary>
        event EventHandler PlaylistCollectionChanged;

        /// <summary>
        /// Called when underlying collection is resorted 
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        void CollectionSortChanged(string propertyName);

        /// <summary>
        /// Gets or internally sets sort part of the playlist UI
        /// </summary>
        /// <value>The list view sort.</value>
        CollectionSortBase ListViewSort { get; set; }
    }
}
