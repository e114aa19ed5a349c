namespace Elnolin.Sdk.Common.Themes
{
    /// <summary>
    /// A slideshow theme. The hub's playback-controller factories name the type (an alias in
    /// 048's Dual*PlaybackControllerFactory); no code calls a member of it.
    /// </summary>
    public interface ITheme
    {
    }
}
