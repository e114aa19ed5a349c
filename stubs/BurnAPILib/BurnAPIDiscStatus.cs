// Stand-in for the BurnAPI COM library: the state of the disc in a recorder.

namespace BurnAPILib
{
    public enum BurnAPIDiscStatus
    {
        BURNAPI_DISC_STATUS_EMPTY,
        BURNAPI_DISC_STATUS_INCOMPLETE,
        BURNAPI_DISC_STATUS_READ_ONLY,
        BURNAPI_DISC_STATUS_NON_REWRITABLE
    }
}
