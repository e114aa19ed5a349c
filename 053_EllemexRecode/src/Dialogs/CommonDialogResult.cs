namespace Ellemex.Recode.Dialogs
{
    /// <summary>
    /// How a CommonDlg was closed: the kind of the button pressed (Cancel when the window was closed).
    /// </summary>
    public class CommonDialogResult
    {
        public CommonDialogButtonType PressedButton { get; set; }
    }
}
