namespace Elnolin
{
    /// <summary>
    /// The hub's view modes that its code names as constants (the view models, views and taskbars
    /// are exported under these strings). "MainViewMode.Undefined" is the sidebar's "no view".
    /// </summary>
    public class MainViewMode
    {
        public const string Undefined = "MainViewMode.Undefined";

        public const string BackItUpBrowsing = "MainViewMode.BackItUpBrowsing";

        public const string BackItUpRecentlyAddedBrowsing = "MainViewMode.BackItUpRecentlyAddedBrowsing";

        public const string BackItUpRecentlyAddedImageAndVideoBrowsing = "MainViewMode.BackItUpRecentlyAddedImageAndVideoBrowsing";

        public const string BackItUpRecentlyAddedMusicBrowsing = "MainViewMode.BackItUpRecentlyAddedMusicBrowsing";

        public const string MovieAlbumBrowsing = "MainViewMode.MovieAlbumBrowsing";

        public const string MusicBrowsing = "MainViewMode.MusicBrowsing";

        public const string Publish = "MainViewMode.Publish";

        public const string VideoLibrary = "MainViewMode.VideoLibrary";

        public const string VideoPlacesBrowsing = "MainViewMode.VideoPlacesBrowsing";

        protected MainViewMode()
        {
        }
    }
}
