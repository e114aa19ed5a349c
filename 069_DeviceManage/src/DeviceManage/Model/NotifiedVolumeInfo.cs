using System;
using System.IO;

namespace DeviceManage.Model
{
    /// <summary>
    /// A volume named in a device-change notice: its drive ("E:"), the kind of drive, and whether
    /// it lies on a physical device or drive (not a network or virtual one).
    /// </summary>
    public class NotifiedVolumeInfo : EventArgs
    {
        public string LogicalDrive { get; set; }
        public DriveType DriveType { get; set; }
        public bool IsPhysicalDeviceOrDrive { get; set; }
    }
}
