using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// The VMR-9's side of a custom allocator (vmr9.h).
    /// </summary>
    [ComImport, Guid("dca3f5df-bb3a-4d03-bd81-84614bfbfa0c"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVMRSurfaceAllocatorNotify9
    {
        [PreserveSig]
        int AdviseSurfaceAllocator(IntPtr dwUserID, IVMRSurfaceAllocator9 lpIVRMSurfaceAllocator);

        [PreserveSig]
        int SetD3DDevice(IntPtr lpD3DDevice, IntPtr hMonitor);

        [PreserveSig]
        int ChangeD3DDevice(IntPtr lpD3DDevice, IntPtr hMonitor);

        [PreserveSig]
        int AllocateSurfaceHelper(ref VMR9AllocationInfo lpAllocInfo, ref int lpNumBuffers, [Out, MarshalAs(UnmanagedType.LPArray)] IntPtr[] lplpSurface);

        [PreserveSig]
        int NotifyEvent(int EventCode, IntPtr Param1, IntPtr Param2);
    }
}
