using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// A slideshow that a user slideshow playback plays (<see cref="Elnolin.Helper.UserSlideshowPlaybackController.Slideshow"/>);
    /// the library's slideshows (<see cref="SlideshowViewModel"/>) are of this kind.
    /// </summary>
    public abstract class SlideshowViewModelBase : ViewModelBase
    {
    }
}
