using Ellemex.Framework.UXLibrary.Controls;

namespace SelleVan.EditingUI
{
    /// <summary>
    /// The editor's message window: the framework's message dialog with the caller's content in it.
    /// </summary>
    public class MessageBoxDlg : Ellemex.Framework.UXLibrary.Dialogs.MessageBoxDlg
    {
        public MessageBoxDlg(PredefinedButtonId[] buttons, PredefinedButtonId defaultButton)
            : base(buttons, defaultButton)
        {
        }
    }
}
