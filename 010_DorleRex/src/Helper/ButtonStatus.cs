/*
 * Left and right mouse button down and up states, with None as the default.
 */
namespace DorleRex.Helper
{
    public enum ButtonStatus
    {
        None,
        LeftDown,
        LeftUp,
        RightDown,
        RightUp,
    }
}
