using System.ComponentModel.Composition;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Plays a slideshow of the user (its slides and slide time) locally or on a play-to device.
    /// </summary>
    [Export]
    public sealed class SlideshowPlaybackViewModel : QuickSlideshowViewModelBase
    {
        public SlideshowPlaybackViewModel()
            : base(new DualUserSlideshowPlaybackControllerFactory())
        {
        }

        protected override string ContentType
        {
            get { return ContentTypeIdentifier.Slideshow; }
        }

        /// <summary>
        /// The slideshow to play (Play shows it).
        /// </summary>
        public SlideshowViewModelBase Slideshow
        {
            get { return ((DualUserSlideshowPlaybackController)DualController).Slideshow; }
            set { ((DualUserSlideshowPlaybackController)DualController).Slideshow = value; }
        }
    }
}
