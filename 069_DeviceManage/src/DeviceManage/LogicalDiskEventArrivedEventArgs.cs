using System;
using System.Management;

namespace DeviceManage
{
    /// <summary>
    /// The WMI creation or deletion event of a Win32_LogicalDisk, with the direction it stands for.
    /// </summary>
    public class LogicalDiskEventArrivedEventArgs : EventArgs
    {
        public DeviceEventType DeviceEventType { get; set; }
        public EventArrivedEventArgs EventArrivedEventArgs { get; set; }
    }
}
