namespace Elnolin.DeviceOperations
{
    using Ellemex.DeviceManagerLibrary;
    using Ellemex.MediaLibrary;
    using Elnolin.ViewModels;

    /// <summary>
    /// An item of a device that a device task copies: the item as the export takes it, and the device
    /// it lies on.
    /// </summary>
    public class OperatingMediaItem : ExportOperatingMediaItem
    {
        public OperatingMediaItem(IUIMediaItem mediaItem)
            : base(mediaItem)
        {
            this.Source = mediaItem;
        }

        /// <summary>
        /// The item as the view gave it.
        /// </summary>
        public IUIMediaItem Source { get; private set; }

        public DeviceItem Device { get; set; }
    }
}
