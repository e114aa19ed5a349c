namespace MediaController.PlayTo
{
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Defines a device used for PlayTo.
    /// </summary>
    public interface IPlayToDeviceItem
    {
        /// <summary>
        /// This is a display name. Use DeviceId to identify the device.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the id of the device.
        /// </summary>
        string DeviceId { get; }

        /// <summary>
        /// Gets the name of the category, the device belongs to.
        /// </summary>
        string Category { get; }

        /// <summary>
        /// Gets the id of the category, the device belongs to.
        /// </summary>
        string CategoryId { get; }

        /// <summary>
        /// This is the same value as IPlayToDevice.ModelDescription.
        /// </summary>
        string ModelDescription { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the device response of supporting MKV playback.
        /// </summary>
        bool SupportMKV { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the device response of supporting mp3 audio playback.
        /// </summary>
        bool SupportMP3 { get; set; }

        /// <summary>
        /// Gets a value indicating whether the device is representing the current computer.
        /// </summary>
        bool IsLocal { get; }

        /// <summary>
        /// Gets a value indicating whether the device is currently selected for use.
        /// </summary>
        bool IsSelected { get; }

        /// <summary>
        /// Gets a value indicating whether the device is currently available for use.
        /// </summary>
        bool IsAvailable { get; }

        /// <summary>
        /// Gets a value indicating whether the item represents a real device instead of a category.
        /// A device is an entity with which you can communicate to
        /// perform a task (e.g. a PlayTo device), whereas a
        /// category instead contains several devices.
        /// </summary>
        bool IsDevice { get; }

        /// <summary>
        /// The NSP acronym is kept as written.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "NSP")]
        bool IsNSP { get; }

        /// <summary>
        /// Gets the media kinds the device can play.
        /// This is only available for lucky devices that pass us the right information in the device description.
        /// </summary>
        IEnumerable<MediaKind> PlayableMediaKinds { get; }
    }
}
