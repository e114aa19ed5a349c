/*
 * Registers a window to receive Windows device-interface arrival and removal messages for the USB
 * device interface class, and later cancels that registration. RegisterUsbDeviceNotification must
 * run before UnregisterUsbDeviceNotification, which releases whatever handle the last registration
 * stored.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;

namespace DeviceManage
{
    using APIWrapper;

    using BackItUp.NLogger;
    using HidLibrary;
    using System.Management;
    public class DeviceNotification
    {
        /// <summary>
        /// Static, so every instance shares this one handle, and each registration replaces the
        /// value stored before it.
        /// </summary>
        private static IntPtr _pNotificationHandle;

        public void RegisterUsbDeviceNotification(IntPtr windowHandle)
        {
            var devBroadcastDeviceInterfaceBuffer = new Kernel32API.DEV_BROADCAST_DEVICEINTERFACE
            {
                dbcc_devicetype = Kernel32API.DBT_DEVTYP_DEVICEINTERFACE,
                dbcc_reserved = 0,
                dbcc_classguid = Kernel32API.Guid_DevinterfaceUSBDevice.ToByteArray(),
                dbcc_name = null
            };
            // dbcc_size must hold the marshalled size of the structure before it is copied to
            // unmanaged memory, because RegisterDeviceNotification reads the size from the buffer.
            devBroadcastDeviceInterfaceBuffer.dbcc_size = Marshal.SizeOf(devBroadcastDeviceInterfaceBuffer);

            IntPtr devBroadcastDeviceInterfaceBufferPointer = Marshal.AllocHGlobal(devBroadcastDeviceInterfaceBuffer.dbcc_size);
            Marshal.StructureToPtr(devBroadcastDeviceInterfaceBuffer, devBroadcastDeviceInterfaceBufferPointer, true);

            _pNotificationHandle = Kernel32API.RegisterDeviceNotification(windowHandle, devBroadcastDeviceInterfaceBufferPointer, Kernel32API.DEVICE_NOTIFY_WINDOW_HANDLE);
        }

        public void UnregisterUsbDeviceNotification()
        {
            Kernel32API.UnregisterDeviceNotification(_pNotificationHandle);
        }
    }
}
