using System;
using DeviceManage.IntegratedModel;

namespace DeviceManage
{
    /// <summary>
    /// A volume (drive letter) that arrived or went away.
    /// </summary>
    public class LogicalDiskEventArgs : EventArgs
    {
        public DeviceEventType Type { get; set; }
        public LogicalDiskDevice LogicalDiskDevice { get; set; }
    }
}
