using System;
using System.Runtime.InteropServices;

namespace BackItUp.Infrastructure.UPnP
{
    /// <summary>
    /// Callback that NUPnPScan.dll calls for each scan event; lpParam2 holds the found device.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int UPnPScan_Callback(IntPtr pUserData, UPnPScanEvent eEvent, IntPtr lpParam1, ref NUPnPDeviceInfo lpParam2);
}
