/*
 * Declares stdcall entry points into the native NUPnPScan library for a UPnP device scan. A handle
 * is created with a callback pointer, then initialized, started, cancelled and released, and found
 * devices can be read back by count and index.
 */
using System;
using System.Runtime.InteropServices;

namespace BackItUp.Infrastructure.UPnP
{
    public class NativeNUPnPScanMethods
    {
        /// <summary>
        /// Returns the handle that every other entry point takes; the wrapper treats IntPtr.Zero as
        /// a failed create.
        /// </summary>
        [DllImport("NUPnPScan.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "NUPnPScan_Create")]
        public static extern IntPtr NUPnPScan_Create(IntPtr pUserData, IntPtr fnCallback);
        [DllImport("NUPnPScan.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "NUPnPScan_Destory")]
        public static extern void NUPnPScan_Destory(IntPtr hMgt);
        /// <summary>
        /// Init, Start and Cancel return an int that the wrapper reads as success only when it is
        /// zero.
        /// </summary>
        [DllImport("NUPnPScan.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "NUPnPScan_Init")]
        public static extern int NUPnPScan_Init(IntPtr hMgt, ref NUPnPScanInitInfo pInitpInfo);
        [DllImport("NUPnPScan.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "NUPnPScan_Start")]
        public static extern int NUPnPScan_Start(IntPtr hMgt);
        [DllImport("NUPnPScan.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "NUPnPScan_Cancel")]
        public static extern int NUPnPScan_Cancel(IntPtr hMgt);
        [DllImport("NUPnPScan.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "NUPnPScan_GetUPnPDeviceCount")]
        public static extern int NUPnPScan_GetUPnPDeviceCount(IntPtr hMgt);
        [DllImport("NUPnPScan.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "NUPnPScan_GetUPnPDeviceByIndex")]
        public static extern int NUPnPScan_GetUPnPDeviceByIndex(IntPtr hMgt, int lIndex, ref NUPnPDeviceInfo pDevice);
    }
}
