namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Ids of the SDK's parts by kind, as the exports name them.
    /// </summary>
    public static class Id
    {
        /// <summary>
        /// View modes (the names that view models are exported under).
        /// </summary>
        public static class MainViewMode
        {
            public const string ImagePlacesBrowsing = "MainViewMode.ImagePlacesBrowsing";

            public const string VideoPlacesBrowsing = "MainViewMode.VideoPlacesBrowsing";
        }
    }
}
