using System;
using Ellemex.DeviceManagerLibrary;

namespace Elnolin.Helper
{
    /// <summary>
    /// A device item that is an optical disc (a data disc); the device view reads its files by the disc's path.
    /// Only the device view's type test names it: no part makes one yet, so no shown device is a disc.
    /// </summary>
    public abstract class ODDeviceItem : DeviceItem
    {
        protected ODDeviceItem(Uri deviceUri)
            : base(deviceUri)
        {
        }
    }
}
