using Elnolin.Sdk.Controls;

namespace Elnolin.Views
{
    /// <summary>
    /// The hub's full-screen playback window: a full-screen view window (MediaHub.Sdk) that
    /// FullScreenPlaybackTitleBar, its owned title bar, closes when restored or closed.
    /// </summary>
    public class FullScreenPlaybackWindow : FullScreenViewWindow
    {
    }
}
