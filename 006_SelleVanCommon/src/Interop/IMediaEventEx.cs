using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// The graph's event queue with window notification (control.h, a dual interface); IMediaEvent's methods come first.
    /// </summary>
    [ComImport, Guid("56a868c0-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMediaEventEx : IMediaEvent
    {
        [PreserveSig]
        new int GetEventHandle(out IntPtr hEvent);

        [PreserveSig]
        new int GetEvent(out EventCode lEventCode, out IntPtr lParam1, out IntPtr lParam2, int msTimeout);

        [PreserveSig]
        new int WaitForCompletion(int msTimeout, out EventCode pEvCode);

        [PreserveSig]
        new int CancelDefaultHandling(EventCode lEvCode);

        [PreserveSig]
        new int RestoreDefaultHandling(EventCode lEvCode);

        [PreserveSig]
        new int FreeEventParams(EventCode lEvCode, IntPtr lParam1, IntPtr lParam2);

        [PreserveSig]
        int SetNotifyWindow(IntPtr hwnd, int lMsg, int lInstanceData);

        [PreserveSig]
        int SetNotifyFlags(int lNoNotifyFlags);

        [PreserveSig]
        int GetNotifyFlags(out int lplNoNotifyFlags);
    }
}
