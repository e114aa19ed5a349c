/*
 * Defines the smart album that lists movies by import time. It keeps only items whose
 * ItemImportTime is at or after a cutoff computed from the saved grouping mode, and shows the
 * newest imports first. The grouping mode and the filter mode are stored in application settings.
 * Sorting and view settings are stored under the "Main.MovieSmartRecentlyAddedView" key. Changing
 * the grouping mode saves it and asks the shared browsing view model to rebuild the list. The
 * album also exposes a command that lifts the display cap that the base class applies to this
 * album type.
 */
using Ellemex.Library;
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
using System.Windows.Input;

namespace Elnolin.ViewModels
{
    public class MovieRecentlyAddedAlbumViewModel : MovieSmartAlbumViewModel
    {
        public MovieRecentlyAddedAlbumViewModel()
            : base()
        {
            // The base constructor has already subscribed to library events, so this only creates
            // the count timer if none of those events has created one. A timer that is already
            // pending keeps its own interval.
            StartTimerForQueryCount(2);
        }

        public override MovieSmartAlbumType SmartAlbumType
        {
            get
            {
                return MovieSmartAlbumType.RecentlyAdded;
            }
        }

        public override string SidebarTitle
        {
            get
            {
                return Strings.IDS_SMART_ALBUM_RECENTLY_ADDED_TITLE;
            }
        }

        public override string HeaderTitle
        {
            get
            {
                return Strings.IDS_SMART_ALBUM_RECENTLY_ADDED_TITLE;
            }
        }

        public override ViewSetting ViewSetting
        {
            get
            {
                // This key is the same one that CurrentSortMode reads and writes, so view and sort
                // settings for this album are kept together.
                return KwikViewHelper.Value.GetSettingDefaultDetail("Main.MovieSmartRecentlyAddedView");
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
                return Properties.Settings.Default.MovieSmartAlbumRecentlyAdded;
            }
            set
            {
                // Unboxing to RecentlySmartAlbumGroupingMode means that any value of another type
                // throws here. The base class only assigns items taken from the enum-backed filter
                // view.
                Properties.Settings.Default.MovieSmartAlbumRecentlyAdded = (RecentlySmartAlbumGroupingMode)value;
                Properties.Settings.Default.Save();
                // The setting is saved before the refresh, so the rebuilt list and the Filter
                // getter both read the new mode.
                RefreshItems();
            }
        }

        public override Expression<Func<MovieItemViewModel, bool>> Filter
        {
            get
            {
                // The cutoff is recomputed on every read and captured in the expression. For
                // example, with LastWeek it is midnight seven days before today, and an item
                // imported at that exact instant still passes because of >=.
                DateTime filteringTime = GetRecentlyTime(FilterCurrentItem);
                return item => (item.ItemImportTime >= filteringTime);
            }
        }

        public override GroupDescription GroupDescription
        {
            get
            {
                return new ItemImportTimeGroupDescription();
            }
        }

        protected override IQueryable<MovieItemViewModel> PrefixFilter(IQueryable<MovieItemViewModel> queryable)
        {
            DateTime filteringTime = GetRecentlyTime(FilterCurrentItem);
            // This replaces the base PrefixFilter instead of adding to it, so the RawFileName
            // length check is not applied to the count query of this album.
            return queryable.Where(f => (f.ItemImportTime >= filteringTime));
        }

        public override MovieAndTVShowFilterModes CurrentFilterMode
        {
            get
            {
                return Properties.Settings.Default.MovieRecentlyAddedFilterMode;
            }
            set
            {
                Properties.Settings.Default.MovieRecentlyAddedFilterMode = value;
                Properties.Settings.Default.Save();
            }
        }

        public override ItemSortMode CurrentSortMode
        {
            get
            {
                return SortingHelper.GetDefaultSortMode(KwikViewHelper.Value, "Main.MovieSmartRecentlyAddedView", ItemSortMode.MovieDefaultSort);
            }
            set
            {
                SortingHelper.SaveDefaultSortMode(value, KwikViewHelper.Value, "Main.MovieSmartRecentlyAddedView");
            }
        }
        public override IOrderedQueryable<LibraryItemViewModel> OrderQuery(IQueryable<LibraryItemViewModel> query)
        {
            // Newest imports come first, so when the base class caps the display at FilesCount
            // items, those shown are the most recent.
            return query.OrderByDescending(item => item.ItemImportTime);
        }

        public override ICommand ViewAllFilesCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = delegate (object a)
                    {
                        return true;
                    },
                    ExecuteCallback = delegate (object a)
                    {
                        // After this flag is set, ChangeShowAllState always returns -1 and hides
                        // the "more than" text, so the refresh that follows loads everything.
                        IsShowAllFiles = true;
                        RefreshItems();
                    }
                };
            }
        }
    }
}
