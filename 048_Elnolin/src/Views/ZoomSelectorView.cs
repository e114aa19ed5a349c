using System.Windows.Controls;

namespace Elnolin.Views
{
    /// <summary>
    /// The zoomed-area navigator shown over the image preview (BackItUpImagePreviewView). The preview's code
    /// sets nothing on it, so it is a plain, empty view.
    /// </summary>
    public class ZoomSelectorView : UserControl
    {
    }
}
