/*
 * Holds one USB device's driver key and instance id. FindInstanceId gets the instance id for a
 * driver key by enumerating every present device through SetupAPI and comparing each device's
 * driver property with the key.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using UsbInfo.Structures;

namespace UsbInfo.Objects
{
    /// <summary>
    /// A device connected to a hub port: its driver key and its PnP instance id
    /// (e.g. "USB\VID_0781&amp;PID_5581\4C530001").
    /// </summary>
    public class UsbDevice
    {
        internal UsbDevice(string driverKey, string instanceId)
        {
            DriverKey = driverKey;
            InstanceID = instanceId;
        }

        public string DriverKey { get; private set; }

        public string InstanceID { get; private set; }

        /// <summary>
        /// Instance id of the present device whose driver key (SPDRP_DRIVER) is driverKey; null
        /// when no device has it.
        /// </summary>
        internal static string FindInstanceId(string driverKey)
        {
            // PRESENT and ALLCLASSES with no class GUID: every connected device of any class.
            IntPtr deviceInfoSet = UsbNative.SetupDiGetClassDevs(IntPtr.Zero, null, IntPtr.Zero, UsbNative.DIGCF_PRESENT | UsbNative.DIGCF_ALLCLASSES);
            // Both a null handle and INVALID_HANDLE_VALUE (-1) mean the device list couldn't be
            // built.
            if (deviceInfoSet == IntPtr.Zero || deviceInfoSet == new IntPtr(-1))
            {
                return null;
            }

            // One 1024-byte buffer is reused for every device's driver property and is freed in
            // finally.
            IntPtr buffer = Marshal.AllocHGlobal(1024);
            try
            {
                for (int index = 0; ; index++)
                {
                    var devinfoData = new SpDevinfoData();
                    devinfoData.cbSize = Marshal.SizeOf(devinfoData);
                    // Enumeration ends when the index passes the last device; reaching that point
                    // without a match returns null.
                    if (!UsbNative.SetupDiEnumDeviceInfo(deviceInfoSet, index, ref devinfoData))
                    {
                        return null;
                    }

                    int regType = 0;
                    int required = 0;
                    if (!UsbNative.SetupDiGetDeviceRegistryProperty(deviceInfoSet, ref devinfoData, UsbNative.SPDRP_DRIVER, ref regType, buffer, 1024, ref required))
                    {
                        // Devices without a driver property are skipped.
                        continue;
                    }

                    // The buffer holds the driver key as a null-terminated string; keys are
                    // compared regardless of case.
                    if (string.Compare(Marshal.PtrToStringAuto(buffer), driverKey, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        continue;
                    }

                    var instanceId = new StringBuilder(1024);
                    int size;
                    // The first match decides the result: its instance id, or null when reading
                    // the id fails.
                    return UsbNative.SetupDiGetDeviceInstanceId(deviceInfoSet, ref devinfoData, instanceId, instanceId.Capacity, out size)
                        ? instanceId.ToString()
                        : null;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
                UsbNative.SetupDiDestroyDeviceInfoList(deviceInfoSet);
            }
        }
    }
}
