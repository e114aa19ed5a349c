using System.Windows.Controls;

namespace BackItUp.Theme.CustomControl
{
    /// <summary>
    /// A button whose content is its image.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
