using System.Windows.Controls;

namespace Ellemex.Library.Controls
{
    /// <summary>
    /// A balloon-shaped tip holding any content; its look comes from the style the views give it.
    /// </summary>
    public class BalloonTip : ContentControl
    {
    }
}
