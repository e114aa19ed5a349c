namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// The tabs of the right sidebar.
    /// </summary>
    public enum TabType
    {
        Unknown,
        None,
        MediaInfo,
        Place,
        Places,
        WorldMap,
        TVShows,
        TagManager
    }
}
