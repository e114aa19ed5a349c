/*
 * Declares the COM-visible contracts for finding devices. An IDeviceFinder is started with a web
 * port, a device-type mask, an adb path and an OnDeviceChangeListener. It reports devices as
 * IDevice objects through that listener, along with removals by uuid, search completion and SD
 * card mount changes.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using DesktopClientLib.ADB;

namespace DesktopClientLib.DeviceFinder
{
    enum DeviceStackType : int
    {
        upnpStackType = 0,
        bluetoothStackType = 1
    };

    /// <summary>
    /// Each value is a single bit, so several types fit in one mask, such as the UInt64
    /// lDeviceTypes and expectedDeviceTypes arguments.
    /// </summary>
    [ComVisible(true)]
    public enum DeviceType : int
    {
        wifi_device = 1,
        usb_device = 2,
        bluetooth_device = 4,
        neroconnect_device = 8
    };

    /// <summary>
    /// IUnknown-only interfaces are bound by vtable slot, so reordering members breaks existing COM
    /// clients.
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface OnDeviceChangeListener
    {
        void OnDeviceAdded(IDevice device);
        void OnDeviceRemoved(string deviceUuid);
        void OnSearchCompleted();
        void OnDeviceSDCardChanged(String deviceUuid, bool bCardMountedOnPC);
    }

    public delegate void MediaWatcherEventHandler(bool bAdding);

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDevice
    {
        DeviceType Type { get; }
        string Uri { get; }
        string Uuid { get; }
        string FriendlyName { get; }
        string Manufacturer { get; }
        string ModelDescription { get; }
        string ModelName { get; }
        string ModelNumber { get; }
        string SerialNumber { get; }
        string IconUrl { get; }
        string Producet { get; }
        string Brand { get; }
        string OSVersion { get; }
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDeviceFinder
    {
        void Start(int iWebDefaultPort, UInt64 lDeviceTypes, string sExplicitADBPath,
            OnDeviceChangeListener listener);
        void Stop();
        void SearchDevices(UInt64 expectedDeviceTypes);
        void Abort();
        String ConnectToDevice(IDevice device);
        void DisconnectFromDevice(IDevice device);
        bool SetADBPath(String sAbsoluteADBPath);
    }
}
