using System;
using Elnolin.Features.Playback;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;
using PlaybackLibrary;

namespace Elnolin.Helper
{
    /// <summary>
    /// Plays a slideshow of the user: its slides, in their order, each photo for the slideshow's own slide time.
    /// </summary>
    public class UserSlideshowPlaybackController : QuickSlideshowPlaybackController
    {
        private SlideshowViewModelBase slideshow;

        public UserSlideshowPlaybackController(string name)
            : base(name)
        {
        }

        public UserSlideshowPlaybackController(string name, IPlayerFactory playerFactory, RenderingTargetType targetType)
            : base(name, playerFactory, targetType, PlayerRenderingMode.Undefined)
        {
        }

        /// <summary>
        /// The slideshow to play; setting it takes its slides from the first one (Play shows them).
        /// </summary>
        public SlideshowViewModelBase Slideshow
        {
            get
            {
                return this.slideshow;
            }

            set
            {
                this.slideshow = value;
                var slides = value as ISlideshow;
                this.SetSlides(slides != null ? slides.Items : null);
                this.ReportPropertyChanged(nameof(Slideshow));
            }
        }

        protected override TimeSpan SlideDuration
        {
            get
            {
                var slides = this.slideshow as ISlideshow;
                return slides != null ? slides.SlideDuration : base.SlideDuration;
            }
        }
    }
}
