/*
 * Drag operation states; None is the zero default.
 */
namespace DorleRex.Helper
{
    public enum DragStatus
    {
        None,
        NotAllowed,
        Move,
        Add,
        ReplacePlaceholder
    }
}
