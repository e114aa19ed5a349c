/*
 * Two message dialog kinds, OKType and YesNoType, numbered 0 and 1.
 */
namespace MotionTracker.EditingUI
{
    public enum MessageDialogType
    {
        OKType,
        YesNoType
    }
}
