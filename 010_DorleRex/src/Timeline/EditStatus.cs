/*
 * Enumerates editing states, with None as the zero default.
 */
namespace DorleRex.Timeline
{
    public enum EditStatus
    {
        None,
        Close,
        Ready,
        Open
    }
}
