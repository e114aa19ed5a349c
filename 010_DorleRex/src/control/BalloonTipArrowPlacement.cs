/*
 * Positions where a balloon tip's arrow can sit, with None as the zero default.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace DorleRex.control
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
}
