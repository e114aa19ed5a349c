using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// Seeks a stream or the whole graph (strmif.h).
    /// </summary>
    [ComImport, Guid("36b73880-c2c8-11cf-8b46-00805f6cef60"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMediaSeeking
    {
        [PreserveSig]
        int GetCapabilities(out AMSeekingSeekingCapabilities pCapabilities);

        [PreserveSig]
        int CheckCapabilities(ref AMSeekingSeekingCapabilities pCapabilities);

        [PreserveSig]
        int IsFormatSupported([In, MarshalAs(UnmanagedType.LPStruct)] Guid pFormat);

        [PreserveSig]
        int QueryPreferredFormat(out Guid pFormat);

        [PreserveSig]
        int GetTimeFormat(out Guid pFormat);

        [PreserveSig]
        int IsUsingTimeFormat([In, MarshalAs(UnmanagedType.LPStruct)] Guid pFormat);

        [PreserveSig]
        int SetTimeFormat([In, MarshalAs(UnmanagedType.LPStruct)] Guid pFormat);

        [PreserveSig]
        int GetDuration(out long pDuration);

        [PreserveSig]
        int GetStopPosition(out long pStop);

        [PreserveSig]
        int GetCurrentPosition(out long pCurrent);

        [PreserveSig]
        int ConvertTimeFormat(out long pTarget, [In, MarshalAs(UnmanagedType.LPStruct)] Guid pTargetFormat, long Source, [In, MarshalAs(UnmanagedType.LPStruct)] Guid pSourceFormat);

        [PreserveSig]
        int SetPositions([In, Out, MarshalAs(UnmanagedType.LPStruct)] DsLong pCurrent, AMSeekingSeekingFlags dwCurrentFlags, [In, Out, MarshalAs(UnmanagedType.LPStruct)] DsLong pStop, AMSeekingSeekingFlags dwStopFlags);

        [PreserveSig]
        int GetPositions(out long pCurrent, out long pStop);

        [PreserveSig]
        int GetAvailable(out long pEarliest, out long pLatest);

        [PreserveSig]
        int SetRate(double dRate);

        [PreserveSig]
        int GetRate(out double pdRate);

        [PreserveSig]
        int GetPreroll(out long pllPreroll);
    }
}
