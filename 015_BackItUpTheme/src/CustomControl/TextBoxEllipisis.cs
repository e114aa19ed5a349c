using System.Windows.Controls;

namespace BackItUp.Theme.CustomControl
{
    /// <summary>
    /// The text box that shows a path; it holds the full path in Text.
    /// </summary>
    public class TextBoxEllipisis : TextBox
    {
    }
}
