/*
 * Arrow positions for a balloon tip, including None, and an item category of Removed or Kept.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Ellemex.Duplicate.Controls
{
    public enum BalloonTipArrowPlacement
    {
        None,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Left,
        Right
    }

    public enum Category
    {
        Removed,
        Kept,
    }
}
