using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// Configures the Video Mixing Renderer 9 (vmr9.h).
    /// </summary>
    [ComImport, Guid("5a804648-4f66-4867-9c43-4f5c822cf1b8"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVMRFilterConfig9
    {
        [PreserveSig]
        int SetImageCompositor(IntPtr lpVMRImgCompositor);

        [PreserveSig]
        int SetNumberOfStreams(int dwMaxStreams);

        [PreserveSig]
        int GetNumberOfStreams(out int pdwMaxStreams);

        [PreserveSig]
        int SetRenderingPrefs(int dwRenderFlags);

        [PreserveSig]
        int GetRenderingPrefs(out int pdwRenderFlags);

        [PreserveSig]
        int SetRenderingMode(VMR9Mode Mode);

        [PreserveSig]
        int GetRenderingMode(out VMR9Mode pMode);
    }
}
