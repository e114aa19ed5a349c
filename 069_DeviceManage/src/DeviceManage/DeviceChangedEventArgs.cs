using System;

namespace DeviceManage
{
    /// <summary>
    /// Raised by DeviceController when the disk list, the optical drive list or both changed.
    /// </summary>
    public class DeviceChangedEventArgs : EventArgs
    {
        public Helper.DeviceType DeviceType { get; set; }
    }
}
