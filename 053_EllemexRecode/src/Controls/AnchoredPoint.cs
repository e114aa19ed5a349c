using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Ellemex.Recode.Controls
{
    /// <summary>
    /// - Representation of position within a 2D area
    /// </summary>
    public enum AnchoredPoint
    {
        /// <summary>
        /// Row-major order from 0 to 8, so the row is value / 3 and the column is value % 3.
        /// </summary>
        Northwest = 0,
        North,
        Northeast,
        West,
        Center,
        East,
        Southwest,
        South,
        Southeast,
    };
}
