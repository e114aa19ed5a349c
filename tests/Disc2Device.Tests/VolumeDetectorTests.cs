/*
 * Drives VolumeDetector.HandleMessage with hand-built WM_DEVICECHANGE messages and checks which of
 * them become VolumeArrived or VolumeRemoved events. Send writes a Windows volume broadcast
 * structure into unmanaged memory and passes it as lParam, with the event type as wParam. It frees
 * the memory afterwards, even when the call throws. The return value of HandleMessage tells
 * whether the message was handled; unhandled messages are left to the caller.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Disc2Device.Helper;
using Xunit;

namespace Disc2Device.Tests
{
    public class VolumeDetectorTests
    {
        private const int WM_DEVICECHANGE = 0x219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        private static bool Send(VolumeDetector detector, int eventType, int deviceType, int unitMask, short flags)
        {
            // The volume broadcast layout is size, device type, reserved, unit mask and then a
            // 16-bit flags field, which is 20 bytes with padding.
            IntPtr broadcast = Marshal.AllocHGlobal(20);
            try
            {
                Marshal.WriteInt32(broadcast, 0, 20);
                Marshal.WriteInt32(broadcast, 4, deviceType);
                Marshal.WriteInt32(broadcast, 8, 0);
                Marshal.WriteInt32(broadcast, 12, unitMask);
                Marshal.WriteInt16(broadcast, 16, flags);
                return detector.HandleMessage(WM_DEVICECHANGE, new IntPtr(eventType), broadcast);
            }
            finally
            {
                Marshal.FreeHGlobal(broadcast);
            }
        }

        [Fact]
        public void DiscInsertedAndRemoved_ReportsItsDrive()
        {
            var detector = new VolumeDetector();
            var arrived = new List<VolumeDetectorEventArgs>();
            var removed = new List<VolumeDetectorEventArgs>();
            detector.VolumeArrived += (s, e) => arrived.Add(e);
            detector.VolumeRemoved += (s, e) => removed.Add(e);

            // Device type 2 is a volume. Unit mask 0x8 sets bit 3, which maps to drive D because
            // bit 0 is A, and flag 1 marks media.
            Assert.True(Send(detector, DBT_DEVICEARRIVAL, 2, 0x8, 1));
            // Mask 0x8 | 0x10 covers D and E, so one removal lists both drives in letter order;
            // flags 0 gives IsMedia false.
            Assert.True(Send(detector, DBT_DEVICEREMOVECOMPLETE, 2, 0x8 | 0x10, 0));

            Assert.Equal(new[] { @"D:\" }, arrived[0].Drives);
            Assert.True(arrived[0].IsMedia);
            Assert.Equal(new[] { @"D:\", @"E:\" }, removed[0].Drives);
            Assert.False(removed[0].IsMedia);
        }

        [Fact]
        public void OtherBroadcasts_AreLeftToTheCaller()
        {
            var detector = new VolumeDetector();
            int raised = 0;
            detector.VolumeArrived += (s, e) => raised++;
            detector.VolumeRemoved += (s, e) => raised++;

            // A device interface arrival (type 5) and a volume query (event 0x8001) are not volume changes.
            Assert.False(Send(detector, DBT_DEVICEARRIVAL, 5, 0x8, 0));
            Assert.False(Send(detector, 0x8001, 2, 0x8, 0));
            // A null lParam has no structure to read, so even an arrival event is reported as not
            // handled.
            Assert.False(detector.HandleMessage(WM_DEVICECHANGE, new IntPtr(DBT_DEVICEARRIVAL), IntPtr.Zero));
            Assert.Equal(0, raised);
        }
    }
}
