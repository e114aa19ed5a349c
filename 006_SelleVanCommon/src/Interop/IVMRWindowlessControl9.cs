using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// The VMR-9's windowless mode (vmr9.h).
    /// </summary>
    [ComImport, Guid("8f537d09-f85e-4414-b23b-502e54c79927"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVMRWindowlessControl9
    {
        [PreserveSig]
        int GetNativeVideoSize(out int lpWidth, out int lpHeight, out int lpARWidth, out int lpARHeight);

        [PreserveSig]
        int GetMinIdealVideoSize(out int lpWidth, out int lpHeight);

        [PreserveSig]
        int GetMaxIdealVideoSize(out int lpWidth, out int lpHeight);

        [PreserveSig]
        int SetVideoPosition([In] DsRect lpSRCRect, [In] DsRect lpDSTRect);

        [PreserveSig]
        int GetVideoPosition([Out] DsRect lpSRCRect, [Out] DsRect lpDSTRect);

        [PreserveSig]
        int GetAspectRatioMode(out VMRAspectRatioMode lpAspectRatioMode);

        [PreserveSig]
        int SetAspectRatioMode(VMRAspectRatioMode AspectRatioMode);

        [PreserveSig]
        int SetVideoClippingWindow(IntPtr hwnd);

        [PreserveSig]
        int RepaintVideo(IntPtr hwnd, IntPtr hdc);

        [PreserveSig]
        int DisplayModeChanged();

        [PreserveSig]
        int GetCurrentImage(out IntPtr lpDib);

        [PreserveSig]
        int SetBorderColor(int Clr);

        [PreserveSig]
        int GetBorderColor(out int lpClr);
    }
}
