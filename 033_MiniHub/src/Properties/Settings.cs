/*
 * Keeps the browser's per-user preferences in the .NET application settings store. Each property
 * reads and writes an entry of ApplicationSettingsBase by name, and on first read the string
 * default in DefaultSettingValue is converted to the property's type. One synchronized instance,
 * reached through Default, is shared by the whole program. Initialize and OnExit both end in Save,
 * which writes the user-scoped values. Changes made between them are kept only if OnExit runs or
 * Save is called somewhere else.
 */
using System.Configuration;
using Elnolin.Sdk.ViewModels;
using MiniHub.ViewModels;

namespace MiniHub.Properties
{
    /// <summary>
    /// The browser's user settings (grouping, scroll bar, smart album filters, first-visit flags,
    /// analytics).
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that access from several threads goes through one
        /// lock. The cast is needed because Synchronized returns SettingsBase.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        /// <summary>
        /// Called once at start: counts the session for the analytics (GASessionCount).
        /// </summary>
        public void Initialize()
        {
            // The count is saved right away rather than at exit, so it persists even when OnExit
            // is never reached. On a first run the default "0" becomes 1 and is written at once.
            GASessionCount++;
            Save();
        }

        /// <summary>
        /// Called at exit: keeps what changed during the session.
        /// </summary>
        public void OnExit()
        {
            Save();
        }

        /// <summary>
        /// Every indexer key repeats its property's name exactly, because ApplicationSettingsBase
        /// looks up the setting by property name. Renaming one without the other makes the lookup
        /// fail with SettingsPropertyNotFoundException.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string GAClientId
        {
            get { return (string)this["GAClientId"]; }
            set { this["GAClientId"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int GASessionCount
        {
            get { return (int)this["GASessionCount"]; }
            set { this["GASessionCount"] = value; }
        }

        /// <summary>
        /// A fresh profile starts with day grouping on. Sorting the timeline in ascending order
        /// starts off, as the False default below shows.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ImageVideoBrowsingViewModel_IsDayGrouping
        {
            get { return (bool)this["ImageVideoBrowsingViewModel_IsDayGrouping"]; }
            set { this["ImageVideoBrowsingViewModel_IsDayGrouping"] = value; }
        }

        /// <summary>
        /// The two first-visit flags start True for every new profile. Nothing in this class sets
        /// them back; that is left to their readers.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsFirstIntoMovie
        {
            get { return (bool)this["IsFirstIntoMovie"]; }
            set { this["IsFirstIntoMovie"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsFirstIntoTVShow
        {
            get { return (bool)this["IsFirstIntoTVShow"]; }
            set { this["IsFirstIntoTVShow"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsTimelineSortAscending
        {
            get { return (bool)this["IsTimelineSortAscending"]; }
            set { this["IsTimelineSortAscending"] = value; }
        }

        /// <summary>
        /// For enum-typed settings the default string is parsed by the enum's converter. "Direct"
        /// must therefore stay the name of a ScrollBarMode member, or reading the property fails.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Direct")]
        public ScrollBarMode ScrollBarMode
        {
            get { return (ScrollBarMode)this["ScrollBarMode"]; }
            set { this["ScrollBarMode"] = value; }
        }

        /// <summary>
        /// Each group of smart albums has its own rated-stars and star-level pair, defaulting to 5
        /// and Higher: the plain one, photo, movie and TV show. The groups are stored separately,
        /// so changing one leaves the others as they are.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("5")]
        public int SmartAlbumRatedStars
        {
            get { return (int)this["SmartAlbumRatedStars"]; }
            set { this["SmartAlbumRatedStars"] = value; }
        }

        /// <summary>
        /// Every recently-added, recently-modified and recently-viewed grouping in this class
        /// defaults to Today.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Today")]
        public RecentlySmartAlbumGroupingMode SmartAlbumRecentlyAdded
        {
            get { return (RecentlySmartAlbumGroupingMode)this["SmartAlbumRecentlyAdded"]; }
            set { this["SmartAlbumRecentlyAdded"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Today")]
        public RecentlySmartAlbumGroupingMode SmartAlbumRecentlyModified
        {
            get { return (RecentlySmartAlbumGroupingMode)this["SmartAlbumRecentlyModified"]; }
            set { this["SmartAlbumRecentlyModified"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Higher")]
        public SmartAlbumStarLevel SmartAlbumStarLevel
        {
            get { return (SmartAlbumStarLevel)this["SmartAlbumStarLevel"]; }
            set { this["SmartAlbumStarLevel"] = value; }
        }

        /// <summary>
        /// Only the movie group has a lately-released filter; its default is LastMonth.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("LastMonth")]
        public RecentlyMovieSmartAlbumFilter SmartMovieAlbumLatelyReleased
        {
            get { return (RecentlyMovieSmartAlbumFilter)this["SmartMovieAlbumLatelyReleased"]; }
            set { this["SmartMovieAlbumLatelyReleased"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("5")]
        public int SmartMovieAlbumRatedStars
        {
            get { return (int)this["SmartMovieAlbumRatedStars"]; }
            set { this["SmartMovieAlbumRatedStars"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Today")]
        public RecentlySmartAlbumGroupingMode SmartMovieAlbumRecentlyAdded
        {
            get { return (RecentlySmartAlbumGroupingMode)this["SmartMovieAlbumRecentlyAdded"]; }
            set { this["SmartMovieAlbumRecentlyAdded"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Today")]
        public RecentlySmartAlbumGroupingMode SmartMovieAlbumRecentlyViewed
        {
            get { return (RecentlySmartAlbumGroupingMode)this["SmartMovieAlbumRecentlyViewed"]; }
            set { this["SmartMovieAlbumRecentlyViewed"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Higher")]
        public SmartAlbumStarLevel SmartMovieAlbumStarLevel
        {
            get { return (SmartAlbumStarLevel)this["SmartMovieAlbumStarLevel"]; }
            set { this["SmartMovieAlbumStarLevel"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("5")]
        public int SmartPhotoAlbumRatedStars
        {
            get { return (int)this["SmartPhotoAlbumRatedStars"]; }
            set { this["SmartPhotoAlbumRatedStars"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Today")]
        public RecentlySmartAlbumGroupingMode SmartPhotoAlbumRecentlyAdded
        {
            get { return (RecentlySmartAlbumGroupingMode)this["SmartPhotoAlbumRecentlyAdded"]; }
            set { this["SmartPhotoAlbumRecentlyAdded"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Today")]
        public RecentlySmartAlbumGroupingMode SmartPhotoAlbumRecentlyModified
        {
            get { return (RecentlySmartAlbumGroupingMode)this["SmartPhotoAlbumRecentlyModified"]; }
            set { this["SmartPhotoAlbumRecentlyModified"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Higher")]
        public SmartAlbumStarLevel SmartPhotoAlbumStarLevel
        {
            get { return (SmartAlbumStarLevel)this["SmartPhotoAlbumStarLevel"]; }
            set { this["SmartPhotoAlbumStarLevel"] = value; }
        }

        /// <summary>
        /// The TV show group keeps only stars and star level, with no recently-based settings.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("5")]
        public int SmartTVShowAlbumRatedStars
        {
            get { return (int)this["SmartTVShowAlbumRatedStars"]; }
            set { this["SmartTVShowAlbumRatedStars"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Higher")]
        public SmartAlbumStarLevel SmartTVShowAlbumStarLevel
        {
            get { return (SmartAlbumStarLevel)this["SmartTVShowAlbumStarLevel"]; }
            set { this["SmartTVShowAlbumStarLevel"] = value; }
        }
    }
}
