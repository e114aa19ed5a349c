using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// Enumerates a pin's preferred media types (strmif.h); each fetched AM_MEDIA_TYPE is freed by the caller.
    /// </summary>
    [ComImport, Guid("89c31040-846b-11ce-97d3-00aa0055595a"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumMediaTypes
    {
        [PreserveSig]
        int Next(int cMediaTypes, [Out] IntPtr[] ppMediaTypes, IntPtr pcFetched);

        [PreserveSig]
        int Skip(int cMediaTypes);

        [PreserveSig]
        int Reset();

        [PreserveSig]
        int Clone(out IEnumMediaTypes ppEnum);
    }
}
