namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// The player an external playlist comes from.
    /// </summary>
    public enum PlaylistExternalKind
    {
        ITunes,
        WMP
    }
}
