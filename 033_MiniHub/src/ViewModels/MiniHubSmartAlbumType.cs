namespace MiniHub.ViewModels
{
    /// <summary>
    /// The kinds of smart album the browser shows (AlbumStub.GetMiniHubSmartAlbumType maps the library's kinds to these).
    /// </summary>
    public enum MiniHubSmartAlbumType
    {
        None,
        Normal,
        Rated,
        RecentlyAdded,
        RecentlyModified,
        RecentlyPlayed,
    }
}
