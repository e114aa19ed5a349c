namespace MediaController.PlayTo
{
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using System.Diagnostics.CodeAnalysis;

    public interface IPlayToDevice
    {
        /// <summary>
        /// The same id is used by IPlayToDeviceItem and IUPnPManager lookups.
        /// </summary>
        string DeviceId { get; }

        /// <summary>
        /// Gets a value indicating whether the device is currently available.
        /// </summary>
        bool IsOnline { get; }

        /// <summary>
        /// Gets the friendly name for the device.
        /// </summary>
        string DeviceName { get; }

        /// <summary>
        /// This text is shown for the model. IUPnPManager.GetDeviceModeDescription also returns one
        /// per device.
        /// </summary>
        string ModelDescription { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the device response of supporting MKV playback.
        /// </summary>
        bool SupportMKV { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the device response of supporting MP3 playback.
        /// </summary>
        bool SupportMP3 { get; set; }

        /// <summary>
        /// Gets a value indicating whether the device supports playback of the specified
        /// media type.
        /// </summary>
        /// <param name="mediaKind">
        /// The type of media.
        /// </param>
        /// <returns>
        /// true, if the device supports playback of the media type;
        /// false otherwise.
        /// </returns>
        bool CanPlayTo(MediaKind mediaKind);
        
        /// <summary>
        /// Gets the controller to be used to control playback on this device.
        /// </summary>
        /// <returns>
        /// The controller.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        IPlayToDeviceController GetPlayToController();
    }
}
