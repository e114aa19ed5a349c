/*
 * Declares a DirectShow filter's COM interface for managed callers. COM calls each method by its
 * slot, so the declared order, including the inherited methods, must not change. PreserveSig makes
 * every method return its raw HRESULT, negative on failure, instead of throwing, which is why
 * DsFindPin tests results with < 0.
 */
using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// DirectShow filter (strmif.h): IPersist, IMediaFilter and IBaseFilter methods in vtable order.
    /// </summary>
    [ComImport, Guid("56a86895-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBaseFilter
    {
        [PreserveSig]
        int GetClassID(out Guid pClassID);

        [PreserveSig]
        int Stop();

        [PreserveSig]
        int Pause();

        [PreserveSig]
        int Run(long tStart);

        [PreserveSig]
        int GetState(int dwMilliSecsTimeout, out FilterState filtState);

        [PreserveSig]
        int SetSyncSource(IntPtr pClock);

        [PreserveSig]
        int GetSyncSource(out IntPtr pClock);

        [PreserveSig]
        int EnumPins(out IEnumPins ppEnum);

        [PreserveSig]
        int FindPin([MarshalAs(UnmanagedType.LPWStr)] string Id, out IPin ppPin);

        [PreserveSig]
        int QueryFilterInfo(out FilterInfo pInfo);

        [PreserveSig]
        int JoinFilterGraph(IFilterGraph pGraph, [MarshalAs(UnmanagedType.LPWStr)] string pName);

        [PreserveSig]
        int QueryVendorInfo([MarshalAs(UnmanagedType.LPWStr)] out string pVendorInfo);
    }
}
