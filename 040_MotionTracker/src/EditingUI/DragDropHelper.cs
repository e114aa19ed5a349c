using System.IO;
using System.Linq;
using System.Windows;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// What a drag carries: files dragged from Windows Explorer (a file drop) or the program's own
    /// data (clips, effects, tracks, clip art).
    /// </summary>
    public static class DragDropHelper
    {
        /// <summary>
        /// Whether the drag carries files from Explorer.
        /// </summary>
        public static bool IsFromWindowsExplorer(DragEventArgs e)
        {
            return e != null && e.Data != null && e.Data.GetDataPresent(DataFormats.FileDrop);
        }

        /// <summary>
        /// The paths of the dragged files, or null when the drag carries none; with existingOnly,
        /// only the paths of files that exist.
        /// </summary>
        public static string[] GetDragFiles(DragEventArgs e, bool existingOnly)
        {
            if (!IsFromWindowsExplorer(e))
            {
                return null;
            }
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files == null)
            {
                return null;
            }
            return existingOnly ? files.Where(File.Exists).ToArray() : files;
        }
    }
}
