/*
 * Turns Windows device-change messages into per-drive events. A window procedure passes each
 * message to HandleMessage. Only WM_DEVICECHANGE (0x0219) arrivals and removal-complete notices
 * for volumes are considered, and each drive letter set in the volume's unit mask raises
 * DeviceArrived or DeviceRemoved with a root path such as "E:\". Both events start with an empty
 * handler, so raising them needs no null check.
 */
using System;
using System.Runtime.InteropServices;

namespace SelleVan
{
    public delegate void DeviceDetectorEventHandler(object sender, DeviceDetectorEventArgs e);
    public class DeviceDetectorEventArgs : EventArgs
    {
        public DeviceDetectorEventArgs(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    public static class DeviceDetector
    {
        private const uint DBT_DEVICEARRIVAL = 0x8000;
        private const uint DBT_DEVICEREMOVECOMPLETE = 0x8004;
        private const uint DBT_DEVTYP_VOLUME = 0x00000002;

        public static event DeviceDetectorEventHandler DeviceArrived = (e, f) => { };
        public static event DeviceDetectorEventHandler DeviceRemoved = (e, f) => { };

        public static void HandleMessage(int msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg != 0x0219)
                return;
            if (wParam != (IntPtr)DBT_DEVICEARRIVAL && wParam != (IntPtr)DBT_DEVICEREMOVECOMPLETE)
                return;

            // The common header is read first because the layout behind lParam depends on the
            // device type, and the volume layout is valid only once the type is confirmed.
            var hdr = (DEV_BROADCAST_HDR)Marshal.PtrToStructure(lParam, typeof(DEV_BROADCAST_HDR));
            if (hdr.dbch_DeviceType != DBT_DEVTYP_VOLUME)
                return;

            var vol = (DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(lParam, typeof(DEV_BROADCAST_VOLUME));
            DeviceDetectorEventHandler handler = wParam == (IntPtr)DBT_DEVICEARRIVAL ? DeviceArrived : DeviceRemoved;
            // Bit i maps to drive letter 'A'+i; for example, mask 0x14 (binary 10100) has bits 2
            // and 4 set and yields "C:\" and "E:\", and shifting each pass walks all 32 bits.
            for (int i = 0; i < 32; ++i)
            {
                if ((vol.dbcv_unitmask & 1) != 0)
                    handler.Invoke(null, new DeviceDetectorEventArgs(string.Format("{0}:\\", (char)('A' + i))));
                vol.dbcv_unitmask >>= 1;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct DEV_BROADCAST_VOLUME
        {
            public uint dbcv_size;
            public uint dbcv_devicetype;
            public uint dbcv_reserved;
            public uint dbcv_unitmask;
            public ushort dbcv_flags;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct DEV_BROADCAST_HDR
        {
            public uint dbch_Size;
            public uint dbch_DeviceType;
            public uint dbch_Reserved;
        }
    }
}
