using System.Windows.Input;

namespace DorleRex.Dialog
{
    public partial class HotKeyTextBox
    {
        /// <summary>
        /// A click into the box only gives it focus, so the focus handler's select-all isn't undone
        /// by the click placing the caret.
        /// </summary>
        private void HotKeyTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsKeyboardFocusWithin)
            {
                Focus();
                e.Handled = true;
            }
        }
    }
}
