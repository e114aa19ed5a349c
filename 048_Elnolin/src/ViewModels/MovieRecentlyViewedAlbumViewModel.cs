/*
 * Defines the smart album that lists movies by when they were last played. It filters and orders
 * on LastPlayedTime against a cutoff taken from the saved grouping mode. Its settings are stored
 * under "RecentlyModified" setting names and the "Main.MovieSmartRecentlyModifiedView" key. It
 * keeps the base no-op ViewAllFilesCommand. Because its type is RecentlyWatched, the base count
 * logic reports the full match count with no cap.
 */
using Ellemex.Library.Helper;
using Elnolin.Helper;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace Elnolin.ViewModels
{
    public class MovieRecentlyViewedAlbumViewModel : MovieSmartAlbumViewModel
    {
        public MovieRecentlyViewedAlbumViewModel()
            : base()
        {
            // A 3-second delay is used here, against 2 seconds for the recently added album. This
            // only applies when no library event has already started the shared count timer.
            StartTimerForQueryCount(3);
        }

        public override MovieSmartAlbumType SmartAlbumType
        {
            get
            {
                return MovieSmartAlbumType.RecentlyWatched;
            }
        }

        public override string SidebarTitle
        {
            get
            {
                return Strings.IDS_SMART_ALBUM_RECENTLY_WATCHED;
            }
        }

        public override string HeaderTitle
        {
            get
            {
                return Strings.IDS_SMART_ALBUM_RECENTLY_WATCHED;
            }
        }

        public override ViewSetting ViewSetting
        {
            get
            {
                return KwikViewHelper.Value.GetSettingDefaultDetail("Main.MovieSmartRecentlyModifiedView");
            }
        }

        protected override Type FilterSourceType
        {
            get
            {
                return typeof(RecentlySmartAlbumGroupingMode);
            }
        }

        protected override object FilterCurrentItem
        {
            get
            {
                return Properties.Settings.Default.MovieSmartAlbumRecentlyModified;
            }
            set
            {
                // The setting has to hold a RecentlySmartAlbumGroupingMode. A boxed value of any
                // other type throws on this cast before anything is saved.
                Properties.Settings.Default.MovieSmartAlbumRecentlyModified = (RecentlySmartAlbumGroupingMode)value;
                Properties.Settings.Default.Save();
                // The refresh runs after Save, so the rebuild picks up the new cutoff through
                // Filter.
                RefreshItems();
            }
        }

        public override Expression<Func<MovieItemViewModel, bool>> Filter
        {
            get
            {
                DateTime filteringTime = GetRecentlyTime(FilterCurrentItem);
                // The cutoff is fixed when the getter runs. With Yesterday it is midnight one day
                // before today, so anything played from then onward is included.
                return item => (item.LastPlayedTime >= filteringTime);
            }
        }

        protected override IQueryable<MovieItemViewModel> PrefixFilter(IQueryable<MovieItemViewModel> queryable)
        {
            DateTime filteringTime = GetRecentlyTime(FilterCurrentItem);
            // This overrides the base RawFileName check entirely. The count is then limited only
            // by last-played time, on top of whatever BuildCountQuery applies.
            return queryable.Where(f => (f.LastPlayedTime >= filteringTime));
        }
        public override GroupDescription GroupDescription
        {
            get
            {
                return new LastPlayedTimeGroupDescription();
            }
        }
        public override MovieAndTVShowFilterModes CurrentFilterMode
        {
            get
            {
                return Properties.Settings.Default.MovieRecentlyModifiedFilterMode;
            }
            set
            {
                Properties.Settings.Default.MovieRecentlyModifiedFilterMode = value;
                Properties.Settings.Default.Save();
            }
        }

        public override ItemSortMode CurrentSortMode
        {
            get
            {
                // The default sort is used when nothing has been saved under this view key. Reads
                // and writes share the same key.
                return SortingHelper.GetDefaultSortMode(KwikViewHelper.Value, "Main.MovieSmartRecentlyModifiedView", ItemSortMode.MovieDefaultSort);
            }
            set
            {
                SortingHelper.SaveDefaultSortMode(value, KwikViewHelper.Value, "Main.MovieSmartRecentlyModifiedView");
            }
        }

        public override IOrderedQueryable<LibraryItemViewModel> OrderQuery(IQueryable<LibraryItemViewModel> query)
        {
            // Most recently played items come first. Items with earlier LastPlayedTime values fall
            // to the end.
            return query.OrderByDescending(item => item.LastPlayedTime);
        }

    }
}
