using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// A custom surface allocator for the VMR-9 (vmr9.h), implemented by the program.
    /// </summary>
    [ComImport, Guid("8d5148ea-3f5d-46cf-9df1-d1b896eedb1f"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVMRSurfaceAllocator9
    {
        [PreserveSig]
        int InitializeDevice(IntPtr dwUserID, ref VMR9AllocationInfo lpAllocInfo, ref int lpNumBuffers);

        [PreserveSig]
        int TerminateDevice(IntPtr dwID);

        [PreserveSig]
        int GetSurface(IntPtr dwUserID, int SurfaceIndex, int SurfaceFlags, out IntPtr lplpSurface);

        [PreserveSig]
        int AdviseNotify(IVMRSurfaceAllocatorNotify9 lpIVMRSurfAllocNotify);
    }
}
