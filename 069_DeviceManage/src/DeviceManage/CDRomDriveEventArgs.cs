using System;
using DeviceManage.Interface;

namespace DeviceManage
{
    /// <summary>
    /// An optical drive added to or removed from the drive list.
    /// </summary>
    public class CDRomDriveEventArgs : EventArgs
    {
        public ICDRomDrive CDRomDrive { get; set; }
        public EventOperation EventOperation { get; set; }
    }
}
