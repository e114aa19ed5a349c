/*
 * Drives the TV show smart albums shown in the sidebar. Each album pairs a sidebar item with a
 * view model, and three concrete view models (recently added, recently watched, lately released)
 * each turn a persisted filter choice into a date cutoff, a LINQ filter, a grouping and an
 * ordering. Item counts are computed lazily: construction and library change events start a
 * one-shot dispatcher timer. Its tick queues a count on the local library, passes the browsing
 * view model's count query through PrefixFilter, and posts the result back to the dispatcher into
 * ItemCount. Changing the filter selection saves settings and refreshes the shared browsing view
 * model.
 */
namespace Elnolin.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Data.Entity;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Library;
    using Ellemex.Library.Extensions;
    using Ellemex.Library.Helper;
    using Ellemex.MediaLibrary;
    using Elnolin.Helper;
    using Elnolin.Resources;
    using Elnolin.Sdk.Dialogs;
    using Elnolin.Sdk.Helper;
    using Elnolin.Sdk.ViewModels;
    using Elnolin.Properties;
    using Elnolin.Sdk;
    using Elnolin.Views;

    /// <summary>
    /// Sidebar entry whose item context is a smart album view model; its commands forward either to
    /// that view model or to the browsing view model resolved from the composition container.
    /// </summary>
    public class TVShowSmartAlbumSidebarItem : SidebarItem
    {
        public const string AutomationIdString = "Sidebar.TVShowSmartAlbum";

        /// <summary>
        /// The view model must not be null here, because its SmartAlbumType is read to pick the
        /// icon before the other constructor runs.
        /// </summary>
        public TVShowSmartAlbumSidebarItem(TVShowSmartAlbumViewModel viewModel)
            : this(viewModel, GetIcon(viewModel.SmartAlbumType))
        {
        }

        public TVShowSmartAlbumSidebarItem(TVShowSmartAlbumViewModel viewModel, string iconPath)
            : base(iconPath, "MainViewMode.TVShowSmartAlbumBrowsing", viewModel)
        {
            // Marked albums get the marked-items context menu; every other type, and a null view
            // model, gets the generic smart album menu.
            if (viewModel != null && viewModel.SmartAlbumType == MovieSmartAlbumType.Marked)
            {
                this.ContextMenu = new ImageVideoMarkedSidebarItemContextMenu("SidebarContextMenuId.TVShowCreateNew");
            }
            else
            {
                this.ContextMenu = new SmartAlbumSidebarContextMenu("SidebarContextMenuId.TVShowCreateNew");
            }
            
            // The title is copied once at construction and is not read again from the view model.
            if (viewModel != null)
            {
                SidebarTitle = viewModel.SidebarTitle;
            }
        }

        public override string AutomationId
        {
            get
            {
                // Joins the constant prefix and the title with a dot, so a title "Recently Added"
                // gives "Sidebar.TVShowSmartAlbum.Recently Added"; the invariant culture keeps the
                // format the same under every locale.
                return String.Format(CultureInfo.InvariantCulture, "{0}.{1}", AutomationIdString,SidebarTitle);
            }
        }

        public TVShowSmartAlbumViewModel SmartAlbumViewModel
        {
            // The 'as' cast yields null when the item context is not a TV show smart album view
            // model.
            get { return this.ItemContext as TVShowSmartAlbumViewModel; }
        }

        /// <summary>
        /// Rated albums get the star icon, Marked albums the marked icon, and any other type falls
        /// through to the generic smart album icon.
        /// </summary>
        private static string GetIcon(MovieSmartAlbumType type)
        {
            if ( type == MovieSmartAlbumType.Rated)
            {
                return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/star_hover.png";
            }
            else if (type == MovieSmartAlbumType.Marked)
            {
                return "pack://application:,,,/MediaHub.Core;Component/Resources/Icons/marked_16.png";
            }
            return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_smart_album_16.png";
        }

        public ICommand DeleteSmartAlbumCommand
        {
            get
            {
                // Forwards to the view model, whose getter builds a new command on each read; a
                // null SmartAlbumViewModel makes this throw NullReferenceException.
                return this.SmartAlbumViewModel.DeleteSmartAlbumCommand;
            }
        }

        public ICommand ClearAllMarkedCommand
        {
            get
            {
                // Resolved from the container on each read rather than from this item's own view
                // model. The null check returns no command when the container yields null.
                var tempResult = CompositionHelper.Default.Container.GetExportedValue<TVShowSmartAlbumBrowsingViewModel>();
                if (tempResult == null)
                {
                    return null;
                }
                return tempResult.ClearAllMarkedCommand;
            }
        }
    }

    /// <summary>
    /// Base for the TV show smart albums. It owns the shared count machinery (timer, background
    /// query, ItemCount) and the filter collection view, and defers the album-specific parts to
    /// subclasses: type, titles, view settings, filter source, filter expression, grouping and
    /// ordering.
    /// </summary>
    public abstract class TVShowSmartAlbumViewModel : ViewModelBase
    {
        /// <summary>
        /// The browsing view model is resolved on first use, by QueryCount or RefreshItems, rather
        /// than during construction.
        /// </summary>
        private readonly Lazy<TVShowSmartAlbumBrowsingViewModel> lazySmartAlbumBrowsingView = CompositionHelper.Default.Container.GetExport<TVShowSmartAlbumBrowsingViewModel>();
        private bool isFilterEnabled = true;
        /// <summary>
        /// Starts at -1 so IsItemCountInitialized stays false until the first count has been
        /// stored.
        /// </summary>
        private long itemCount = UninitializedCount;
        /// <summary>
        /// The spans are negative so that adding them to today moves the cutoff into the past.
        /// </summary>
        private static readonly TimeSpan Last4Weeks = TimeSpan.FromDays(-28);
        private static readonly TimeSpan Last2Weeks = TimeSpan.FromDays(-14);
        private static readonly TimeSpan Last1Weeks = TimeSpan.FromDays(-7);
        private static readonly TimeSpan Yesterday = TimeSpan.FromDays(-1);

        /// <summary>
        /// Cap used both for the "more than" prompt and for the displayed recently-added count.
        /// </summary>
        private const int ShowFilesCount = 500;
        private const long UninitializedCount = -1;
        private ICollectionView filterCollectionView;
        private bool isShowMoreThanText;
        /// <summary>
        /// Non-null while a count is pending; QueryItemCount clears it so a later change can
        /// schedule a new count.
        /// </summary>
        private DispatcherTimer countTimer;

        protected TVShowSmartAlbumViewModel()
        {
            // Any file or playlist change in the local library schedules a recount through the
            // handlers below.
            MediaLibraries.LocalLibrary.FilesChanged += LibraryAdapter_FilesChanged;
            MediaLibraries.LocalLibrary.PlaylistFileChanged += LocalLibrary_PlaylistFileChanged;
        }

        private void LibraryAdapter_FilesChanged(object sender, MediaLibraryFilesChangedEventArgs e)
        {
            // Library events can arrive off the UI thread. Marshalling to the application
            // dispatcher means StartTimerForQueryCount, which binds the timer to
            // Dispatcher.CurrentDispatcher, creates it on the UI dispatcher. The one-second delay
            // lets bursts of changes coalesce into one count.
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

        public bool IsDefaultSmartAlbum
        {
            get
            {
                return true;
            }
        }

        public static int FilesCount
        {
            get { return ShowFilesCount; }
        }

        public bool IsShowAllFiles { get; set; }

        public bool IsShowMoreThanText
        {
            get { return this.isShowMoreThanText; }
            set
            {
                if (this.isShowMoreThanText != value)
                {
                    this.isShowMoreThanText = value;

                    // The field changes at once, but the notification is posted to the application
                    // dispatcher so the setter can run from any thread; listeners hear of it on
                    // the UI thread, later.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => this.ReportPropertyChanged(() => this.IsShowMoreThanText)));
                }
            }
        }

        public string MoreThanFilesFound
        {
            get
            {
                // Inserts the 500-file cap into the localized "more than" message.
                return String.Format(CultureInfo.CurrentCulture, Strings.IDS_MORE_THAN_FILES_FOUND, FilesCount);
            }
        }

        /// <summary>
        /// Gets the command that shows all files.
        /// </summary>
        public virtual ICommand ViewAllFilesCommand
        {
            get { return NullCommand.Default; }
        }

        /// <summary>
        /// Determine if show prompt or not.
        /// </summary>
        /// <param name="count">The count.</param>
        public int ChangeShowAllState(int count)
        {
            if (!IsShowAllFiles)
            {
                if(this.IsShowPrompt(count))
                {
                    return FilesCount;
                }
                
            }
            else
            {
                IsShowMoreThanText = false;
            }
            return -1;
        }

        /// <summary>
        /// Determines whether [is show prompt] [the specified count].
        /// </summary>
        /// <param name="count">The count.</param>
        public bool IsShowPrompt(int count)
        {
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

        /// <summary>
        /// Prefixes the filter.
        /// </summary>
        /// <param name="queryable">The queryable.</param>
        protected virtual IQueryable<EpisodeItemViewModel> PrefixFilter(IQueryable<EpisodeItemViewModel> queryable)
        {
            return queryable.Where(item => item.RawFileName.Length > 0);
        }

        /// <summary>
        /// Runs on the library's thread. The browsing view model builds the count query for this
        /// album, PrefixFilter narrows it, and Count executes it against the library entities.
        /// </summary>
        protected int QueryCount(MediaLibrary mediaLibrary)
        {
            if (mediaLibrary == null)
            {
                throw new ArgumentNullException("mediaLibrary");
            }

            var tempManager = this.lazySmartAlbumBrowsingView.Value;
            var handle = mediaLibrary.Entities;
            return this.PrefixFilter(tempManager.BuildCountQuery(mediaLibrary, handle, this)).Count();
        }

        /// <summary>
        /// Timer tick handler. Stopping and clearing the timer first makes each timer fire only
        /// once and lets StartTimerForQueryCount schedule the next count. The count then runs on a
        /// pool thread through the library's own invoker and is skipped when the application is
        /// closing.
        /// </summary>
        protected void QueryItemCount(object sender, EventArgs e)
        {
            if (this.countTimer != null)
            {
                this.countTimer.Stop();
                this.countTimer = null;
            }

            SimpleTaskThreadPool.QueueUserWorkItem(() =>
            {
                MediaLibraries.LocalLibrary.BeginInvoke((MediaLibrary mediaLibrary) =>
                {
                    if (SimpleTaskThreadPool.IsApplicationClosing)
                    {
                        return;
                    }
                    int count = this.QueryCount(mediaLibrary);
                    this.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        // Only the recently added album caps its displayed count: 1200 matches
                        // show as 500, while the other albums show their full count.
                        if (count > FilesCount && SmartAlbumType == MovieSmartAlbumType.RecentlyAdded)
                        {
                            this.ItemCount = FilesCount;
                        }
                        else
                        {
                            this.ItemCount = count;
                        }
                    }));
                });
            });
        }

        /// <summary>
        /// Starts the timer for query count.
        /// </summary>
        /// <param name="tick">The tick.</param>
        public void StartTimerForQueryCount(double tick)
        {
            if (this.countTimer == null)
            {
                this.countTimer = new DispatcherTimer(TimeSpan.FromSeconds(tick), DispatcherPriority.Background, this.QueryItemCount, Dispatcher.CurrentDispatcher);
                this.countTimer.IsEnabled = false;
                this.countTimer.Start();
            }
        }

        protected void RefreshItems()
        {
            // Refreshing goes through the shared browsing view model, which rebuilds the album's
            // items.
            this.lazySmartAlbumBrowsingView.Value.RefreshSmartAlbum();
        }

        private void filterCollectionView_CurrentChanged(object sender, EventArgs e)
        {
            // Pushes the user's selection into FilterCurrentItem, whose subclass setters persist
            // it and refresh the items.
            this.FilterCurrentItem = this.filterCollectionView.CurrentItem;
        }

        /// <summary>
        /// The argument must be a boxed RecentlySmartAlbumGroupingMode, or the cast throws
        /// InvalidCastException. Today is midnight of the local date, so LastWeek yields midnight
        /// seven days earlier. Unlisted values fall back to midnight today.
        /// </summary>
        protected static DateTime GetRecentlyTime(object filteringMode)
        {
            RecentlySmartAlbumGroupingMode recently = (RecentlySmartAlbumGroupingMode)filteringMode;
            switch (recently)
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
                    return DateTime.Today;
            }
        }

        public abstract MovieSmartAlbumType SmartAlbumType { get; }
        public abstract string SidebarTitle { get; }
        public abstract string HeaderTitle { get; }
        public abstract ViewSetting ViewSetting { get; }
        public int ThumbnailSize
        {
            // An unset thumbnail size reads as 0. Subclasses fetch ViewSetting afresh on every
            // access, so both getter and setter go through that lookup each time.
            get { return (int)this.ViewSetting.ThumbnailSize.GetValueOrDefault(); }
            set { this.ViewSetting.ThumbnailSize = value; }
        }

        public MediaItemDisplayMode MediaItemDisplayMode
        {
            // An unset display mode reads as the enum's default value.
            get { return this.ViewSetting.MediaItemDisplayMode.GetValueOrDefault(); }
            set { this.ViewSetting.MediaItemDisplayMode = value; }
        }

        protected abstract Type FilterSourceType { get; }

        protected abstract object FilterCurrentItem { get; set; }

        public virtual void OnActivated()
        {
        }

        /// <summary>
        /// Built once, on first read, from the enum named by FilterSourceType. It is positioned at
        /// the persisted choice before CurrentChanged is hooked, so this initial move does not
        /// write back, save or refresh. A null FilterSourceType leaves the view null.
        /// </summary>
        public ICollectionView FilterCollectionView
        {
            get
            {
                if (this.FilterSourceType != null && this.filterCollectionView == null)
                {
                    this.filterCollectionView = CollectionViewExtensions.CreateViewFromEnum(this.FilterSourceType);
                    this.filterCollectionView.MoveCurrentTo(this.FilterCurrentItem);
                    this.filterCollectionView.CurrentChanged += this.filterCollectionView_CurrentChanged;
                }
                return this.filterCollectionView;
            }
        }

        public bool IsFilterEnabled
        {
            get { return this.isFilterEnabled; }
            set
            {
                // Notifies only on an actual change.
                if (this.isFilterEnabled != value)
                {
                    this.isFilterEnabled = value;
                    this.ReportPropertyChanged(() => this.IsFilterEnabled);
                }
            }
        }

        /// <summary>
        /// True once any count of 0 or more has been stored; the attribute names ItemCount as the
        /// property this one depends on.
        /// </summary>
        [ViewModelBase.PropertyDependency("ItemCount")]
        public bool IsItemCountInitialized
        {
            get { return this.ItemCount > UninitializedCount; }
        }

        /// <summary>
        /// Written on the dispatcher by QueryItemCount; it notifies only when the value changes.
        /// </summary>
        public long ItemCount
        {
            get { return this.itemCount; }
            set
            {
                if (this.itemCount != value)
                {
                    this.itemCount = value;
                    this.ReportPropertyChanged(() => this.ItemCount);
                }
            }
        }

        public bool IsItemPlaying { get; set; }

        public abstract GroupDescription GroupDescription { get; }
        public abstract Expression<Func<EpisodeItemViewModel, bool>> Filter { get; }
        public virtual MovieAndTVShowFilterModes CurrentFilterMode { get; set; }
        public virtual ItemSortMode CurrentSortMode { get; set; }
        /// <summary>
        /// Subclasses order newest first by the date their filter uses.
        /// </summary>
        public abstract IOrderedQueryable<LibraryItemViewModel> OrderQuery(IQueryable<LibraryItemViewModel> query);

        /// <summary>
        /// Removes the album from the browsing view model first, then synchronously on the library
        /// finds the first SmartAlbum row whose AlbumType equals this album's type as an int and
        /// whose MediaKindType is 3. The row is deleted and saved; when no row matches, nothing is
        /// deleted or saved.
        /// </summary>
        protected void DeleteSmartAlbum()
        {
            CompositionHelper.Default.Container.GetExportedValue<TVShowSmartAlbumBrowsingViewModel>().RemoveSmartAlbum(this);
            MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
               var userType = (int)this.SmartAlbumType;
                var smartAlbum = mediaLibrary.Entities.SmartAlbum.Where(album => album.AlbumType == userType && album.MediaKindType == 3L).OrderBy(album => album.AlbumType).Select(album => album).FirstOrDefault();
                if (smartAlbum != null)
                {
                    mediaLibrary.Entities.DeleteObject(smartAlbum);
                    mediaLibrary.Save(true);
                }
            }, DispatcherPriority.Normal);
        }

        public ICommand DeleteSmartAlbumCommand
        {
            get
            {
                // A new command is built on each read. It asks for confirmation with the album's
                // title; a No answer returns before anything is removed, and any other answer
                // deletes.
                return new GenericCommand()
                {
                    ExecuteCallback = (a) =>
                    {
                        if (Elnolin.Sdk.Dialogs.UXMessageBox.Show(string.Format(CultureInfo.CurrentCulture, (string)Elnolin.Resources.Strings.IDS_WATCHLIST_PERMANENTLY_DELETE_PROMPT, (string)this.SidebarTitle), Elnolin.Sdk.Resources.Strings.IDS_DELETE_WATCHLIST, MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            return;
                        }

                        this.DeleteSmartAlbum();
                    }
                };
            }
        }
    }

    /// <summary>
    /// Lists episodes imported on or after the cutoff chosen in settings, newest import first, with
    /// the displayed count capped at 500.
    /// </summary>
    public class TVShowRecentlyAddedAlbumViewModel : TVShowSmartAlbumViewModel
    {
        public TVShowRecentlyAddedAlbumViewModel()
        {
            // The first count is delayed two seconds; the other albums use three and four.
            this.StartTimerForQueryCount(2);
        }

        public override MovieSmartAlbumType SmartAlbumType { get { return MovieSmartAlbumType.RecentlyAdded; } }
        public override string SidebarTitle { get { return Strings.IDS_SMART_ALBUM_RECENTLY_ADDED_TITLE; } }
        public override string HeaderTitle { get { return Strings.IDS_SMART_ALBUM_RECENTLY_ADDED_TITLE; } }
        public override ViewSetting ViewSetting { get { return KwikViewHelper.Value.GetSettingDefaultDetail("Main.MovieSmartRecentlyAddedView"); } }
        protected override Type FilterSourceType { get { return typeof(RecentlySmartAlbumGroupingMode); } }

        protected override object FilterCurrentItem
        {
            get
            {
                return Elnolin.Properties.Settings.Default.MovieSmartAlbumRecentlyAdded;
            }
            set
            {
                // Every assignment persists the choice and refreshes the items, even when the
                // value is unchanged.
                Elnolin.Properties.Settings.Default.MovieSmartAlbumRecentlyAdded = (RecentlySmartAlbumGroupingMode)value;
                Properties.Settings.Default.Save();
                this.RefreshItems();
            }
        }

        public override Expression<Func<EpisodeItemViewModel, bool>> Filter
        {
            get
            {
                // The cutoff is computed when the getter runs and captured in the expression, so a
                // query built from it keeps that cutoff.
                var filteringTime = GetRecentlyTime(FilterCurrentItem);
                return item => item.ItemImportTime >= filteringTime;
            }
        }

        public override GroupDescription GroupDescription { get { return new ItemImportTimeGroupDescription(); } }

        protected override IQueryable<EpisodeItemViewModel> PrefixFilter(IQueryable<EpisodeItemViewModel> queryable)
        {
            // Counts use the same import-time cutoff as Filter, so the sidebar count matches the
            // listed items.
            var filteringTime = GetRecentlyTime(FilterCurrentItem);
            return queryable.Where(f => f.ItemImportTime >= filteringTime);
        }

        public override MovieAndTVShowFilterModes CurrentFilterMode
        {
            get
            {
                return Elnolin.Properties.Settings.Default.TVShowRecentlyAddedFilterMode;
            }
            set
            {
                Elnolin.Properties.Settings.Default.TVShowRecentlyAddedFilterMode = value;
                // Each change is saved to the settings file immediately.
                Elnolin.Properties.Settings.Default.Save();
            }
        }

        public override ItemSortMode CurrentSortMode
        {
            get
            {
                // Falls back to DateCreated when no sort mode is stored under this view key.
                return SortingHelper.GetDefaultSortMode(KwikViewHelper.Value, "Main.TVShowSmartRecentlyAddedView", ItemSortMode.DateCreated);
            }
            set
            {
                SortingHelper.SaveDefaultSortMode(value, KwikViewHelper.Value, "Main.TVShowSmartRecentlyAddedView");
            }
        }

        public override IOrderedQueryable<LibraryItemViewModel> OrderQuery(IQueryable<LibraryItemViewModel> query)
        {
            return query.OrderByDescending(item => item.ItemImportTime);
        }

        public override ICommand ViewAllFilesCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = a =>
                    {
                        // Setting the flag makes ChangeShowAllState return -1, so the refresh
                        // loads every match instead of the first 500.
                        this.IsShowAllFiles = true;
                        base.RefreshItems();
                    }
                };
            }
        }
    }

    /// <summary>
    /// Lists episodes last played on or after the cutoff chosen in settings, most recently played
    /// first.
    /// </summary>
    public class TVShowRecentlyViewedAlbumViewModel : TVShowSmartAlbumViewModel
    {
        public TVShowRecentlyViewedAlbumViewModel()
        {
            this.StartTimerForQueryCount(3);
        }

        public override MovieSmartAlbumType SmartAlbumType { get { return MovieSmartAlbumType.RecentlyWatched; } }
        public override string SidebarTitle { get { return Strings.IDS_SMART_ALBUM_RECENTLY_WATCHED; } }
        public override string HeaderTitle { get { return Strings.IDS_SMART_ALBUM_RECENTLY_WATCHED; } }
        public override ViewSetting ViewSetting
        {
            get { return KwikViewHelper.Value.GetSettingDefaultDetail("Main.MovieSmartRecentlyModifiedView"); }
        }
        protected override Type FilterSourceType { get { return typeof(RecentlySmartAlbumGroupingMode); } }

        protected override object FilterCurrentItem
        {
            get
            {
                return Elnolin.Properties.Settings.Default.MovieSmartAlbumRecentlyModified;
            }
            set
            {
                Elnolin.Properties.Settings.Default.MovieSmartAlbumRecentlyModified = (RecentlySmartAlbumGroupingMode)value;
                Properties.Settings.Default.Save();
                this.RefreshItems();
            }
        }

        public override Expression<Func<EpisodeItemViewModel, bool>> Filter
        {
            get
            {
                var filteringTime = GetRecentlyTime(FilterCurrentItem);
                // The cutoff is captured when the getter runs, as in the recently added album.
                return item => item.LastPlayedTime >= filteringTime;
            }
        }

        protected override IQueryable<EpisodeItemViewModel> PrefixFilter(IQueryable<EpisodeItemViewModel> queryable)
        {
            var filteringTime = GetRecentlyTime(FilterCurrentItem);
            // Counts apply the same last-played cutoff as Filter.
            return queryable.Where(f => f.LastPlayedTime >= filteringTime);
        }

        public override GroupDescription GroupDescription { get { return new LastPlayedTimeGroupDescription(); } }

        public override MovieAndTVShowFilterModes CurrentFilterMode
        {
            get
            {
                return Elnolin.Properties.Settings.Default.TVShowRecentlyModifiedFilterMode;
            }
            set
            {
                Elnolin.Properties.Settings.Default.TVShowRecentlyModifiedFilterMode = value;
                Elnolin.Properties.Settings.Default.Save();
            }
        }

        public override ItemSortMode CurrentSortMode
        {
            get
            {
                return SortingHelper.GetDefaultSortMode(KwikViewHelper.Value, "Main.TVShowSmartRecentlyModifiedView", ItemSortMode.DateCreated);
            }
            set
            {
                // Saved under this view's key, separately from the other albums.
                SortingHelper.SaveDefaultSortMode(value, KwikViewHelper.Value, "Main.TVShowSmartRecentlyModifiedView");
            }
        }

        public override IOrderedQueryable<LibraryItemViewModel> OrderQuery(IQueryable<LibraryItemViewModel> query)
        {
            return query.OrderByDescending(item => item.LastPlayedTime);
        }
    }

    /// <summary>
    /// Lists episodes whose release date passes the store-side LaterThan test against a cutoff
    /// months or years back.
    /// </summary>
    public class TVShowLatelyReleasedAlbumViewModel : TVShowSmartAlbumViewModel
    {
        /// <summary>
        /// Years are approximated as 365 days and months as 30, so LastYear is 365 days before
        /// today regardless of leap years.
        /// </summary>
        private static readonly TimeSpan Last2Years = TimeSpan.FromDays(-365 * 2);
        private static readonly TimeSpan LastYear = TimeSpan.FromDays(-365);
        private static readonly TimeSpan Last6Months = TimeSpan.FromDays(-180);
        private static readonly TimeSpan Last2Months = TimeSpan.FromDays(-60);
        private static readonly TimeSpan LastMonth = TimeSpan.FromDays(-30);

        public TVShowLatelyReleasedAlbumViewModel()
        {
            this.StartTimerForQueryCount(4);
        }

        /// <summary>
        /// Hides the base method inside this class and reads RecentlyMovieSmartAlbumFilter values;
        /// a value of another type throws InvalidCastException. Unlisted values fall back to
        /// midnight today.
        /// </summary>
        private static DateTime GetRecentlyTime(object filteringMode)
        {
            RecentlyMovieSmartAlbumFilter recently = (RecentlyMovieSmartAlbumFilter)filteringMode;
            switch (recently)
            {
                case RecentlyMovieSmartAlbumFilter.Last2Years:
                    return DateTime.Today.Add(Last2Years);
                case RecentlyMovieSmartAlbumFilter.LastYear:
                    return DateTime.Today.Add(LastYear);
                case RecentlyMovieSmartAlbumFilter.Last6Months:
                    return DateTime.Today.Add(Last6Months);
                case RecentlyMovieSmartAlbumFilter.Last2Months:
                    return DateTime.Today.Add(Last2Months);
                case RecentlyMovieSmartAlbumFilter.LastMonth:
                    return DateTime.Today.Add(LastMonth);
                default:
                    return DateTime.Today;
            }
        }

        // This function is for linq query, do not use directly.
        [DbFunction("Model.Store", "LaterThan")]
        public static bool LaterThan(string dateReleased, DateTime startDate)
        {
            // Entity Framework translates calls to this method inside a query into the store
            // function named in the attribute, where the string release date is compared with the
            // cutoff. Evaluating it in memory always throws.
            throw new NotSupportedException("Direct calls are not supported.");
        }

        public override MovieSmartAlbumType SmartAlbumType { get { return MovieSmartAlbumType.RecentlyReleased; } }
        public override string SidebarTitle { get { return Strings.IDS_SMART_ALBUM_LAST_RELEASED; } }
        public override string HeaderTitle { get { return Strings.IDS_SMART_ALBUM_LAST_RELEASED; } }
        public override ViewSetting ViewSetting { get { return KwikViewHelper.Value.GetSettingDefaultDetail("Main.MovieSmartRecentlyReleasedView"); } }
        protected override Type FilterSourceType { get { return typeof(RecentlyMovieSmartAlbumFilter); } }

        protected override object FilterCurrentItem
        {
            get
            {
                return Elnolin.Properties.Settings.Default.MovieSmartAlbumLastReleased;
            }
            set
            {
                // The guard makes re-selecting the current choice a no-op, so no save or refresh
                // happens.
                if (Elnolin.Properties.Settings.Default.MovieSmartAlbumLastReleased != (RecentlyMovieSmartAlbumFilter)value)
                {
                    Elnolin.Properties.Settings.Default.MovieSmartAlbumLastReleased = (RecentlyMovieSmartAlbumFilter)value;
                    Elnolin.Properties.Settings.Default.Save();

                    this.RefreshItems();
                }
            }
        }

        public override Expression<Func<EpisodeItemViewModel, bool>> Filter
        {
            get
            {
                var filteringTime = GetRecentlyTime(FilterCurrentItem);
                // Usable only in queries that Entity Framework translates, because LaterThan
                // throws when evaluated in memory.
                return item => LaterThan(item.DateReleased, filteringTime);
            }
        }

        protected override IQueryable<EpisodeItemViewModel> PrefixFilter(IQueryable<EpisodeItemViewModel> queryable)
        {
            var filteringTime = GetRecentlyTime(FilterCurrentItem);
            // Counts apply the same release-date test as Filter, in the store.
            return queryable.Where(f => LaterThan(f.DateReleased, filteringTime));
        }

        /// <summary>
        /// Grouping uses last-played time, matching OrderQuery below.
        /// </summary>
        public override GroupDescription GroupDescription { get { return new LastPlayedTimeGroupDescription(); } }

        public override MovieAndTVShowFilterModes CurrentFilterMode
        {
            get
            {
                return Elnolin.Properties.Settings.Default.TVShowLatelyReleasedFilterMode;
            }
            set
            {
                Elnolin.Properties.Settings.Default.TVShowLatelyReleasedFilterMode = value;
                Elnolin.Properties.Settings.Default.Save();
            }
        }

        public override ItemSortMode CurrentSortMode
        {
            get
            {
                // Falls back to DateCreated when no sort mode is stored under this view key.
                return SortingHelper.GetDefaultSortMode(KwikViewHelper.Value, "Main.TVShowSmartRecentlyReleasedView", ItemSortMode.DateCreated);
            }
            set
            {
                SortingHelper.SaveDefaultSortMode(value, KwikViewHelper.Value, "Main.TVShowSmartRecentlyReleasedView");
            }
        }

        public override IOrderedQueryable<LibraryItemViewModel> OrderQuery(IQueryable<LibraryItemViewModel> query)
        {
            // Orders by last-played time, most recent first.
            return query.OrderByDescending(item => item.LastPlayedTime);
        }
    }
}
