// Stand-in for the file dialog COM library (EllemexFileDialogCFLib): the file dialog, shown as the
// Windows Forms open-file dialog. The mode's multi-select and shortcut flags apply; the dialog has
// its own OK button text and language, so OkButtonCaption and LanguageCode change nothing.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace EllemexFileDialogCFLib
{
    public class EllemexFileDlgClass : INFDModalDlg
    {
        public EllemexFileDlgClass()
        {
            FileSelection = new FileSelection(Enumerable.Empty<string>());
        }

        public uint Mode { get; set; }

        /// <summary>The folder the dialog opens in; after a confirmed dialog, the folder picked from.</summary>
        public string Directory { get; set; }

        public string LanguageCode { get; set; }

        public string OkButtonCaption { get; set; }

        public string DialogCaption { get; set; }

        public FileSelection FileSelection { get; private set; }

        public int DoModal(int parentWindow)
        {
            using (var dialog = new OpenFileDialog
            {
                Multiselect = (Mode & (uint)Flags.FDM_ALLOW_MULTIFILESELECT) != 0,
                DereferenceLinks = (Mode & (uint)Flags.FDM_HIDE_ALIASES) != 0,
                InitialDirectory = Directory ?? string.Empty,
                Title = DialogCaption ?? string.Empty,
                CheckFileExists = true
            })
            {
                var result = parentWindow == 0 ? dialog.ShowDialog() : dialog.ShowDialog(new ParentWindow(new IntPtr(parentWindow)));
                if (result != DialogResult.OK)
                {
                    return 0;
                }

                FileSelection = new FileSelection(dialog.FileNames);
                Directory = Path.GetDirectoryName(dialog.FileNames.First());
                return 1;
            }
        }

        private sealed class ParentWindow : IWin32Window
        {
            public ParentWindow(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }
    }
}
