using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Elnolin.Sdk.Dialogs
{
    /// <summary>
    /// The folder browsing of the options dialog.
    /// </summary>
    public static class OptionDialog
    {
        /// <summary>
        /// Lets the user pick a folder, starting at <paramref name="initialFolder"/>; null when the user cancels.
        /// </summary>
        public static string BrowseForFolder(string initialFolder)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (!string.IsNullOrEmpty(initialFolder) && Directory.Exists(initialFolder))
                {
                    dialog.SelectedPath = initialFolder;
                }

                return dialog.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(dialog.SelectedPath) ? dialog.SelectedPath : null;
            }
        }

        /// <summary>
        /// Lets the user pick a folder for saving (the output dialogs), starting at
        /// <paramref name="initialFolder"/>; null when the user cancels. The system folder dialog
        /// lists drives and folders alone, so no node kind other than None (what the callers pass)
        /// changes what it shows.
        /// </summary>
        public static string BrowseForSelectFolder(string initialFolder, Ellemex.Framework.Toolkit.TreeProvider.NodeAttributes nodeAttributes)
        {
            return BrowseForFolder(initialFolder);
        }

        /// <summary>
        /// Lets the user pick a folder to add to the library, starting at <paramref name="initialFolder"/>.
        /// Null when the user cancels; else the folder data that an IndexedFolder is made from:
        /// "path" and "localPath" (the folder), "mediatypestring" (the media kinds to scan, when given).
        /// </summary>
        /// <param name="indexedFolders">The folders already in the library with their media kinds.</param>
        public static Dictionary<string, string> BrowseForAddFolder(string initialFolder, Dictionary<string, IEnumerable<string>> indexedFolders, string mediaTypeString)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (!string.IsNullOrEmpty(initialFolder) && Directory.Exists(initialFolder))
                {
                    dialog.SelectedPath = initialFolder;
                }

                if (dialog.ShowDialog() != DialogResult.OK || string.IsNullOrEmpty(dialog.SelectedPath))
                {
                    return null;
                }

                var folderData = new Dictionary<string, string>
                {
                    { "path", dialog.SelectedPath },
                    { "localPath", dialog.SelectedPath }
                };
                if (!string.IsNullOrEmpty(mediaTypeString))
                {
                    folderData.Add("mediatypestring", mediaTypeString);
                }

                return folderData;
            }
        }
    }
}
