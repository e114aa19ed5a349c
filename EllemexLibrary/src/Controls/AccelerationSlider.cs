using System.Windows.Controls;

namespace Ellemex.Library.Controls
{
    /// <summary>
    /// The slider beside a thumbnail list that the views show or hide; the views use no member of
    /// its own.
    /// </summary>
    public class AccelerationSlider : Slider
    {
    }
}
