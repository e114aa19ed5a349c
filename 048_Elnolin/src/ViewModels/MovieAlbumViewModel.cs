/*
 * Backs one movie album (a playlist entity) with a name, sort and view settings, an item count, a
 * first item, and drop handling. The count is refreshed through a debounce: library events,
 * download completion and external updates each post StartTimerForQueryCount to the UI dispatcher.
 * That method only creates a timer when none is pending, and QueryItemCount clears the timer,
 * counts the playlist's movies on a worker and library call, then posts ItemCount back. Dropped
 * cloud movies go to the download helper under a category derived from PlaylistKey. The
 * AddDownloadedFile handler picks those up again and passes them, like dropped local files, to the
 * shared browsing view model's BeginAddNewItems.
 */
namespace Elnolin.ViewModels
{
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.SmmBasics;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.Library;
    using Ellemex.Library.Extensions;
    using Ellemex.Library.Helper;
    using Ellemex.MediaLibrary;
    using Elnolin.Helper;
    using Elnolin.Resources;
    using Elnolin.Sdk;
    using Elnolin.Sdk.Dialogs;
    using Elnolin.Sdk.Helper;
    using Elnolin.Sdk.ViewModels;
    using Elnolin.Sdk.Enums;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using System.Collections;

    /// <summary>
    /// The view model behind movie album page.
    /// </summary>
    public class MovieAlbumViewModel : ViewModelBase, IDropTargetExtension
    {
        /// <summary>
        /// The dependency property for IsEditing property.
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty = DependencyProperty.Register("IsEditing", typeof(bool), typeof(MovieAlbumViewModel));

        /// <summary>
        /// Backing field for FirstItem; the setter raises FirstItem, which the sidebar item uses to
        /// refresh its thumbnail.
        /// </summary>
        private MovieItemViewModel firstItem;

        /// <summary>
        /// Gets the playlist entity behind this album.
        /// </summary>
        public Ellemex.Framework.MediaLibrary.Playlist Entity { get; private set; }

        /// <summary>
        /// Non-null only while a count query is pending; StartTimerForQueryCount checks it to merge
        /// bursts of change events into one query.
        /// </summary>
        private DispatcherTimer countTimer = null;
        /// <summary>
        /// Browsing view model resolved once at construction; the drop and download paths hand new
        /// items to it.
        /// </summary>
        private MovieAlbumBrowsingViewModel lazyMovieAlbumBrowsingView = CompositionHelper.Default.Container.GetExportedValue<MovieAlbumBrowsingViewModel>();
        /// <summary>
        /// Filled by QueryItemCount from a library call, and cleared first on each run, so it only
        /// holds the latest result.
        /// </summary>
        private List<long> countFileKeys = new List<long>();
        /// <summary>
        /// -1 means no count has arrived yet; IsItemCountInitialized tests for this value.
        /// </summary>
        private long itemCount = -1;
        private readonly ICoreSettings coreSettings = CompositionHelper.Default.Container.GetExportedValue<ICoreSettings>();

        /// <summary>
        /// Initializes a new instance of the MovieAlbumViewModel class.
        /// </summary>
        /// <param name="entity">The Playlist Entity binding to this ViewModel.</param>
        public MovieAlbumViewModel(Ellemex.Framework.MediaLibrary.Playlist entity)
        {
            this.Entity = entity;

            // These subscriptions and the lambdas below attach to process-wide events and are not
            // detached in this class.
            MediaLibraries.LocalLibrary.PlaylistFileChanged += this.LocalLibrary_PlaylistFileChanged;
            BIUDownloadHelper.Instance.AddDownloadedFile += this.BIUDownloadHelper_AddDownloadedFile;

            MediaLibraries.LocalLibrary.TaskScheduler.TaskCompleted += (sender, e) =>
            {
                // Only the two movie metadata scanner tasks restart the count, with a one-second
                // delay.
                if (e.Task is Ellemex.FileScannerLib.MovieAndTVShow.GetMovieOnlineInfoTask || e.Task is Ellemex.FileScannerLib.MovieAndTVShow.UpdateSelectMovieTask)
                {
                    App.Current.Dispatcher.BeginInvoke(
                        new Action(() => this.StartTimerForQueryCount(1)), new object[] { });
                }
            };

            Ellemex.MediaLibrary.SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate += (sender, args) =>
            {
                // The event is first posted to this object's dispatcher and then again to the
                // application dispatcher, so the timer is created on the UI thread.
                this.Dispatcher.BeginInvoke(new Action
                    (() =>
                        {
                            App.Current.Dispatcher.BeginInvoke(
                                   new Action(() => this.StartTimerForQueryCount(1)), new object[] { });
                        }), new object[] { });
            };

            // The first count is scheduled 0.2 seconds after construction, so ItemCount stays -1
            // until then.
            this.StartTimerForQueryCount(0.2);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the album is initialized.
        /// </summary>
        public bool IsItemsInitialized { get; set; }

        public long PlaylistKey
        {
            get { return Entity.PKPlaylist; }
        }


        /// <summary>
        /// Gets the file keys used to display column view and available for time in the media library.
        /// </summary>
        public IEnumerable<long> CountFileKeys
        {
            get
            {
                return countFileKeys;
            }
        }

        public ViewSetting ViewSetting
        {
            get
            {
                // The key appends the playlist key directly, e.g. key 5 gives
                // "Main.MovieAlbumView5", so every album keeps its own view settings.
                return KwikViewHelper.Value.GetSettingDefaultDetail(String.Format("{0}{1}", "Main.MovieAlbumView", Entity.PKPlaylist));
            }
        }

        /// <summary>
        /// The thumbnail size of movie album view.
        /// </summary>
        public int ThumbnailSize
        {
            get
            {
                // A missing stored size is read as the default of the value type, so 0 is
                // returned.
                return (int)ViewSetting.ThumbnailSize.GetValueOrDefault();
            }
            set
            {
                ViewSetting.ThumbnailSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the count of movies in the db.
        /// </summary>
        public long ItemCount
        {
            get
            {
                return this.itemCount;
            }

            set
            {
                // Equal values raise nothing, so repeated counts with the same result do not
                // trigger bindings.
                if (this.itemCount != value)
                {
                    this.itemCount = value;
                    this.ReportPropertyChanged("ItemCount");
                }
            }
        }

        /// <summary>
        /// True if the album is in edit mode.
        /// </summary>
        public bool IsEditing
        {
            get { return (bool)GetValue(MovieAlbumViewModel.IsEditingProperty); }
            set { SetValue(MovieAlbumViewModel.IsEditingProperty, value); }
        }

        /// <summary>
        /// Gets a bool value indicated whether the ItemCount is calaulated with new valid value.
        /// </summary>
        [ViewModelBase.PropertyDependency("ItemCount")]
        public bool IsItemCountInitialized
        {
            get
            {
                return this.ItemCount > -1;
            }
        }

        /// <summary>
        /// Gets or sets the first of the movies.
        /// </summary>
        public MovieItemViewModel FirstItem
        {
            get
            {
                return this.firstItem;
            }

            set
            {
                // Reference comparison: setting the same instance again raises no notification.
                if (value != this.firstItem)
                {
                    this.firstItem = value;
                    this.ReportPropertyChanged("FirstItem");
                }
            }
        }

        /// <summary>
        /// Restarts the item count query when the files of a playlist change.
        /// </summary>
        /// <param name="sender">source</param>
        /// <param name="e">event parameters</param>
        private void LocalLibrary_PlaylistFileChanged(object sender, Ellemex.Framework.MediaLibrary.PlaylistFileChangedEventArgs e)
        {
            // The event can arrive off the UI thread, so the timer is started through the
            // application dispatcher.
            App.Current.Dispatcher.BeginInvoke(
                            new Action(() => this.StartTimerForQueryCount(1)), new object[] { });
        }

        /// <summary>
        /// Query the number of movies of the album in database
        /// </summary>
        /// <param name="sender">sender of event</param>
        /// <param name="e">arguments of event</param>
        protected void QueryItemCount(object sender, EventArgs e)
        {
            // Stopping and clearing the timer first makes this run once per tick and lets the next
            // change event schedule a new query.
            if (this.countTimer != null)
            {
                this.countTimer.Stop();
                this.countTimer = null;
            }

            // Queued to a worker thread, then to the library's BeginInvoke, so the counting work
            // stays off the UI thread.
            SimpleTaskThreadPool.QueueUserWorkItem(() =>
            {
                MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
                {
                    long playlistKey = PlaylistKey;
                    // The hide-unavailable video setting is given to both queries, so the count
                    // and the key list agree on offline files.
                    var hideOfflineFile = KwikViewHelper.Value.GetSettingVideoDefault()
                        .HideUnavailableFiles;
                    int count = mediaLibrary.Entities.GetCountOfPlaylistMovies(playlistKey, hideOfflineFile);

                    countFileKeys.Clear();
                    // Keys are loaded only for fewer than 10000 movies; e.g. a count of 12000
                    // leaves CountFileKeys empty while ItemCount still becomes 12000.
                    if (count < 10000)
                    {
                        ViewConditionsBuilder builder = new ViewConditionsBuilder();
                        // The conditions come from a new ViewConditionsBuilder, not from this
                        // album's sort or view settings.
                        var movies = mediaLibrary.Entities.GetPlaylistMoviesWithConditions(playlistKey, builder.GetViewConditions(), hideOfflineFile);
                        if (movies != null)
                        {
                            foreach (var item in movies.Items)
                            {
                                countFileKeys.Add(item.PKFile);
                            }
                        }
                    }

                    // The count is written through the application dispatcher and then this
                    // object's dispatcher, so ItemCount changes on the thread that owns the
                    // object.
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Dispatcher.Invoke(() =>
                        {
                            this.ItemCount = count;
                        });
                    }), new object[] { });
                });
            });
        }

        /// <summary>
        /// Debounce: while a timer is pending further calls are ignored, so e.g. five change events
        /// within one second lead to a single query.
        /// </summary>
        public void StartTimerForQueryCount(double tick)
        {
            if (this.countTimer == null)
            {
                // The timer runs on the calling thread's dispatcher at Background priority, which
                // is why callers post to the UI dispatcher first.
                this.countTimer = new DispatcherTimer(TimeSpan.FromSeconds(tick), DispatcherPriority.Background, this.QueryItemCount, Dispatcher.CurrentDispatcher);
                this.countTimer.IsEnabled = false;
                this.countTimer.Start();
            }
        }

        /// <summary>
        /// Gets or sets the album name.
        /// </summary>
        public string AlbumName
        {
            get
            {
                return Entity.Name;
            }

            set
            {
                if (Entity.Name != value)
                {
                    var lazyAlbumBrowsingViewModel = CompositionHelper.Default.Container.GetExportedValue<MovieAlbumBrowsingViewModel>();
                    // Only spaces are trimmed, so "  Kids " becomes "Kids" before the
                    // duplicate-name check.
                    value = value.TrimStart(' ').TrimEnd(' ');
                    // A duplicate name is rejected with a message and the entity stays unchanged.
                    if (lazyAlbumBrowsingViewModel.IsVirtualAlbumNameExisting(value))
                    {
                        UXMessageBox.Show(Strings.IDS_WATCHLIST_THIS_EXIST);
                    }
                    else
                    {
                        // The rename is written and saved inside the library's Invoke.
                        Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
                        {
                            Entity.Name = value;
                            mediaLibrary.Save(true);
                        });
                    }
                    // Raised in both branches and posted later, so after a rejected name the
                    // binding reads back the unchanged entity name.
                    this.Dispatcher.BeginInvoke(new Action
                    (() =>
                    {
                        this.ReportPropertyChanged("AlbumName");

                    }), new object[] { });
                }
            }
        }

        #region Sort
        public ItemSortMode CurrentSortMode
        {
            get
            {
                // This key has a dash, e.g. "Main.MovieAlbumView-5", unlike the ViewSetting key;
                // DateAdded is used when nothing is stored.
                return SortingHelper.GetDefaultSortMode(KwikViewHelper.Value, String.Format("{0}-{1}", "Main.MovieAlbumView", this.PlaylistKey), ItemSortMode.DateAdded);
            }
            set
            {
                SortingHelper.SaveDefaultSortMode(value, KwikViewHelper.Value, String.Format("{0}-{1}", "Main.MovieAlbumView", this.PlaylistKey));
            }
        }
        #endregion Sort

        #region Delete playlist
        /// <summary>
        /// Delete smart collection
        /// </summary>
        protected void DeleteSmartAlbum()
        {
            var lazyMovieAlbumBrowsingView = CompositionHelper.Default.Container.GetExportedValue<MovieAlbumBrowsingViewModel>();

            // The album's sidebar entry is the custom item whose context is this view model, and
            // it is removed before the entity is deleted.
            SidebarItem item = lazyMovieAlbumBrowsingView.CustomItems.FirstOrDefault(s => s.ItemContext == this);
            if (item != null)
            {
                lazyMovieAlbumBrowsingView.CustomItems.Remove(item);
            }

            // Deletes the playlist entity and saves in a single library Invoke.
            Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.Invoke(mediaLibrary => { mediaLibrary.Entities.DeleteObject(this.Entity); mediaLibrary.Save(true); });
        }

        public ICommand DeletePlaylistCommand
        {
            get
            {
                return new GenericCommand()
                {
                    ExecuteCallback = a =>
                    {
                        // Only an explicit No cancels; any other result of the prompt goes on to
                        // delete.
                        if (UXMessageBox.Show(string.Format(CultureInfo.CurrentCulture, Strings.IDS_WATCHLIST_PERMANENTLY_DELETE_PROMPT, this.AlbumName), Sdk.Resources.Strings.IDS_DELETE_WATCHLIST, MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            return;
                        }

                        this.DeleteSmartAlbum();
                    }
                };
            }
        }
        #endregion Delete playlist

        #region In Place Edit (Rename)
        /// <summary>
        /// In Place Edit
        /// </summary>
        public ICommand InPlaceEditCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a => { return !IsEditing; },
                    ExecuteCallback = a =>
                    {
                        IsEditing = true;
                    }
                };
            }
        }
        #endregion In Place Edit

        #region IDropTarget

        /// <summary>
        /// Returns 1 to accept and 0 to refuse; an expired trial refuses every drop before the data
        /// is examined.
        /// </summary>
        public int CanDrop(DragEventArgs e, int insertionIndex)
        {
            if (e != null && e.Data != null)
            {
                if (LicenseHelper.IsTrialExpired())
                {
                    return 0;
                }

                if (e.Data.GetData(typeof(DragDropHelper)) is IList items)
                {
                    // Any cloud movie in the list accepts the drop, even when other items are
                    // mixed in.
                    if (items.OfType<CloudItemViewModel>().Any(item => item.MediaKind == MediaKind.Movie))
                    {
                        return 1;
                    }
                    else
                    {
                        var localItems = items.OfType<LibraryItemViewModel>();
                        if (!localItems.IsNullOrEmpty())
                        {
                            // Local items are accepted only if all are local movie files and the
                            // current main view is a movie browsing, album or smart-album view.
                            if (localItems.All(item => item.MediaKind == MediaKind.Movie && item.IsLocalFile))
                            {
                                if (MainView.CurrentViewModel is MovieBrowsingViewModel || MainView.CurrentViewModel is MovieAlbumBrowsingViewModel || MainView.CurrentViewModel is MovieSmartAlbumBrowsingViewModel)
                                {
                                    return 1;
                                }
                                else
                                {
                                    return 0;
                                }
                            }
                        }

                        // Reached when no local library items are dragged or they are not all
                        // local movies; device items are then checked for movies.
                        if (DeviceToPCHelper.CanDrop(e, MediaKind.Movie) > 0)
                        {
                            return 1;
                        }
                    }
                }
                else
                {
                    // Data that is not a DragDropHelper list is judged by the main view with index
                    // -1.
                    return base.MainView.CanDrop(e, -1);
                }
            }
            return 0;
        }

        public void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
            if (e != null && e.Data != null)
            {
                if (e.Data.GetData(typeof(DragDropHelper)) is IList items)
                {
                    // Unlike CanDrop, this also sends cloud items of MediaKind.None to the
                    // download helper.
                    if (items.OfType<CloudItemViewModel>().Any(item => item.MediaKind == MediaKind.Movie || item.MediaKind == MediaKind.None))
                    {
                        // The category is 10000 plus the playlist key, e.g. key 7 gives 10007;
                        // BIUDownloadHelper_AddDownloadedFile matches it to send the finished
                        // files to this album.
                        BIUDownloadHelper.Instance.DownloadFiles(items.OfType<ICloudItem>(), (int)(10000L + PlaylistKey));
                    }
                    else if (insertionIndex < 0)
                    {
                        var localItems = items.OfType<LibraryItemViewModel>();
                        if (!localItems.IsNullOrEmpty())
                        {
                            if (localItems.All(item => item.Uri.IsFile))
                            {
                                // When the album is not yet initialized, items already in the
                                // playlist are filtered out first.
                                if (IsItemsInitialized)
                                {
                                    lazyMovieAlbumBrowsingView.BeginAddNewItems(this, localItems);
                                }
                                else
                                {
                                    FilterExistingItems(localItems);
                                }
                            }
                            else
                            {
                                bool showDeviceMessage = true;

                                if (e != null && e.Data != null)
                                {
                                    if ((e.Data.GetData(typeof(DragDropHelper)) is IList draggingItems))
                                    {
                                        // The drop goes ahead only when ConfirmDrop returns true
                                        // for the dragged media items.
                                        showDeviceMessage = (!DeviceToPCHelper.ConfirmDrop(draggingItems.OfType<IMediaItem>()));
                                    }
                                }

                                if (!showDeviceMessage)
                                {
                                    if (DeviceToPCHelper.CanDrop(e, MediaKind.Movie) > 0)
                                    {
                                        DeviceToPCHelper.Drop(e, MediaKind.Movie, PlaylistKey, "movie");
                                    }
                                }
                            }
                        }
                    }
                }
                else if (!(e.Data.GetData(DataFormats.FileDrop) is IList<string>))
                {
                    base.MainView.Drop(e, -1, targetItem);
                }
            }
        }

        public bool CanDropToTargetItem(DragEventArgs e, object targetItem, int data)
		{
            return base.MainView.CanDropToTargetItem(e, targetItem, data);
		}

		/// <summary>
		/// Counts only movie items among the dragged IUIMediaItem objects; any other data counts as
		/// zero.
		/// </summary>
		public int GetAcceptedItemsCount(IDataObject data)
        {
            if (data == null)
            {
                return 0;
            }

            if (data.GetData(typeof(DragDropHelper)) is IList items)
            {
                return items.OfType<IUIMediaItem>().Count(item => item.MediaKind == MediaKind.Movie);
            }
            else
            {
                return 0;
            }
        }
        #endregion IDropTarget

        /// <summary>
        /// Runs on the library's BeginInvoke, reads the file keys already in this playlist, and
        /// passes on only items whose FileKey is not among them.
        /// </summary>
        private void FilterExistingItems(IEnumerable<LibraryItemViewModel> items)
        {
            Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
            {
                var fileKeys = (from pl in mediaLibrary.Entities.Playlist
                                where pl.PKPlaylist == this.PlaylistKey
                                from plf in mediaLibrary.Entities.PlaylistFile
                                where plf.FKPlaylist == pl.PKPlaylist
                                select plf.FKFile).ToList();
                // Lazy filter over the captured key list; it is checked here by Any and enumerated
                // again later on the dispatcher.
                var addedItems = items.Where(item => !fileKeys.Contains(item.FileKey));
                if (addedItems.Any())
                {
                    // The add is posted to this object's dispatcher, which takes it off the
                    // library callback.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        lazyMovieAlbumBrowsingView.BeginAddNewItems(this, addedItems);
                    }), new object[] { });
                }
            });
        }

        private void BIUDownloadHelper_AddDownloadedFile(object sender, NewItemsEventArgs e)
        {
            // Handles downloads tagged with 10000 or 40000 plus the playlist key, e.g. 10007 or
            // 40007 for key 7; other categories or an empty item list are ignored.
            if (e.Categories.Any(category => (category == (10000L + PlaylistKey)) || (category == (40000L + PlaylistKey))) && !e.Items.IsNullOrEmpty())
            {
                if (IsItemsInitialized)
                {
                    lazyMovieAlbumBrowsingView.BeginAddNewItems(this, e.Items);
                }
                else
                {
                    FilterExistingItems(e.Items);
                }
            }
        }
    }
}
