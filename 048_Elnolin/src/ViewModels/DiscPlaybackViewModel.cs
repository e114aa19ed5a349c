using System.ComponentModel.Composition;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The view model of DVD/Blu-ray disc playback, as the disc on-screen display controllers take it from the
    /// container. No line of the hub reads a member of it yet, so it holds none.
    /// </summary>
    [Export]
    public class DiscPlaybackViewModel
    {
    }
}
