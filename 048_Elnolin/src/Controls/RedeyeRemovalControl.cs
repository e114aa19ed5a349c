using System.Windows.Controls;

namespace Elnolin.Controls
{
    /// <summary>
    /// The red-eye marking layer laid over an image in the preview (BackItUpImagePreviewView). The preview's
    /// code sets nothing on it, so it is a plain, empty layer.
    /// </summary>
    public class RedeyeRemovalControl : UserControl
    {
    }
}
