using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// The graph's event queue (control.h, a dual interface).
    /// </summary>
    [ComImport, Guid("56a868b6-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMediaEvent
    {
        [PreserveSig]
        int GetEventHandle(out IntPtr hEvent);

        [PreserveSig]
        int GetEvent(out EventCode lEventCode, out IntPtr lParam1, out IntPtr lParam2, int msTimeout);

        [PreserveSig]
        int WaitForCompletion(int msTimeout, out EventCode pEvCode);

        [PreserveSig]
        int CancelDefaultHandling(EventCode lEvCode);

        [PreserveSig]
        int RestoreDefaultHandling(EventCode lEvCode);

        [PreserveSig]
        int FreeEventParams(EventCode lEvCode, IntPtr lParam1, IntPtr lParam2);
    }
}
