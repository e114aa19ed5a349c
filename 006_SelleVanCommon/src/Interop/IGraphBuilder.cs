using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// A filter graph that builds connections itself (strmif.h); IFilterGraph's methods come first.
    /// </summary>
    [ComImport, Guid("56a868a9-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGraphBuilder : IFilterGraph
    {
        [PreserveSig]
        new int AddFilter(IBaseFilter pFilter, [MarshalAs(UnmanagedType.LPWStr)] string pName);

        [PreserveSig]
        new int RemoveFilter(IBaseFilter pFilter);

        [PreserveSig]
        new int EnumFilters(out IntPtr ppEnum);

        [PreserveSig]
        new int FindFilterByName([MarshalAs(UnmanagedType.LPWStr)] string pName, out IBaseFilter ppFilter);

        [PreserveSig]
        new int ConnectDirect(IPin ppinOut, IPin ppinIn, [In, MarshalAs(UnmanagedType.LPStruct)] AMMediaType pmt);

        [PreserveSig]
        new int Reconnect(IPin ppin);

        [PreserveSig]
        new int Disconnect(IPin ppin);

        [PreserveSig]
        new int SetDefaultSyncSource();

        [PreserveSig]
        int Connect(IPin ppinOut, IPin ppinIn);

        [PreserveSig]
        int Render(IPin ppinOut);

        [PreserveSig]
        int RenderFile([MarshalAs(UnmanagedType.LPWStr)] string lpcwstrFile, [MarshalAs(UnmanagedType.LPWStr)] string lpcwstrPlayList);

        [PreserveSig]
        int AddSourceFilter([MarshalAs(UnmanagedType.LPWStr)] string lpcwstrFileName, [MarshalAs(UnmanagedType.LPWStr)] string lpcwstrFilterName, out IBaseFilter ppFilter);

        [PreserveSig]
        int SetLogFile(IntPtr hFile);

        [PreserveSig]
        int Abort();

        [PreserveSig]
        int ShouldOperationContinue();
    }
}
