using System.Windows.Controls;

namespace BackItUp.Theme.CustomControl
{
    /// <summary>
    /// A text block for a page's main information line.
    /// </summary>
    public class EnhancedTextBlock : TextBlock
    {
    }
}
