// Stand-in for the BurnAPI COM library: the result of a burn.

namespace BurnAPILib
{
    public enum BurnAPILib_BurnError
    {
        BURNAPILIB_NOERROR,
        BURNAPILIB_USER_ABORT,
        BURNAPILIB_WRITE_ERROR
    }
}
