using System.ComponentModel.Composition;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Exports a external device to quickly watch slideshow view model.
    /// </summary>
    [Export]
    public sealed class DeviceQuickSlideshowViewModel : QuickSlideshowViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceQuickSlideshowViewModel"/> class.
        /// </summary>
        public DeviceQuickSlideshowViewModel()
            : base(new ExternalDeviceDualQuickSlideshowPlaybackControllerFactory())
        {
        }

        /// <summary>
        /// Gets the type of the play to content.
        /// </summary>
        /// <value>The type of the play to content.</value>
        public override string PlayToContentType
        {
            // Only the playback-controller factory passed to the base and this content-type key
            // set this view model apart from other quick slideshow view models.
            get
            {
                // This key identifies external-device slideshows to whatever reads
                // PlayToContentType, so it must stay in step with that consumer.
                return "ContentType.ExternalDeviceQuickSlideshow";
            }
        }
    }
}
