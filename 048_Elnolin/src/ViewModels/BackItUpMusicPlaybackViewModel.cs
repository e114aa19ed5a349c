using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Plays the music of the online storage or of a Wi-Fi device ("MainViewMode.BackItUpMusicPlayback"): the
    /// recently-added music player's job over the files handed in.
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.BackItUpMusicPlayback")]
    public class BackItUpMusicPlaybackViewModel : BackItUpRecentlyAddedMusicPlaybackViewModel
    {
        /// <summary>
        /// The device whose music is played; null for the online storage.
        /// </summary>
        public DeviceItemViewModel WifiDeviceItem { get; set; }
    }
}
