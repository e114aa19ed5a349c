using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Framework.UXLibrary.Dialogs;
using SelleVan.NVResources;

namespace SelleVan
{
    /// <summary>
    /// Asks whether the video file is to be imported (Yes/No); CanImport holds the answer.
    /// </summary>
    public class AskImportVideoFileDialog : MessageBoxDlg
    {
        public AskImportVideoFileDialog(string fileName)
            : base(Strings.EditingUIDialogSelleVan, fileName, UseButtons.YesNo, PredefinedButtonId.Yes)
        {
        }

        public bool CanImport
        {
            get { return Result == PredefinedButtonId.Yes; }
        }
    }
}
