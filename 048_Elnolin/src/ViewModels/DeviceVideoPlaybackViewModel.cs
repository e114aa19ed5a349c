using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Plays the videos of an external device ("Moveit.DeviceVideoPlayback"); they play on this PC only.
    /// </summary>
    [Export]
    [ExportViewModel("Moveit.DeviceVideoPlayback")]
    public class DeviceVideoPlaybackViewModel : VideoPlaybackViewModelBase
    {
        public DeviceVideoPlaybackViewModel()
            : base(new ExternalDeviceDualVideoPlaybackControllerFactory())
        {
        }

        /// <summary>
        /// Plays the videos grouped as the device view groups them.
        /// </summary>
        public void Play(ICollectionView items, GroupDescription groupDescription)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            if (groupDescription != null && !items.GroupDescriptions.Contains(groupDescription))
            {
                items.GroupDescriptions.Add(groupDescription);
            }

            Play(items);
        }
    }
}
