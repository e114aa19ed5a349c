using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The album of the movies the user marked, by name.
    /// </summary>
    public class MovieMarkedAlbumViewModel : MovieSmartAlbumViewModel
    {
        // No setting holds the filter mode of this album: it lasts for the session.
        private MovieAndTVShowFilterModes currentFilterMode;

        public MovieMarkedAlbumViewModel()
            : base()
        {
            // The other default albums start their counts after 2 to 4 seconds; this one after 1.
            StartTimerForQueryCount(1);
        }

        public override MovieSmartAlbumType SmartAlbumType
        {
            get { return MovieSmartAlbumType.Marked; }
        }

        public override string SidebarTitle
        {
            get { return Elnolin.Sdk.Resources.Strings.IDS_MARKED; }
        }

        public override string HeaderTitle
        {
            get { return Elnolin.Sdk.Resources.Strings.IDS_MARKED; }
        }

        public override ViewSetting ViewSetting
        {
            get { return KwikViewHelper.Value.GetSettingDefaultDetail("Main.MovieSmartMarkedView"); }
        }

        /// <summary>
        /// The marked album has no time window to choose.
        /// </summary>
        protected override Type FilterSourceType
        {
            get { return null; }
        }

        protected override object FilterCurrentItem
        {
            get { return null; }
            set { }
        }

        public override Expression<Func<MovieItemViewModel, bool>> Filter
        {
            get { return item => item.IsMarked; }
        }

        public override GroupDescription GroupDescription
        {
            get { return null; }
        }

        public override MovieAndTVShowFilterModes CurrentFilterMode
        {
            get { return currentFilterMode; }
            set { currentFilterMode = value; }
        }

        public override ItemSortMode CurrentSortMode
        {
            get { return SortingHelper.GetDefaultSortMode(KwikViewHelper.Value, "Main.MovieSmartMarkedView", ItemSortMode.Title); }
            set { SortingHelper.SaveDefaultSortMode(value, KwikViewHelper.Value, "Main.MovieSmartMarkedView"); }
        }

        public override IOrderedQueryable<LibraryItemViewModel> OrderQuery(IQueryable<LibraryItemViewModel> query)
        {
            return query.OrderBy(item => item.Title);
        }
    }
}
