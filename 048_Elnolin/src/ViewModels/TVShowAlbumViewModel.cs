/*
 * Wraps one Playlist entity as a TV show album. It keeps a delayed count of the playlist's visible
 * TV show files, renames and deletes the album, and accepts drag and drop. Library file and
 * playlist changes, finished online-info tasks and external library updates all go through
 * StartTimerForQueryCount. Its one-shot DispatcherTimer runs QueryItemCount, which queries the
 * library off the UI thread and writes ItemCount and CountFileKeys back through the Dispatcher.
 * Dropped local items and finished downloads go to the shared
 * TVShowAlbumBrowsingViewModel.BeginAddNewItems, filtered first against existing playlist files
 * while IsItemsInitialized is false.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;
using System.Collections;
using System.Collections.Generic;
using Ellemex.Framework.MediaLibrary;
using System.Data.Entity;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.Dialogs;
using Ellemex.MediaLibrary;
using System.Windows.Input;
using Elnolin.Helper;
using System.Linq;
using Strings = Elnolin.Resources.Strings;
using System.Windows.Threading;
using Ellemex.FileScannerLib.MovieAndTVShow;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Framework.SmmBasics;
using Elnolin;
using System.Globalization;

namespace Elnolin.ViewModels
{
    public class TVShowAlbumViewModel : ViewModelBase, IDragSource, IDropTargetExtension
    {
        /// <summary>
        /// Resolved lazily, so the browsing view model is fetched from the container only on first
        /// use by drag source or add calls.
        /// </summary>
        private readonly Lazy<TVShowAlbumBrowsingViewModel> lazyAlbumBrowsingView = CompositionHelper.Default.Container.GetExport<TVShowAlbumBrowsingViewModel>();

        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register("IsEditing", typeof(bool), typeof(TVShowAlbumViewModel));

        private EpisodeItemViewModel firstItem = null;
        public Playlist Entity { get; private set; }

        public TVShowAlbumViewModel(Playlist entity)
        {
            Entity = entity;
            // Each of these notifications can arrive off the UI thread; each handler marshals to a
            // Dispatcher before touching the timer.
            MediaLibraries.LocalLibrary.FilesChanged += LibraryAdapter_FilesChanged;
            MediaLibraries.LocalLibrary.PlaylistFileChanged += LocalLibrary_PlaylistFileChanged;
            BIUDownloadHelper.Instance.AddDownloadedFile += BIUDownloadHelper_AddDownloadedFile;
            // Only the two TV show info tasks schedule a recount; other completed tasks are
            // ignored.
            MediaLibraries.LocalLibrary.TaskScheduler.TaskCompleted += (sender, e) =>
            {
                if (e.Task is Ellemex.FileScannerLib.MovieAndTVShow.GetTVShowOnlineInfoTask
                    || e.Task is Ellemex.FileScannerLib.MovieAndTVShow.UpdateSelectTVShowTask)
                {
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        StartTimerForQueryCount(1);
                    }));
                }
            };

            // Received notification of external media library update.
            SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate += (sender, args) =>
            {
                // Posts to the view model's own Dispatcher and from there to the application
                // Dispatcher before scheduling, so the timer is created on the UI thread.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        StartTimerForQueryCount(1);
                    }));
                }));
            };

            // The first count runs after 0.2 seconds; later triggers use a 1 second delay.
            StartTimerForQueryCount(0.2);
        }

        /// <summary>
        /// While false, drops and downloads are checked against the playlist's stored files before
        /// being added, so duplicates are skipped.
        /// </summary>
        public bool IsItemsInitialized { get; set; }

        public long PlaylistKey => Entity.PKPlaylist;

        /// <summary>
        /// The setting key is per playlist: PKPlaylist 7 reads "Main.MovieAlbumView7".
        /// </summary>
        public ViewSetting ViewSetting => KwikViewHelper.Value.GetSettingDefaultDetail("Main.MovieAlbumView" + Entity.PKPlaylist);

        public int ThumbnailSize
        {
            // An unset ThumbnailSize reads as 0.
            get => (int)ViewSetting.ThumbnailSize.GetValueOrDefault();
            set => ViewSetting.ThumbnailSize = value;
        }

        /// <summary>
        /// -1 means no count has finished yet; IsItemCountInitialized turns true after the first
        /// QueryItemCount result.
        /// </summary>
        long itemCount = -1;
        public long ItemCount
        {
            get => itemCount;
            set
            {
                if (itemCount != value)
                {
                    itemCount = value;
                    ReportPropertyChanged(nameof(ItemCount));
                }
            }
        }

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        /// <summary>
        /// Declared as depending on ItemCount, so a change to ItemCount also signals this property.
        /// </summary>
        [PropertyDependency(nameof(ItemCount))]
        public bool IsItemCountInitialized
        {
            get => -1 < ItemCount;
        }

        /// <summary>
        /// Holds the file keys of the last counted playlist, replaced in place after each query.
        /// </summary>
        List<long> countFileKeys = new List<long>();
        public IEnumerable<long> CountFileKeys => countFileKeys;

        public EpisodeItemViewModel FirstItem
        {
            get => firstItem;
            set
            {
                if (value != firstItem)
                {
                    firstItem = value;
                    ReportPropertyChanged(nameof(FirstItem));
                }
            }
        }

        private void LibraryAdapter_FilesChanged(object sender, MediaLibraryFilesChangedEventArgs e)
        {
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                StartTimerForQueryCount(1);
            }));
        }

        private void LocalLibrary_PlaylistFileChanged(object sender, PlaylistFileChangedEventArgs e)
        {
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                StartTimerForQueryCount(1);
            }));
        }


        DispatcherTimer countTimer = null;
        /// <summary>
        /// Stopping and clearing the timer first makes each schedule fire once and lets the next
        /// StartTimerForQueryCount create a new one. The query runs on a pool thread inside the
        /// library's BeginInvoke, and the results are applied on the Dispatcher.
        /// </summary>
        protected void QueryItemCount(object sender, EventArgs e)
        {
            if (countTimer != null)
            {
                countTimer.Stop();
                countTimer = null;
            }

            SimpleTaskThreadPool.QueueUserWorkItem(() =>
            {
                var playlistKey = PlaylistKey;
                MediaLibraries.LocalLibrary.BeginInvoke(new Action<MediaLibrary>(mediaLibrary =>
                {
                    var playlist = mediaLibrary.Entities.Playlist.Where(pl => pl.PKPlaylist == PlaylistKey);
                    // Joins Playlist with PlaylistFile to collect the FKFile of every row that
                    // belongs to this playlist, then materializes the list so it can be reused and
                    // handed to the UI thread.
                    var fileKeys = playlist.SelectMany(pl => mediaLibrary.Entities.PlaylistFile, (pl, plf) => new { pl, plf }).Where(h => h.plf.FKPlaylist == h.pl.PKPlaylist).Select(h => h.plf.FKFile).ToList();

                    // Counts only TV show files in the playlist that have TV data, are not hidden
                    // or private, and are visible; other files in the playlist are excluded from
                    // ItemCount.
                    var count = mediaLibrary.Entities.TVShowLocalFile.Where(mi => mi.TV != null && fileKeys.Contains(mi.PKFile) && !mi.Hidden && !mi.IsPrivate && mi.Visible).Count();
                    // ItemCount is set before CountFileKeys is refilled, so listeners of ItemCount
                    // may still see the previous keys.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ItemCount = count;
                        countFileKeys.Clear();
                        countFileKeys.AddRange(fileKeys);
                        ReportPropertyChanged(nameof(CountFileKeys));
                    }));
                }));
            });
        }

        /// <summary>
        /// Coalesces triggers: while a timer is pending, further calls are ignored and keep the
        /// first delay. A change at 0 s schedules a query at 1 s; another change at 0.5 s adds
        /// nothing, and one query runs at 1 s. The timer is bound to the calling thread's
        /// dispatcher.
        /// </summary>
        public void StartTimerForQueryCount(double tick)
        {
            if (countTimer == null)
            {
                countTimer = new DispatcherTimer(TimeSpan.FromSeconds(tick),
                                                DispatcherPriority.Background,
                                                QueryItemCount,
                                                Dispatcher.CurrentDispatcher) { IsEnabled = false };
                countTimer.Start();
            }
        }


        public string AlbumName
        {
            get => Entity.Name;
            set
            {
                if (Entity.Name != value)
                {
                    TVShowAlbumBrowsingViewModel tvshow = CompositionHelper.Default.Container.GetExportedValue<TVShowAlbumBrowsingViewModel>();
                    // Only spaces are trimmed, and the earlier inequality test compares the
                    // untrimmed value.
                    value = value.TrimStart(' ').TrimEnd(' ');
                    // A name already used by another album is rejected with a message and the
                    // entity keeps its old name.
                    if (tvshow.IsVirtualAlbumNameExisting(value))
                    {
                        UXMessageBox.Show(Strings.IDS_WATCHLIST_THIS_EXIST);
                    }
                    else
                    {
                        MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
                        {
                            Entity.Name = value;
                            mediaLibrary.Save();
                        });
                    }

                    // Raised in both branches, so bindings re-read Entity.Name and a rejected edit
                    // shows the old name again.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ReportPropertyChanged(nameof(AlbumName));
                    }));
                }
            }
        }

        /// <summary>
        /// Removes the album's sidebar entry from CustomItems first, then deletes the entity and
        /// saves the library synchronously.
        /// </summary>
        protected void DeleteSmartAlbum()
        {
            TVShowAlbumBrowsingViewModel tvshow = CompositionHelper.Default.Container.GetExportedValue<TVShowAlbumBrowsingViewModel>();
            var item = tvshow.CustomItems.FirstOrDefault(s => s.ItemContext == this);
            if (item != null)
                tvshow.CustomItems.Remove(item);

            MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
                mediaLibrary.Entities.DeleteObject(Entity);
                mediaLibrary.Save();
            });
        }

        public ICommand DeletePlaylistCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = a =>
                    {
                        // Any answer other than No proceeds to deletion.
                        if (UXMessageBox.Show(String.Format(CultureInfo.CurrentCulture, Strings.IDS_WATCHLIST_PERMANENTLY_DELETE_PROMPT, AlbumName), Sdk.Resources.Strings.IDS_DELETE_WATCHLIST, MessageBoxButton.YesNo) == MessageBoxResult.No)
                            return;
                        DeleteSmartAlbum();
                    }
                };
            }
        }

        public ICommand InPlaceEditCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a =>
                    {
                        // Disabled while an edit is in progress, so entering edit mode cannot
                        // repeat.
                        return !IsEditing;
                    },
                    ExecuteCallback = a =>
                    {
                        IsEditing = true;
                    }
                };
            }
        }

        #region IDragSource Members

        IList IDragSource.Items
        {
            // Dragging from an album carries the browsing view's current selection, not the album
            // itself.
            get { return lazyAlbumBrowsingView.Value.SelectedItems; }
        }

        #endregion

        #region IDropTarget Members

        /// <summary>
        /// Returns 1 to accept and 0 to refuse, checked in order. An expired trial refuses
        /// everything, and any TV show cloud item accepts. Local TV show items are accepted only
        /// while a TV show browsing view is current. Mixed items fall through to the device-to-PC
        /// check. Non-helper data is left to MainView.
        /// </summary>
        public int CanDrop(DragEventArgs e, int insertionIndex)
        {
            if (e != null && e.Data != null)
            {
                if (LicenseHelper.IsTrialExpired())
                    return 0;

                var data = e.Data.GetData(typeof(DragDropHelper)) as IList;

                if (data != null)
                {
                    if (data.OfType<CloudItemViewModel>().Any(item => item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.TVShow))
                    {
                        return 1;
                    }

                    // All local items must be TV show files; one non-local or non-TV item skips
                    // this branch.
                    var items = data.OfType<LibraryItemViewModel>();
                    if (!items.IsNullOrEmpty())
                    {
                        if (items.All(item => item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.TVShow && item.IsLocalFile))
                        {
                            if (MainView.CurrentViewModel is TVShowBrowsingViewModel ||
                                MainView.CurrentViewModel is TVShowAlbumBrowsingViewModel ||
                                MainView.CurrentViewModel is TVShowSmartAlbumBrowsingViewModel)
                            {
                                return 1;
                            }

                            return 0;
                        }
                    }

                    if (DeviceToPCHelper.CanDrop(e, Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.TVShow) > 0)
                    {
                        return 1;
                    }
                }
                else
                {
                    return this.MainView.CanDrop(e, -1);
                }
            }
            return 0;
        }

        /// <summary>
        /// Handles drops in order: cloud items start a download, and local file items are added to
        /// the album. Other media items go through the device-to-PC path after confirmation. Data
        /// without a DragDropHelper list goes to MainView unless it is a file-drop list, which is
        /// ignored.
        /// </summary>
        public void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
            // unpack dropped items
            if (e != null && e.Data != null)
            {
                var data = e.Data.GetData(typeof(DragDropHelper)) as IList;

                if (data != null)
                {
                    if (data.OfType<CloudItemViewModel>().Any(item => item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.TVShow || item.MediaKind==Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.ALL))
                    {
                        // The download category is 10000 + PlaylistKey, for example 10012 for
                        // playlist 12; BIUDownloadHelper_AddDownloadedFile matches this value to
                        // add the finished files to this album.
                        BIUDownloadHelper.Instance.DownloadFiles(data.OfType<ICloudItem>(), (int)(10000 + PlaylistKey));
                        return;
                    }

                    var items = data.OfType<LibraryItemViewModel>();
                    // Only drops with a negative insertionIndex are handled here; drops at a
                    // position inside the list are ignored.
                    if (!items.IsNullOrEmpty() && insertionIndex < 0)
                    {
                        if (items.All(item => item.Uri.IsFile))
                        {
                            if (!IsItemsInitialized)
                            {
                                FilterExistingItems(items);
                                return;
                            }
                            lazyAlbumBrowsingView.Value.BeginAddNewItems(this, items);
                        }
                        else
                        {
                            // Defaults to true, so without dropped media data the device-to-PC
                            // drop is skipped; ConfirmDrop returning true enables it.
                            bool deviceToPc = true;
                            if (e != null && e.Data != null)
                            {
                                var dataDropped = e.Data.GetData(typeof(DragDropHelper)) as IList;
                                if (dataDropped != null)
                                    deviceToPc = !DeviceToPCHelper.ConfirmDrop(
                                        dataDropped.OfType<IMediaItem>());
                            }
                            if (!deviceToPc && DeviceToPCHelper.CanDrop(e, Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.TVShow) > 0)
                            {
                                DeviceToPCHelper.Drop(e, Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.TVShow, PlaylistKey, "tvshow");
                            }
                        }
                    }
                }
                else
                {
                    // A plain Explorer file-drop list is ignored here and does not reach MainView.
                    var droppedData = e.Data.GetData(DataFormats.FileDrop) as System.Collections.Generic.IList<string>;
                    if (droppedData != null)
                        return;
                    MainView.Drop(e, -1, targetItem);
                }
            }
        }

        public bool CanDropToTargetItem(DragEventArgs e, object targetItem, int data)
        {
            return MainView.CanDropToTargetItem(e, targetItem, data);
        }

        #endregion IDropTarget Members

        /// <summary>
        /// Counts only TV show items in the dragged helper list; other formats or kinds count as 0.
        /// </summary>
        public int GetAcceptedItemsCount(IDataObject data)
        {
            if (data != null)
            {
                var items = data.GetData(typeof(DragDropHelper)) as IList;
                if (items != null)
                    return items.OfType<IUIMediaItem>().Count(item => item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.TVShow);
            }
            return 0;
        }

        /// <summary>
        /// Runs the same playlist join as QueryItemCount on the library thread and keeps items
        /// whose FileKey is not yet in the playlist. addedItems is a deferred query over the
        /// materialized key list, so it is enumerated again when the add runs on the Dispatcher.
        /// Nothing is posted when every item already exists.
        /// </summary>
        private void FilterExistingItems(IEnumerable<LibraryItemViewModel> items)
        {
            MediaLibraries.LocalLibrary.BeginInvoke((Action<MediaLibrary>)(mediaLibrary =>
            {
                var playlist = mediaLibrary.Entities.Playlist.Where(pl => pl.PKPlaylist == PlaylistKey);
                var fileKeys = playlist.SelectMany(pl => mediaLibrary.Entities.PlaylistFile, (pl, plf) => new { pl, plf }).Where(h => h.plf.FKPlaylist == h.pl.PKPlaylist).Select(h => h.plf.FKFile).ToList();
                var addedItems = items.Where(item => !fileKeys.Contains(item.FileKey));
                if (addedItems.Any())
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        lazyAlbumBrowsingView.Value.BeginAddNewItems(this, addedItems);
                    }));
                }
            }));
        }

        /// <summary>
        /// Accepts downloads tagged 10000 + PlaylistKey or 40000 + PlaylistKey; for playlist 12
        /// that is 10012 or 40012. Events with no items are ignored.
        /// </summary>
        private void BIUDownloadHelper_AddDownloadedFile(object sender, NewItemsEventArgs e)
        {
            if (e.Categories.Any(category => category == (10000 + PlaylistKey) || category == (40000 + PlaylistKey)) && !e.Items.IsNullOrEmpty())
            {
                if (!IsItemsInitialized)
                {
                    FilterExistingItems(e.Items);
                    return;
                }
                lazyAlbumBrowsingView.Value.BeginAddNewItems(this, e.Items);
            }
        }
    }
}
