/*
 * Feeds hand-built WM_DEVICECHANGE messages to DeviceDetector.HandleMessage and collects the drive
 * paths its static DeviceArrived or DeviceRemoved events report. Send lays out a
 * DEV_BROADCAST_VOLUME in unmanaged memory, subscribes for one call only and frees and
 * unsubscribes in finally. Because the events are static, a handler left subscribed would leak
 * into other tests.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SelleVan;
using Xunit;

namespace SelleVan.Tests
{
    /// <summary>
    /// Drive plug/unplug: the main window hands WM_DEVICECHANGE to DeviceDetector, which raises one
    /// event per drive letter of a volume.
    /// </summary>
    public class DeviceDetectorTests
    {
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        private static List<string> Send(int wParam, uint deviceType, uint unitMask, bool arrival)
        {
            var paths = new List<string>();
            DeviceDetectorEventHandler handler = (s, e) => paths.Add(e.Path);
            if (arrival)
                DeviceDetector.DeviceArrived += handler;
            else
                DeviceDetector.DeviceRemoved += handler;

            // DEV_BROADCAST_VOLUME: size, device type, reserved, unit mask, flags.
            IntPtr message = Marshal.AllocHGlobal(20);
            try
            {
                // Size 18 covers the four 32-bit fields plus the 16-bit flags; 20 bytes are
                // allocated.
                Marshal.WriteInt32(message, 0, 18);
                Marshal.WriteInt32(message, 4, (int)deviceType);
                Marshal.WriteInt32(message, 8, 0);
                Marshal.WriteInt32(message, 12, (int)unitMask);
                Marshal.WriteInt16(message, 16, 0);
                DeviceDetector.HandleMessage(WM_DEVICECHANGE, (IntPtr)wParam, message);
            }
            finally
            {
                Marshal.FreeHGlobal(message);
                DeviceDetector.DeviceArrived -= handler;
                DeviceDetector.DeviceRemoved -= handler;
            }
            return paths;
        }

        [Fact]
        public void VolumeArrivalAndRemovalNameEachDrive()
        {
            // Each set bit in the unit mask is one drive: 0x14 has bits 2 and 4, giving C and E,
            // and 0x02000001 has bits 0 and 25, giving A and Z.
            Assert.Equal(new[] { "C:\\", "E:\\" }, Send(DBT_DEVICEARRIVAL, 2, 0x14, true));
            Assert.Equal(new[] { "A:\\", "Z:\\" }, Send(DBT_DEVICEREMOVECOMPLETE, 2, 0x02000001, false));
        }

        [Fact]
        public void OtherDevicesAreIgnored()
        {
            // A port (device type 3), not a volume.
            Assert.Empty(Send(DBT_DEVICEARRIVAL, 3, 0x14, true));
        }
    }
}
