using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// A custom presenter for the VMR-9 (vmr9.h), implemented by the program.
    /// </summary>
    [ComImport, Guid("69188c61-12a3-40f0-8ffc-342e7b433fd7"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVMRImagePresenter9
    {
        [PreserveSig]
        int StartPresenting(IntPtr dwUserID);

        [PreserveSig]
        int StopPresenting(IntPtr dwUserID);

        [PreserveSig]
        int PresentImage(IntPtr dwUserID, ref VMR9PresentationInfo lpPresInfo);
    }
}
