using System.Windows;

namespace CalmeVan
{
    /// <summary>
    /// Tells drags of files from outside the program (Windows Explorer) from the program's own
    /// drags. (DorleRex has the same helper; it is a program, so each keeps its copy.)
    /// </summary>
    public static class DragDropHelper
    {
        public static bool IsFromWindowsExplorer(DragEventArgs e)
        {
            return e.Data != null && e.Data.GetDataPresent(DataFormats.FileDrop);
        }
    }
}
