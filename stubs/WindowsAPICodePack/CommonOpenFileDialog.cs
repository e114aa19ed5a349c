// Stand-in for Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog of the Windows API Code Pack: the
// Windows Forms folder browser when IsFolderPicker is set, else the Windows Forms open-file dialog.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Shell;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public class CommonOpenFileDialog : IDisposable
    {
        public bool Multiselect { get; set; }

        public bool IsFolderPicker { get; set; }

        /// <summary>
        /// Nothing here reads this; in the Code Pack dialog it lets shell items outside the file
        /// system, such as libraries, be chosen.
        /// </summary>
        public bool AllowNonFileSystemItems { get; set; }

        public bool EnsurePathExists { get; set; }

        public string Title { get; set; }

        public Collection<CommonFileDialogFilter> Filters { get; } = new Collection<CommonFileDialogFilter>();

        /// <summary>The chosen file or folder; the first one when several are chosen.</summary>
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            try
            {
                return Show();
            }
            catch (Exception e)
            {
                throw new ShellException("The dialog failed.", e);
            }
        }

        private CommonFileDialogResult Show()
        {
            if (IsFolderPicker)
            {
                using (var dialog = new FolderBrowserDialog { Description = Title, ShowNewFolderButton = false })
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return CommonFileDialogResult.Cancel;
                    }
                    FileName = dialog.SelectedPath;
                    return CommonFileDialogResult.Ok;
                }
            }
            using (var dialog = new OpenFileDialog
            {
                Title = Title,
                Multiselect = Multiselect,
                CheckPathExists = EnsurePathExists,
                CheckFileExists = EnsurePathExists,
                Filter = string.Join("|", Filters.Select(filter => filter.DisplayName + "|" + filter.ExtensionList)),
            })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return CommonFileDialogResult.Cancel;
                }
                FileName = dialog.FileName;
                return CommonFileDialogResult.Ok;
            }
        }

        /// <summary>
        /// Empty here; the Code Pack dialog releases its native dialog object.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
