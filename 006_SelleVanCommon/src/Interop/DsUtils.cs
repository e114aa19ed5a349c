using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// Media type helpers.
    /// </summary>
    public static class DsUtils
    {
        /// <summary>
        /// Frees the format block and the IUnknown that a media type holds (FreeMediaType in the
        /// DirectShow base classes) and clears them, so a second call does nothing.
        /// </summary>
        public static void FreeAMMediaType(AMMediaType mediaType)
        {
            if (mediaType == null)
            {
                return;
            }

            if (mediaType.formatSize != 0 && mediaType.formatPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(mediaType.formatPtr);
            }
            mediaType.formatSize = 0;
            mediaType.formatPtr = IntPtr.Zero;

            if (mediaType.unkPtr != IntPtr.Zero)
            {
                Marshal.Release(mediaType.unkPtr);
                mediaType.unkPtr = IntPtr.Zero;
            }
        }
    }
}
