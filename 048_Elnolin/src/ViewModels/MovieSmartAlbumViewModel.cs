/*
 * Base class for movie smart albums. Subclasses supply the filter predicate, the grouping, the
 * ordering and the persisted settings. The base keeps a cached item count up to date: library,
 * scanner and external-update events all schedule a one-shot dispatcher timer. That timer counts
 * matching items on a background library call and posts the result back to the UI thread. The base
 * also owns the enum-backed filter collection view, whose selection writes back to
 * FilterCurrentItem. It handles the cap that limits display to FilesCount items and the "more
 * than" prompt. Deletion removes the album from the shared browsing view model and then deletes
 * its stored SmartAlbum row.
 */
using Ellemex.Framework;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Ellemex.MediaLibrary;
using Ellemex.MediaLibrary.Resources;
using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.MediaLibraries.Query;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using MovieItemViewModel = Elnolin.Sdk.ViewModels.MovieItemViewModel;

namespace Elnolin.ViewModels
{
    public abstract class MovieSmartAlbumViewModel : ViewModelBase
    {
        private const int ShowFilesCount = 500;
        /// <summary>
        /// -1 marks "not counted yet", so that IsItemCountInitialized can tell a real count of zero
        /// from no count at all.
        /// </summary>
        private const long UninitializedCount = -1;

        public abstract MovieSmartAlbumType SmartAlbumType { get; }

        public abstract string SidebarTitle { get; }

        public abstract string HeaderTitle { get; }

        public abstract ViewSetting ViewSetting { get; }

        public int ThumbnailSize
        {
            // A null stored size is reported as 0. The setter writes through to the ViewSetting
            // instance returned by the subclass.
            get { return (int)(ViewSetting.ThumbnailSize ?? 0); }
            set { ViewSetting.ThumbnailSize = value; }
        }

        public MediaItemDisplayMode MediaItemDisplayMode
        {
            get { return ViewSetting.MediaItemDisplayMode.GetValueOrDefault(); }
            set { ViewSetting.MediaItemDisplayMode = value; }
        }

        protected abstract Type FilterSourceType { get; }

        ICollectionView filterCollectionView;
        public ICollectionView FilterCollectionView
        {
            get
            {
                if (FilterSourceType != null && filterCollectionView == null)
                {
                    // Built once, on first read. The current item is moved to the saved mode
                    // before CurrentChanged is subscribed, so this initial positioning does not
                    // run the FilterCurrentItem setter, with its save and refresh.
                    filterCollectionView = FilterSourceType.CreateViewFromEnum();
                    filterCollectionView.MoveCurrentTo(FilterCurrentItem);
                    filterCollectionView.CurrentChanged += filterCollectionView_CurrentChanged;
                }

                return filterCollectionView;
            }
        }

        protected abstract object FilterCurrentItem { get; set; }

        public abstract GroupDescription GroupDescription
        {
            get;
        }

        public bool IsFilterEnabled
        {
            get { return isFilterEnabled; }
            set
            {
                if (isFilterEnabled != value)
                {
                    isFilterEnabled = value;
                    ReportPropertyChanged("IsFilterEnabled");
                }
            }
        }

        /// <summary>
        /// The browsing view model is resolved lazily, on first use in QueryCount or RefreshItems,
        /// rather than during construction.
        /// </summary>
        private readonly Lazy<MovieSmartAlbumBrowsingViewModel> lazyMovieSmartAlbumBrowsingView = CompositionHelper.Default.Container.GetExport<MovieSmartAlbumBrowsingViewModel>();

        public abstract Expression<Func<MovieItemViewModel, bool>> Filter
        {
            get;
        }

        [PropertyDependency("ItemCount")]
        public bool IsItemCountInitialized
        {
            // This becomes true once any count of 0 or more has been stored. The attribute marks
            // it as depending on ItemCount.
            get => (ItemCount > UninitializedCount);
        }

        private long itemCount = UninitializedCount;
        public long ItemCount
        {
            get => itemCount;
            set
            {
                if (itemCount != value)
                {
                    itemCount = value;
                    // Notification fires only on a real change, so repeated equal counts cause no
                    // UI update.
                    ReportPropertyChanged("ItemCount");
                }
            }
        }

        public bool IsItemPlaying { get; set; }

        protected MovieSmartAlbumViewModel()
        {
            MediaLibraries.LocalLibrary.FilesChanged += LibraryAdapter_FilesChanged;
            MediaLibraries.LocalLibrary.MovieAndTVShowChanged += LocalLibrary_MovieAndTVShowChanged;
            // Only completion of the two movie online-info tasks triggers a recount. Other
            // scheduler tasks are ignored. The dispatcher hop puts timer creation on the UI
            // thread.
            MediaLibraries.LocalLibrary.TaskScheduler.TaskCompleted += (sender, e) =>
            {
                if (e.Task is Ellemex.FileScannerLib.MovieAndTVShow.GetMovieOnlineInfoTask ||
                    e.Task is Ellemex.FileScannerLib.MovieAndTVShow.UpdateSelectMovieTask)
                {
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        StartTimerForQueryCount(1);
                    }));
                }
            };

            // The update is posted to this object's Dispatcher first, and from there to the
            // application dispatcher, before the count timer is started.
            SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate += delegate
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        StartTimerForQueryCount(1);
                    }));
                }));
            };
        }

        private void LocalLibrary_MovieAndTVShowChanged(object sender, MovieAndTVShowChangedEventArgs e)
        {
            // Library change events are marshalled to the UI thread, because
            // StartTimerForQueryCount creates its timer on the current dispatcher.
            App.Current.Dispatcher.BeginInvoke(
                      new Action(() =>
                      {
                          StartTimerForQueryCount(1);
                      }));
        }

        private void LibraryAdapter_FilesChanged(object sender, MediaLibraryFilesChangedEventArgs e)
        {
            App.Current.Dispatcher.BeginInvoke(
                       new Action(() =>
                       {
                           StartTimerForQueryCount(1);
                       }));
        }

        public bool IsDefaultSmartAlbum
        {
            get => true;
        }

        public virtual ItemSortMode CurrentSortMode { get; set; }

        public abstract IOrderedQueryable<LibraryItemViewModel> OrderQuery(IQueryable<LibraryItemViewModel> query);

        public static int FilesCount { get; } = ShowFilesCount;

        public bool IsShowAllFiles { get; set; }

        private bool isShowMoreThanText;
        public bool IsShowMoreThanText
        {
            get { return isShowMoreThanText; }
            set
            {
                if (isShowMoreThanText != value)
                {
                    isShowMoreThanText = value;
                    // The field changes at once, but the change notification is posted to the
                    // application dispatcher, so bindings see it asynchronously.
                    App.Current.Dispatcher.BeginInvoke(new Action(() => { ReportPropertyChanged("IsShowMoreThanText"); }));
                }
            }
        }

        public string MoreThanFilesFound
        {
            get
            {
                // This fills the localized message with FilesCount, for example 500.
                return String.Format(CultureInfo.CurrentCulture, Elnolin.Resources.Strings.IDS_MORE_THAN_FILES_FOUND, FilesCount);
            }
        }

        public virtual ICommand ViewAllFilesCommand
        {
            get
            {
                return NullCommand.Default;
            }
        }

        /// <summary>
        /// This returns the number of items to show, or -1 for no limit. For example, with show-all
        /// off and a count of 750, the prompt is shown and 500 is returned. A count of 300 hides
        /// the prompt and returns -1. With show-all on, the prompt is hidden and -1 is returned
        /// whatever the count.
        /// </summary>
        public int ChangeShowAllState(int count)
        {
            if (IsShowAllFiles == false)
            {
                if (IsShowPrompt(count))
                {
                    return FilesCount;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                IsShowMoreThanText = false;
                return -1;
            }
        }

        public bool IsShowPrompt(int count)
        {
            // The cap is inclusive: exactly 500 items shows no prompt, and 501 shows it. The
            // getter is called for its side effect on IsShowMoreThanText as well as for its
            // result.
            if (count <= FilesCount)
            {
                IsShowMoreThanText = false;
                return false;
            }
            else
            {
                IsShowMoreThanText = true;
                return true;
            }
        }

        protected virtual IQueryable<MovieItemViewModel> PrefixFilter(IQueryable<MovieItemViewModel> queryable)
        {
            // The default pre-filter drops items with an empty raw file name. Subclasses that
            // override it replace this check.
            return queryable.Where(item => item.RawFileName.Length > 0);
        }

        bool isFilterEnabled = true;
        public virtual MovieAndTVShowFilterModes CurrentFilterMode { get; set; }


        protected int QueryCount(MediaLibrary mediaLibrary)
        {
            if (mediaLibrary == null)
            {
                throw new ArgumentNullException("mediaLibrary");
            }

            var loaderSvc = lazyMovieSmartAlbumBrowsingView.Value;
            var entities = mediaLibrary.Entities;

            // The count query comes from the shared browsing view model and is narrowed by
            // PrefixFilter before counting. A null library throws before the lazy view model is
            // touched.
            return PrefixFilter(loaderSvc.BuildCountQuery(mediaLibrary, entities, this)).Count();
        }

        protected void QueryItemCount(object sender, EventArgs e)
        {
            // Stopping and clearing the timer makes each StartTimerForQueryCount produce exactly
            // one count. A later start then creates a fresh timer.
            if (countTimer != null)
            {
                countTimer.Stop();
                countTimer = null;
            }

            SimpleTaskThreadPool.QueueUserWorkItem(() =>
            {
                MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
                {
                    // Skipping the query during shutdown avoids touching the library and the
                    // dispatcher after the application has begun closing.
                    if (SimpleTaskThreadPool.IsApplicationClosing)
                    {
                        return;
                    }

                    int count = QueryCount(mediaLibrary);
                    Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // Only the recently added album is capped. For example, 750 matches store
                        // 500, while any other album type stores 750.
                        if ((count > FilesCount) && (SmartAlbumType == MovieSmartAlbumType.RecentlyAdded))
                        {
                            ItemCount = FilesCount;
                        }
                        else
                        {
                            ItemCount = count;
                        }
                    }));
                });
            });
        }
        private DispatcherTimer countTimer = null;
        public void StartTimerForQueryCount(double tick)
        {
            // While a timer is pending, further requests are merged into it and keep its original
            // interval, so a burst of events causes one count.
            if (countTimer == null)
            {
                // The timer runs at Background priority on the dispatcher of the calling thread,
                // which is why callers marshal to the UI thread first.
                countTimer = new DispatcherTimer(TimeSpan.FromSeconds(tick), DispatcherPriority.Background, QueryItemCount, Dispatcher.CurrentDispatcher);
                countTimer.IsEnabled = false;
                countTimer.Start();
            }
        }


        protected void RefreshItems()
        {
            lazyMovieSmartAlbumBrowsingView.Value.RefreshSmartAlbum();
        }

        private void filterCollectionView_CurrentChanged(object sender, EventArgs e)
        {
            // The selected enum value is routed through the subclass setter, which persists the
            // mode and refreshes the items.
            FilterCurrentItem = filterCollectionView.CurrentItem;
        }

        protected static DateTime GetRecentlyTime(object filteringMode)
        {
            // Unboxing requires a RecentlySmartAlbumGroupingMode. Each case adds a negative span
            // to midnight today, so LastWeek gives midnight seven days ago.
            RecentlySmartAlbumGroupingMode mode = (RecentlySmartAlbumGroupingMode)filteringMode;
            switch (mode)
            {
                case RecentlySmartAlbumGroupingMode.Last4Weeks:
                    return DateTime.Today.Add(Last4Weeks);
                case RecentlySmartAlbumGroupingMode.Last2Weeks:
                    return DateTime.Today.Add(Last2Weeks);
                case RecentlySmartAlbumGroupingMode.LastWeek:
                    return DateTime.Today.Add(Last1Weeks);
                case RecentlySmartAlbumGroupingMode.Yesterday:
                    return DateTime.Today.Add(Yesterday);
                default:
                    // Any mode without its own case gives midnight today as the cutoff.
                    return DateTime.Today;
            }
        }

        public virtual void OnActivated()
        {
        }

        protected void DeleteSmartAlbum()
        {
            // The album is removed from the browsing view model before its stored row is deleted.
            CompositionHelper.Default.Container.GetExportedValue<MovieSmartAlbumBrowsingViewModel>()
                .RemoveSmartAlbum(this);
            MediaLibraries.LocalLibrary.Invoke(delegate (MediaLibrary mediaLibrary)
            {
                int albumType = (int)SmartAlbumType;
                // The stored row is matched on the numeric album type plus MediaKindType 2. If no
                // row matches, nothing is deleted or saved.
                SmartAlbum smartAlbumToDelete = mediaLibrary.Entities.SmartAlbum
                    .Where(album => (album.AlbumType == albumType) && (album.MediaKindType == 2L))
                    .OrderBy((album) => album.AlbumType)
                    .Select(album => album)
                    .FirstOrDefault();
                if (smartAlbumToDelete != null)
                {
                    mediaLibrary.Entities.DeleteObject(smartAlbumToDelete);
                    mediaLibrary.Save(true);
                }
            }, DispatcherPriority.Normal);
        }

        public ICommand DeleteSmartAlbumCommand
        {
            get
            {
                // A new command object is created on each read. Only the execute callback is set.
                return new GenericCommand
                {
                    ExecuteCallback = delegate (object a)
                    {
                        // Answering No cancels the delete. Any other result goes on to
                        // DeleteSmartAlbum.
                        if (UXMessageBox.Show(String.Format(CultureInfo.CurrentCulture, Elnolin.Resources.Strings.IDS_WATCHLIST_PERMANENTLY_DELETE_PROMPT, SidebarTitle),
                                              Elnolin.Sdk.Resources.Strings.IDS_DELETE_WATCHLIST,
                                              MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            return;
                        }

                        DeleteSmartAlbum();
                    }
                };
            }
        }

        /// <summary>
        /// The spans are negative so that adding them to DateTime.Today moves the cutoff back in
        /// time.
        /// </summary>
        static readonly TimeSpan Last4Weeks = TimeSpan.FromDays(-28);
        static readonly TimeSpan Last2Weeks = TimeSpan.FromDays(-14);
        static readonly TimeSpan Last1Weeks = TimeSpan.FromDays(-7);
        static readonly TimeSpan Yesterday = TimeSpan.FromDays(-1);
    }
}
