namespace Elnolin.ViewModels
{
    /// <summary>
    /// This interface control volume of device.
    /// </summary>
    public interface IVolumeControl
    {
        /// <summary>
        /// Gets a value indicating whether this instance controls system mixer.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance controls system mixer; otherwise, <c>false</c>.
        /// </value>
        bool ControlsSystemMixer { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [mute].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [mute]; otherwise, <c>false</c>.
        /// </value>
        bool Mute { get; set; }

        /// <summary>
        /// Gets or sets the volume.
        /// </summary>
        double Volume { get; set; }

        /// <summary>
        /// Gets the volume min.
        /// </summary>
        double MinVolume { get; }

        /// <summary>
        /// Gets the max volume.
        /// </summary>
        double MaxVolume { get; }

        /// <summary>
        /// Gets the small change.
        /// </summary>
        double SmallChange { get; }

        /// <summary>
        /// Gets the large change.
        /// </summary>
        double LargeChange { get; }

        /// <summary>
        /// Gets the volume percentage.
        /// </summary>
        double VolumePercentage { get; }

        /// <summary>
        /// Reinitializes the mixers.
        /// </summary>
        /// <param name="deviceName">Name of the device.</param>
        void ReinitializeMixers(string deviceName);

        /// <summary>
        /// Name of the device whose mixer this instance currently drives.
        /// </summary>
        string AssociatedDeviceName { get; }

        /// <summary>
        /// Callers should check this before reading or setting Volume and Mute.
        /// </summary>
        bool IsAvailable { get; }
    }
}
