/*
 * Selection levels: None by default, then Select and SelectContent as 1 and 2.
 */
namespace MotionTracker.EditingUI
{
    public enum SelectionType
    {
        None,
        Select,
        SelectContent
    }
}
