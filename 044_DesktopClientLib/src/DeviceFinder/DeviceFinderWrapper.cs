/*
 * Makes device discovery callable from COM by creating one DeviceFinder in the constructor and
 * passing every call straight through to it with the same arguments and return value.
 */
using DesktopClientLib.ADB;
using DesktopClientLib.Services;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using System;
using System.Runtime.InteropServices;

namespace DesktopClientLib.DeviceFinder
{
    [ComVisible(true)]
    public class DeviceFinderWrapper : IDeviceFinder
    {
       /// <summary>
       /// Only state the wrapper has: the wrapper's constructor creates it, and each wrapper gets
       /// its own instance, so separate wrappers do not share discovery state.
       /// </summary>
       private DeviceFinder deviceFinder;
        public DeviceFinderWrapper()
        {
            deviceFinder = new DeviceFinder();
        }

        public void Start(int iWebDefaultPort, UInt64 lDeviceTypes, String sExplicitADBPath, OnDeviceChangeListener listener)
        {
            deviceFinder.Start(iWebDefaultPort, lDeviceTypes, sExplicitADBPath, listener);
        }
        public void Stop()
        {
            deviceFinder.Stop();
        }

        public void SearchDevices(UInt64 requestDeviceTypes)
        {
            deviceFinder.searchDevices(requestDeviceTypes);
        }
        
        public void Abort()
        {
            deviceFinder.abort();
        }
        
        public String ConnectToDevice(IDevice device)
        {
            return deviceFinder.ConnectToDevice(device);
        }
        
        public void DisconnectFromDevice(IDevice device)
        {
            deviceFinder.DisconnectFromDevice(device);
        }

        public bool SetADBPath(String sAbsoluteADBPath)
        {
            return deviceFinder.SetADBPath(sAbsoluteADBPath);
        }


    }
}
