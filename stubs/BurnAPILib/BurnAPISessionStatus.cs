// Stand-in for the BurnAPI COM library: the state of the last session on a disc.

namespace BurnAPILib
{
    public enum BurnAPISessionStatus
    {
        BURNAPI_SESSION_STATUS_EMPTY,
        BURNAPI_SESSION_STATUS_APPENDABLE
    }
}
