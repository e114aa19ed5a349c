/*
 * Event-argument types for device notices: one reports a named device going offline or online, the
 * other names a device and handle and carries a settable denial flag.
 */
namespace Ellemex.Framework.MediaLibrary
{
    using System;

    using Ellemex.Framework.MediaLibrary.Helper;

    #region DeviceChangedEventArgs
    public class DeviceChangedEventArgs : EventArgs
	{
		public bool IsOffline { get; set; }

		public string DeviceName { get; set; }
	}
    #endregion

    #region QueryDeviceRemoveEventArgs
    public class QueryDeviceRemoveEventArgs : EventArgs
    {
        public string DeviceName { get; set; }
        public IntPtr Handle { get; set; }
        public bool IsDenied { get; set; }
    }
    #endregion
}
