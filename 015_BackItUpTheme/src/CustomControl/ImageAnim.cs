using System.Windows.Controls;

namespace BackItUp.Theme.CustomControl
{
    /// <summary>
    /// The busy animation that views show while they wait; its art is a blank placeholder.
    /// </summary>
    public class ImageAnim : Image
    {
    }
}
