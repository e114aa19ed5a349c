/*
 * The three answers a custom message box returns, numbered 0 to 2 by default.
 */
namespace MotionTracker.EditingUI
{
  public enum CustomMessageBoxResult
  {
    Yes,
    No,
    Cancel
  }
}
