namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// How one view shows its items: thumbnail size, tile or detail display, the sorted columns
    /// ("name,direction" pairs, comma separated, or one IDS_ sort key) and whether files that are not
    /// at hand are hidden. A value left null has not been chosen yet.
    /// </summary>
    public class ViewSetting
    {
        public string View { get; set; }

        public double? ThumbnailSize { get; set; }

        public MediaItemDisplayMode? MediaItemDisplayMode { get; set; }

        public string SortingColumns { get; set; }

        public bool HideUnavailableFiles { get; set; }
    }
}
