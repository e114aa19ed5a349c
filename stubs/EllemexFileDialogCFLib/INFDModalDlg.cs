// Stand-in for the file dialog COM library (EllemexFileDialogCFLib): showing the dialog modally.
namespace EllemexFileDialogCFLib
{
    public interface INFDModalDlg
    {
        /// <summary>
        /// Shows the dialog over the window with the given handle (0: none); 1 when the user
        /// confirmed a selection, 0 when the dialog was cancelled.
        /// </summary>
        int DoModal(int parentWindow);
    }
}
