using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// A filter graph (strmif.h).
    /// </summary>
    [ComImport, Guid("56a8689f-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFilterGraph
    {
        [PreserveSig]
        int AddFilter(IBaseFilter pFilter, [MarshalAs(UnmanagedType.LPWStr)] string pName);

        [PreserveSig]
        int RemoveFilter(IBaseFilter pFilter);

        [PreserveSig]
        int EnumFilters(out IntPtr ppEnum);

        [PreserveSig]
        int FindFilterByName([MarshalAs(UnmanagedType.LPWStr)] string pName, out IBaseFilter ppFilter);

        [PreserveSig]
        int ConnectDirect(IPin ppinOut, IPin ppinIn, [In, MarshalAs(UnmanagedType.LPStruct)] AMMediaType pmt);

        [PreserveSig]
        int Reconnect(IPin ppin);

        [PreserveSig]
        int Disconnect(IPin ppin);

        [PreserveSig]
        int SetDefaultSyncSource();
    }
}
