/*
 * Placement of a balloon tip's arrow, with values fixed explicitly from 0 to 6.
 */
namespace MotionTracker.EditingUI
{
  public enum BalloonTipArrowPlacement
  {
    None = 0,
    TopLeft = 1,
    TopRight = 2,
    BottomLeft = 3,
    BottomRight = 4,
    Left = 5,
    Right = 6,
  }
}
