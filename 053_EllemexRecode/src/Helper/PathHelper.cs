using Ellemex.Recode.Utilities;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ellemex.Recode.Helper
{
  /// <summary>
  /// Wrpper for getting data from the static misc class to compact paths to fit into a given <see cref="Control"></see>
  /// </summary>
  internal class PathHelper
  {
    /// <summary>
    /// Compacts the original file path and displays it in the specified control.
    /// </summary>
    /// <param name="control">The control where the compacted file path should be displayed.</param>
    /// <param name="typeFace">The type face used for calculating the string lenght.</param>
    /// <param name="flowDirection">Direction of text flow.</param>
    ///<param name="path">The path to compact</param>
    public static string GetCompactedPath(Control control, Typeface typeFace, string path, FlowDirection flowDirection, double fontSize)
    {
  
      // Returns empty for an empty path, or for a control that has not been laid out yet (width
      // 0).
      if (string.IsNullOrEmpty(path) || control.ActualWidth <= 0)
      {
        return String.Empty;
      }
      FormattedText fText = new FormattedText(path, System.Globalization.CultureInfo.CurrentCulture, flowDirection, typeFace, fontSize, control.Foreground);
      if (fText.Width > control.ActualWidth)
      {
        StringBuilder buffer = new StringBuilder(path);
        // Estimates how many characters fit by scaling the path length by the ratio of available
        // to measured width. For example, 100 characters measuring 400px in a 200px control gives
        // 50 characters.
        NativeMethods.PathCompactPathEx(buffer, path, (int)Math.Floor(path.Length * control.ActualWidth / fText.Width), 0);
        path = buffer.ToString();
      }
      return path;
    }
  }
}
