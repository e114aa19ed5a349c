using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Ellemex.MediaLibrary
{
    /// <summary>
    /// What the views do with a media item through the Windows shell, and whether it is a library item.
    /// </summary>
    public static class IMediaItemExtensions
    {
        /// <summary>
        /// Whether the item is one of the library's own items (an item of a device or of an outside
        /// list is not). A missing item is not.
        /// </summary>
        public static bool IsMediaItemInLibrary(this IUIMediaItem item)
        {
            return item != null && item.IsInLibrary;
        }

        /// <summary>
        /// Whether a selection can only be used in part: some of its items are offline (their files
        /// can't be reached now), so the actions that need the files are not offered for it.
        /// </summary>
        public static bool IsLimitedFunctionality(this IEnumerable<IUIMediaItem> items)
        {
            return items != null && items.Any(item => item != null && item.IsFileOffline);
        }

        /// <summary>
        /// Opens the Windows Explorer at the item's file, with the file selected (local files only).
        /// </summary>
        public static void OpenInWindowsExplorer(this IUIMediaItem item)
        {
            if (item != null && item.Uri != null && item.Uri.IsFile)
            {
                Process.Start("explorer.exe", "/select,\"" + item.Uri.LocalPath + "\"");
            }
        }

        /// <summary>
        /// Prints the item's file with the application the shell registers for printing its type
        /// (local files only).
        /// </summary>
        public static void PrintItem(this IUIMediaItem item)
        {
            if (item != null && item.Uri != null && item.Uri.IsFile)
            {
                Process.Start(new ProcessStartInfo(item.Uri.LocalPath) { Verb = "print", UseShellExecute = true });
            }
        }
    }
}
