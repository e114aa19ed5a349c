/*
 * Declares the COM interface for asynchronous UPnP device searches: CreateAsyncFind returns an
 * integer handle, which is then passed to StartAsyncFind to begin the search or to CancelAsyncFind
 * to stop it.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace UPNPLib {
    [Guid("ADDA3D55-6F72-4319-BFF9-18600A539B10")]
    [TypeIdentifier]
    [ComImport]
    public interface IUPnPDeviceFinder {
        /// <summary>
        /// The callback is marshalled as a bare IUnknown, so the interface type itself does not
        /// restrict which object can be passed.
        /// </summary>
        [DispId(1610744812)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int CreateAsyncFind([In][MarshalAs(UnmanagedType.BStr)] string bstrTypeURI, [In] uint dwFlags, [In][MarshalAs(UnmanagedType.IUnknown)] object punkDeviceFinderCallback);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610744813)]
        void StartAsyncFind([In] int lFindData);

        [DispId(1610744814)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CancelAsyncFind([In] int lFindData);
    }
}
