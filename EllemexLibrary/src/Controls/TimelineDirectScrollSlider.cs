using System.Windows.Controls;

namespace Ellemex.Library.Controls
{
    /// <summary>
    /// The slider that scrolls a thumbnail list along its timeline, shown or hidden by the views;
    /// they use no member of its own.
    /// </summary>
    public class TimelineDirectScrollSlider : Slider
    {
    }
}
