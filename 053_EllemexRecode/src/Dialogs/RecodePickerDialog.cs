using System;
using System.IO;

namespace Ellemex.Recode.Dialogs
{
    /// <summary>
    /// Lets the user pick a folder, starting at the current one.
    /// </summary>
    public static class RecodePickerDialog
    {
        /// <summary>The folder picked, or null when the user cancelled.</summary>
        public static string SelectFolder(string currentPath)
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (!string.IsNullOrEmpty(currentPath) && Directory.Exists(currentPath))
                {
                    dialog.SelectedPath = currentPath;
                }
                return dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dialog.SelectedPath : null;
            }
        }
    }
}
