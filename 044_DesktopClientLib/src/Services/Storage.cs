using System;
using System.Runtime.InteropServices;

namespace DesktopClientLib.Services
{
    /// <summary>
    /// The phone's external storage as FileServiceWrapper.GetSDCardInfo reports it: its mount
    /// point, state, size and free bytes.
    /// </summary>
    [ComVisible(true)]
    public class Storage : IAndroidSDCard
    {
        public Storage(String mountPoint, String state, UInt64 availableSpace, UInt64 freeSpace)
        {
            MountPoint = mountPoint;
            State = state;
            AvailableSpace = availableSpace;
            FreeSpace = freeSpace;
        }

        public String MountPoint { get; private set; }
        public String State { get; private set; }
        public UInt64 AvailableSpace { get; private set; }
        public UInt64 FreeSpace { get; private set; }
    }
}
