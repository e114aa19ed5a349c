using System.Collections.Generic;

namespace Ellemex.Recode.Dialogs
{
    /// <summary>
    /// What a CommonDlg shows: its title, its main text and its buttons.
    /// </summary>
    public class CommonDialogStructure
    {
        public string Title { get; set; }
        public string MainInfo { get; set; }
        public IList<CommonDialogButtonStructure> Buttons { get; set; }
    }
}
