using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Framework.UXLibrary.Dialogs;

namespace Ellemex.Framework.UXLibrary
{
    /// <summary>
    /// The framework's plain message box: the message with an OK button, in a MessageBoxDlg.
    /// </summary>
    public static class MessageBox
    {
        /// <summary>
        /// Shows the message and waits until the user closes it.
        /// </summary>
        /// <param name="message">Message to show</param>
        /// <param name="caption">Title of the dialog window</param>
        /// <returns>The button the user pressed (Cancel when the window was closed)</returns>
        public static PredefinedButtonId Show(string message, string caption)
        {
            MessageBoxDlg dlg = new MessageBoxDlg(caption, message);
            dlg.ShowDialog();
            return dlg.Result;
        }
    }
}
