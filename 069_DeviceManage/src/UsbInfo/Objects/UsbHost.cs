/*
 * Enumerates the present USB host controller interfaces through SetupAPI and creates a
 * UsbController from each one's device path. GetDevicePath reads the interface detail in two
 * calls, one to get the size and one to fill the buffer. An empty list is returned when the device
 * list can't be built.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UsbInfo.Structures;

namespace UsbInfo.Objects
{
    /// <summary>
    /// The machine's USB host controllers, found through their device interface.
    /// </summary>
    public static class UsbHost
    {
        public static IEnumerable<UsbController> GetControllers()
        {
            List<UsbController> controllers = new List<UsbController>();
            Guid guid = UsbNative.GuidDevinterfaceUsbHostController;
            // DEVICEINTERFACE with the host controller GUID lists controllers by interface, and
            // that is what gives each one a device path.
            IntPtr deviceInfoSet = UsbNative.SetupDiGetClassDevs(ref guid, null, IntPtr.Zero, UsbNative.DIGCF_PRESENT | UsbNative.DIGCF_DEVICEINTERFACE);
            if (deviceInfoSet == IntPtr.Zero || deviceInfoSet == new IntPtr(-1))
            {
                return controllers;
            }

            try
            {
                for (int index = 0; ; index++)
                {
                    var interfaceData = new SpDeviceInterfaceData();
                    interfaceData.cbSize = Marshal.SizeOf(interfaceData);
                    // The loop ends when the index runs past the last interface.
                    if (!UsbNative.SetupDiEnumDeviceInterfaces(deviceInfoSet, IntPtr.Zero, ref guid, index, ref interfaceData))
                    {
                        break;
                    }

                    string devicePath = GetDevicePath(deviceInfoSet, ref interfaceData);
                    // Controllers whose path can't be read are left out.
                    if (!string.IsNullOrEmpty(devicePath))
                    {
                        controllers.Add(new UsbController(devicePath));
                    }
                }
            }
            finally
            {
                UsbNative.SetupDiDestroyDeviceInfoList(deviceInfoSet);
            }

            return controllers;
        }

        private static string GetDevicePath(IntPtr deviceInfoSet, ref SpDeviceInterfaceData interfaceData)
        {
            var devinfoData = new SpDevinfoData();
            devinfoData.cbSize = Marshal.SizeOf(devinfoData);
            int requiredSize = 0;
            // The first call passes no buffer and only reports the size needed; its false result
            // is expected and ignored.
            UsbNative.SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref interfaceData, IntPtr.Zero, 0, ref requiredSize, ref devinfoData);
            if (requiredSize <= 0)
            {
                return null;
            }

            // The buffer is sized from that first call and is freed in finally on every path.
            IntPtr detail = Marshal.AllocHGlobal(requiredSize);
            try
            {
                // SP_DEVICE_INTERFACE_DETAIL_DATA: cbSize is 8 in a 64-bit process and 6 (4 + one
                // wide character) in a 32-bit one; the path follows the size field.
                Marshal.WriteInt32(detail, IntPtr.Size == 8 ? 8 : 6);
                if (!UsbNative.SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref interfaceData, detail, requiredSize, ref requiredSize, ref devinfoData))
                {
                    return null;
                }

                // The path starts right after the 4-byte cbSize field, whatever value cbSize was
                // given above.
                return Marshal.PtrToStringAuto(new IntPtr(detail.ToInt64() + 4));
            }
            finally
            {
                Marshal.FreeHGlobal(detail);
            }
        }
    }
}
