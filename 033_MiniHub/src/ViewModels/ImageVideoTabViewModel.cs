/*
 * Holds the tab menu shared by the image and video tabs and keeps it in step with the media
 * library. On activation the entries are built once, after the local library is ready and on the
 * dispatcher thread. The entry whose key matches the saved setting becomes current, and the
 * settings collector later writes the current entry's key back. An external library update either
 * discards the menu while the tab is inactive, or reloads albums, smart albums and face groups.
 * After a reload it signals a rebuild when any list changed, or refreshes counts otherwise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MiniHub.Helper;
using MiniHub.Views;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;
using Playlist = Ellemex.Framework.MediaLibrary.Playlist;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// Common base class for the image and video tab view models
    /// </summary>
    public abstract class ImageVideoTabViewModel : TabViewModelBase, ITabViewModel
    {
        /// <summary>
        /// Null until the first build, and again after an update arrives while the tab is inactive;
        /// OnMediaLibraryLoaded builds only when it is null.
        /// </summary>
        private ICollectionView imageVideoCollection;
        /// <summary>
        /// albumList, faceGroupList and smartAlbumList hold the last loaded, detached library lists
        /// that each external update is compared against.
        /// </summary>
        private IEnumerable<Playlist> albumList;
        private IEnumerable<Ellemex.Framework.MediaLibrary.FaceGroup> faceGroupList;
        private IEnumerable<SmartAlbum> smartAlbumList;
        /// <summary>
        /// Set by OnActivated and cleared by OnDeactivated; it decides whether an external update
        /// reloads now or just drops the menu.
        /// </summary>
        private bool isActive;

        public abstract MediaKind MediaKind { get; }

        public override ICollectionView TabEntries
        {
            get { return imageVideoCollection; }
        }

        protected ImageVideoTabViewModel()
        {
            // Subscribes to settings collection so the current tab entry is saved whenever
            // settings are gathered.
            MiniHubSettings.Instance.CollectSettings += RememberSelectedItem;
        }

        /// <summary>
        /// Runs when the settings are collected to save the currently selected tab menu entry
        /// </summary>
        private void RememberSelectedItem(object sender, EventArgs e)
        {
            if (imageVideoCollection != null)
            {
                var selectedItem = imageVideoCollection.CurrentItem as ViewModeInfo;
                if (selectedItem != null)
                {
                    MiniHubSettings.Instance.SelectedImageMenuItem = selectedItem.Key;
                }
            }
        }

        private static LibraryAdapter LibraryAdapter
        {
            get { return MediaLibraries.LocalLibrary; }
        }

        /// <summary>
        /// Creates the collection view containing the tab menu entries for derived classes
        /// </summary>
        /// <returns>A set of tab menu entries as view model infos inside a collection view</returns>
        protected abstract ICollectionView BuildTabEntryList();

        /// <summary>
        /// Runs when the tab is activated to instance the collection view for the tab menu entries
        /// </summary>
        public void OnActivated()
        {
            OnMediaLibraryLoaded();
            isActive = true;
        }

        private void OnMediaLibraryLoaded()
        {
            if (imageVideoCollection == null)
            {
                // The build waits for the local library and is then marshalled onto the
                // dispatcher, because the collection view and the property change belong to the UI
                // thread. If no entry key matches the saved setting, the view keeps its default
                // current item.
                LibraryAdapter.BeginInvoke(mediaLibrary => Dispatcher.BeginInvoke(new Action(() =>
                    {
                        imageVideoCollection = BuildTabEntryList();
                        foreach (ViewModeInfo info in imageVideoCollection)
                        {
                            if (info.Key == MiniHubSettings.Instance.SelectedImageMenuItem)
                            {
                                imageVideoCollection.MoveCurrentTo(info);
                                break;
                            }
                        }
                        ReportPropertyChanged("TabEntries");
                    })));
            }
        }

        /// <summary>
        /// Runs when the tab is deactivated
        /// </summary>
        public void OnDeactivated()
        {
            isActive = false;
        }

        protected override void ExternalMediaLibraryUpdateReceived(object sender, EventArgs e)
        {
            // Marshals the update handling onto the dispatcher so isActive and the collection are
            // read on the UI thread.
            Dispatcher.BeginInvoke(new Action(OnExternalLibraryUpdateReceived));
        }

        private void OnExternalLibraryUpdateReceived()
        {
            if (!isActive)
            {
                imageVideoCollection = null;
            }
            else
            {
                LibraryAdapter.BeginInvoke(ListExternalLibraryItems);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        private void ListExternalLibraryItems(MediaLibrary mediaLibrary)
        {
            // Nothing is compared until an album list exists.
            if (albumList == null) return;

            var updateNeeded = false;
            ((System.Data.Entity.Core.Objects.ObjectContext)mediaLibrary.Entities).Refresh(System.Data.Entity.Core.Objects.RefreshMode.StoreWins, mediaLibrary.Entities.Playlist);
            var currentAlbums = mediaLibrary.Entities.Playlist
                .Where(item => item.TypeAsNumber == 2)
                .OrderBy(item => item.Name)
                .ToList();

            var sortedAlbums = new List<Playlist>();
            foreach (var album in currentAlbums)
            {
                // Inserts each album after every album whose name compares lower or equal in the
                // current culture, giving a culture-aware stable sort. With A and C already
                // placed, B counts 1 and goes to index 1; a second A also counts 1 and lands after
                // the first A.
                var target = sortedAlbums.Count(albumItem => string.Compare(albumItem.Name, album.Name, StringComparison.CurrentCulture) <= 0);
                sortedAlbums.Insert(target, album);
            }
            // PlaylistComparer decides equality. On any difference the new list is kept and its
            // entities are detached so the context no longer tracks them.
            if (!albumList.SequenceEqual(sortedAlbums, PlaylistComparer.Instance))
            {
                albumList = sortedAlbums;
                albumList.ToList().ForEach(a => mediaLibrary.Entities.Playlist.Detach(a));
                updateNeeded = true;
            }

            var smartAlbums = mediaLibrary.Entities.SmartAlbum
                .Where(album => SupportedSmartAlbumTypes.Contains(album.AlbumType))
                .OrderBy(album => album.AlbumType)
                .ToList();
            if (!smartAlbums.SequenceEqual(smartAlbumList, SmartAlbumComparer.Instance))
            {
                smartAlbumList = smartAlbums;
                smartAlbumList.ToList().ForEach(a => mediaLibrary.Entities.SmartAlbum.Detach(a));
                updateNeeded = true;
            }

            var faceGroups = mediaLibrary.Entities.FaceGroup.OrderBy(item => item.GroupName).ToList();
            if (!faceGroupList.SequenceEqual(faceGroups, FaceGroupComparer.Instance))
            {
                faceGroupList = faceGroups;
                faceGroupList.ToList().ForEach(f => mediaLibrary.Entities.FaceGroup.Detach(f));
                updateNeeded = true;
            }

            // When any list changed, a fresh TabEntries notification is raised. Otherwise only the
            // counts of CountableViewModeInfo entries marked updatable are recalculated, honouring
            // HideOfflineFiles.
            if (updateNeeded)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    BuildTabEntryList();
                    ReportPropertyChanged("TabEntries");
                }));
            }
            else
            {
                if (TabEntries != null)
                {
                    foreach (ViewModeInfo info in TabEntries)
                    {
                        var countable = info as CountableViewModeInfo;
                        if (countable != null && countable.IsUpdatable)
                        {
                            countable.RecalculateCount(HideOfflineFiles);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only smart albums whose AlbumType is one of these four values are loaded and compared.
        /// </summary>
        private IEnumerable<int> SupportedSmartAlbumTypes
        {
            get
            {
                yield return 1;
                yield return 2;
                yield return 3;
                yield return 8;
            }
        }
    }
}
