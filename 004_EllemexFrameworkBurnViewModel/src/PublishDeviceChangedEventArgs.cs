/*
 * Event data naming a device and whether it went offline.
 */
using System;

namespace Ellemex.Framework.Burn.ViewModel
{
    public class PublishDeviceChangedEventArgs : EventArgs
    {
        public bool IsOffline { get; set; }
        public string DeviceName { get; set; }
    }
}
