using System.Runtime.InteropServices;

namespace BackItUp.Infrastructure.UPnP
{
    /// <summary>
    /// Handed to NUPnPScan_Init. The callers set nothing in it, so the native defaults apply.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct NUPnPScanInitInfo
    {
    }
}
