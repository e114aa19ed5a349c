// Stand-in for the COM interop struct NOSProductRegistrationLib._RemotableHandle (a window handle
// passed to the registration dialog).
namespace NOSProductRegistrationLib
{
    public struct _RemotableHandle
    {
        public int fContext;

        public __MIDL_IWinTypes_0009 u;
    }
}
