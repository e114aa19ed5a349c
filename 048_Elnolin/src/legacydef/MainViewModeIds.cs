namespace Elnolin.legacydef
{
    /// <summary>
    /// The view modes of the hub's main screens, as their views and view models are exported.
    /// </summary>
    public static class MainViewModeIds
    {
        public const string ImageLibrary = "MainViewMode.ImageLibrary";

        public const string VideoLibrary = "MainViewMode.VideoLibrary";

        public const string MovieBrowsing = "MainViewMode.MovieBrowsing";

        public const string TVShowBrowsing = "MainViewMode.TVShowBrowsing";
    }
}
