using System;
using System.Windows;

namespace Disc2Device.Helper
{
  /// <summary>
  /// Attached setting: whether a window keeps its transparency on systems before Vista.
  /// </summary>
  public static class WindowHelper
  {
    public static readonly DependencyProperty AllowsTransparencyOnXPProperty =
        DependencyProperty.RegisterAttached("AllowsTransparencyOnXP", typeof(bool), typeof(WindowHelper), new PropertyMetadata(false));

    public static bool GetAllowsTransparencyOnXP(DependencyObject target)
    {
      if (target == null)
      {
        throw new ArgumentNullException("target");
      }
      return (bool)target.GetValue(AllowsTransparencyOnXPProperty);
    }
  }
}
