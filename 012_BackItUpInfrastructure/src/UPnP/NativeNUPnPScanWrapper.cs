/*
 * Wraps one native scan session. StartScan turns the managed callback into a function pointer,
 * creates the native handle and runs Init then Start; StopScan cancels the session and Dispose
 * releases the handle. The handle is the only native state, and the scanner calls these in the
 * order start, stop, dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace BackItUp.Infrastructure.UPnP
{
    public class NativeNUPnPScanWrapper : IDisposable
    {
        private IntPtr _scanHandle;
        /// <summary>
        /// Held in a field, so the delegate behind the native function pointer stays reachable for
        /// as long as this wrapper is.
        /// </summary>
        public UPnPScan_Callback _fnCallback = (IntPtr a, UPnPScanEvent d, IntPtr e, ref NUPnPDeviceInfo f) =>
        {
            return 0;
        };

        public NativeNUPnPScanWrapper(UPnPScan_Callback callback)
        {
            _fnCallback = callback;
        }

        public bool StartScan()
        {
            IntPtr _fnCallbackPtr = Marshal.GetFunctionPointerForDelegate(_fnCallback);
            _scanHandle = NativeNUPnPScanMethods.NUPnPScan_Create(IntPtr.Zero, _fnCallbackPtr);
            if (_scanHandle == IntPtr.Zero)
            {
                return false;
            }
            NUPnPScanInitInfo initInfo = new NUPnPScanInitInfo();
            // A failed Init or Start returns false but leaves _scanHandle set, so Dispose still
            // destroys it.
            if (NativeNUPnPScanMethods.NUPnPScan_Init(_scanHandle, ref initInfo) != 0)
            {
                return false;
            }
            if (NativeNUPnPScanMethods.NUPnPScan_Start(_scanHandle) != 0)
            {
                return false;
            }
            return true;
        }

        public bool StopScan()
        {
            // With no handle there is nothing to cancel, so this reports success.
            if (_scanHandle != IntPtr.Zero && NativeNUPnPScanMethods.NUPnPScan_Cancel(_scanHandle) != 0)
            {
                return false;
            }
            return true;
        }

        public void Dispose()
        {
            if (_scanHandle != IntPtr.Zero)
            {
                NativeNUPnPScanMethods.NUPnPScan_Destory(_scanHandle);
            }
            // Clearing the handle turns a second Dispose into a no-op.
            _scanHandle = IntPtr.Zero;
        }
    }
}
