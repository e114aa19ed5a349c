using System.Windows.Controls;

namespace DorleRex.View
{
    /// <summary>
    /// The position slider of the full-screen playback controls. Its zoom markers are drawn beside it
    /// (the controls' marker row), from the zoom manager attached to it.
    /// </summary>
    public class MarkerSlider : Slider
    {
    }
}
