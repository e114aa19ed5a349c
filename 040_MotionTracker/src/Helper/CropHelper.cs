/*
 * Crop settings: aspect ratio presets, crop shape, and which horizontal and vertical edges are
 * involved. CropAspectRatio defaults to SameAsSource, and the other enums default to None.
 */
using System.Windows;

namespace MotionTracker.Helper
{
  public enum CropAspectRatio
  {
    SameAsSource,
    None,
    AR4_3,
    AR16_9,
    AR16_10,
    AR21_9
  }

  public enum CropMode
  {
    None,
    Rectangle,
    Oval
  }

  public enum HorizontalEdge
  {
    None,
    Left,
    Right
  }

  public enum VerticalEdge
  {
    None,
    Top,
    Bottom
  }
}
