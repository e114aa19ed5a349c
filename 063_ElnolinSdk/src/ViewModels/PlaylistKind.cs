namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// The kind of a playlist: the library's own or one imported from another player.
    /// </summary>
    public enum PlaylistKind
    {
        NormalPlaylist,
        ITunes,
        WMP
    }
}
