// Stand-in for the COM interop union NOSProductRegistrationLib.__MIDL_IWinTypes_0009 (the handle
// part of _RemotableHandle).
using System.Runtime.InteropServices;

namespace NOSProductRegistrationLib
{
    [StructLayout(LayoutKind.Explicit)]
    public struct __MIDL_IWinTypes_0009
    {
        [FieldOffset(0)]
        public int hInproc;

        [FieldOffset(0)]
        public int hRemote;
    }
}
