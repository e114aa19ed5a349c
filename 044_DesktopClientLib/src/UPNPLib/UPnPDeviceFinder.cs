using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace UPNPLib {
    /// <summary>
    /// Local COM import of the UPnP device finder coclass (CLSID E2085F28-FEB7-404A-B8E7-E659BDEAAA02)
    /// under its default interface; DeviceFinder creates it from the CLSID and casts to it.
    /// </summary>
    [Guid("ADDA3D55-6F72-4319-BFF9-18600A539B10")]
    [ComImport]
    [CoClass(typeof(object))]
    public interface UPnPDeviceFinder : IUPnPDeviceFinder {
    }
}
