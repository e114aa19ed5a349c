using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// How the VMR-9 keeps the picture's aspect ratio (vmr9.h).
    /// </summary>
    [ComImport, Guid("00d96c29-bbde-4efc-9901-bb5036392146"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVMRAspectRatioControl9
    {
        [PreserveSig]
        int GetAspectRatioMode(out VMRAspectRatioMode lpdwARMode);

        [PreserveSig]
        int SetAspectRatioMode(VMRAspectRatioMode dwARMode);
    }
}
