/*
 * Lists movies released within a chosen recent window as a smart album. The window choice is kept
 * in application settings, and changing it saves the new choice and reloads the items.
 * GetRecentlyTime turns that choice into a cutoff date. Filter and PrefixFilter both pass that
 * cutoff to the store-mapped LaterThan function, so the comparison runs in the database query.
 * Results are grouped and ordered by last played time.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Data.Entity;
using System.Linq;
using Elnolin.Helper;
using Elnolin.Properties;
using Elnolin.Resources;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

#endregion // Using directives

namespace Elnolin.ViewModels
{
	public class MovieLatelyReleasedAlbumViewModel : MovieSmartAlbumViewModel
	{
		#region Construction/Destruction

		public MovieLatelyReleasedAlbumViewModel()
		{
			StartTimerForQueryCount(4);
		}

		#endregion // Construction/Destruction

		#region methods

		/// <summary>
		/// Converts the stored filter choice into a cutoff date counted back from midnight today,
		/// using the negative spans declared at the end of the class. For example, Last6Months
		/// gives today minus 180 days. Any unlisted value returns today itself.
		/// </summary>
		private static DateTime GetRecentlyTime(object filteringMode)
		{
			var selectedTime = (RecentlyMovieSmartAlbumFilter)filteringMode;
			switch (selectedTime)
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

		#endregion

		#region Overrides of MovieSmartAlbumViewModel

		public override MovieSmartAlbumType SmartAlbumType => MovieSmartAlbumType.RecentlyReleased;

		public override string SidebarTitle => Strings.IDS_SMART_ALBUM_LAST_RELEASED;

		public override string HeaderTitle => Strings.IDS_SMART_ALBUM_LAST_RELEASED;

		public override ViewSetting ViewSetting => KwikViewHelper.Value.GetSettingDefaultDetail("Main.MovieSmartRecentlyReleasedView");

		protected override Type FilterSourceType => typeof(RecentlyMovieSmartAlbumFilter);

		/// <summary>
		/// The setter returns early when the choice is unchanged, so there is no redundant save or
		/// reload. Otherwise it persists the new choice before RefreshItems runs, so the rebuilt
		/// query reads the new cutoff.
		/// </summary>
		protected override object FilterCurrentItem
		{
			get => Settings.Default.MovieSmartAlbumLastReleased;
			set
			{
				if (Settings.Default.MovieSmartAlbumLastReleased == (RecentlyMovieSmartAlbumFilter)value)
				{
					return;
				}
				Settings.Default.MovieSmartAlbumLastReleased = (RecentlyMovieSmartAlbumFilter)value;
				Settings.Default.Save();
				RefreshItems();
			}
		}

		/// <summary>
		/// Maps to the store function LaterThan, so this method only works inside LINQ-to-Entities
		/// expressions. Calling it directly in memory throws.
		/// </summary>
		[DbFunction("Model.Store" , "LaterThan")]
		public static bool LaterThan(string dateReleased, DateTime startDate)
		{
			throw new NotSupportedException("Direct calls are not supported.");
		}

		public override System.Linq.Expressions.Expression<Func<MovieItemViewModel, bool>> Filter
		{
			get
			{
				// The cutoff is computed once, when this property is read, and captured as a
				// constant in the expression. An expression kept from earlier still uses its old
				// date.
				var filteringTime = GetRecentlyTime(FilterCurrentItem);
				return item => LaterThan(item.DateReleased, filteringTime);
			}
		}

		protected override IQueryable<MovieItemViewModel> PrefixFilter(IQueryable<MovieItemViewModel> queryable)
		{
			var filteringTime = GetRecentlyTime(FilterCurrentItem);
			return queryable.Where(f => LaterThan(f.DateReleased, filteringTime));
		}

		public override GroupDescription GroupDescription => new LastPlayedTimeGroupDescription();

		public override MovieAndTVShowFilterModes CurrentFilterMode
		{
			get => Settings.Default.MovieLatelyReleasedFilterMode;
		    set
			{
				Settings.Default.MovieLatelyReleasedFilterMode = value;
				Settings.Default.Save();
			}
		}

		public override ItemSortMode CurrentSortMode
		{
			get => SortingHelper.GetDefaultSortMode(KwikViewHelper.Value, "Main.MovieSmartRecentlyReleasedView", ItemSortMode.DateReleased);
		    set => SortingHelper.SaveDefaultSortMode(value, KwikViewHelper.Value, "Main.MovieSmartRecentlyReleasedView");
		}

		/// <summary>
		/// Orders by LastPlayedTime, newest first, which matches the last-played grouping above.
		/// </summary>
		public override IOrderedQueryable<LibraryItemViewModel> OrderQuery(IQueryable<LibraryItemViewModel> query)
			=> query.OrderByDescending(item => item.LastPlayedTime);
		#endregion

		/// <summary>
		/// The spans are negative so that adding them to today moves backwards in time. A month is
		/// approximated as 30 days and a year as 365.
		/// </summary>
		private static readonly TimeSpan Last2Years = TimeSpan.FromDays(-2*365);
		private static readonly TimeSpan LastYear = TimeSpan.FromDays(-1*365);
		private static readonly TimeSpan Last6Months = TimeSpan.FromDays(-6*30);
		private static readonly TimeSpan Last2Months = TimeSpan.FromDays(-2*30);
		private static readonly TimeSpan LastMonth = TimeSpan.FromDays(-1*30);
	}
}
