// Stand-in for the folder scanner engine's coclass interface PathScanner (CLSID 4D0BDEF2-D095-4AFB-ABED-DAC9238A33AD).
using System.Runtime.InteropServices;

namespace FolderScannerEngineLib
{
    [ComVisible(true)]
    [Guid("6E1C8F0A-2B7D-4E93-8A51-3C4D9F2E7B21")]
    public interface PathScanner : IPathScanner
    {
    }
}
