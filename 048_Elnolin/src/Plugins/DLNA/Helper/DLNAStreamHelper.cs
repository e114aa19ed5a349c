using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.DLNA.Helper
{
    /// <summary>
    /// What the hub asks about the kind of the play-to (DLNA) device it streams to.
    /// </summary>
    public static class DLNAStreamHelper
    {
        /// <summary>
        /// Whether playing on the device starts again by itself when the device is found again
        /// (DLNAPlayer turns it off when it opens a stream).
        /// </summary>
        public static bool IsAutoDetectPlayingAgain { get; set; }

        /// <summary>
        /// A phone or tablet app that receives what the hub plays (iOS or Android receiver).
        /// </summary>
        public static bool IsMobileReceiver(DLNADeviceType deviceType)
        {
            return deviceType == DLNADeviceType.IOSReceiver || deviceType == DLNADeviceType.AndroidReceiver;
        }

        /// <summary>
        /// A phone or tablet app of either kind (receiver or player).
        /// </summary>
        public static bool IsMobileDevice(DLNADeviceType deviceType)
        {
            return IsMobileReceiver(deviceType) || deviceType == DLNADeviceType.IOSPlayer || deviceType == DLNADeviceType.AndroidPlayer;
        }
    }
}
