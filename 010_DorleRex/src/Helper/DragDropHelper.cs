using System.Windows;

namespace DorleRex.Helper
{
    /// <summary>
    /// Tells drags that come from outside the program (files from Windows Explorer) from the
    /// timeline's own drags.
    /// </summary>
    public static class DragDropHelper
    {
        public static bool IsFromWindowsExplorer(DragEventArgs e)
        {
            return e.Data != null && e.Data.GetDataPresent(DataFormats.FileDrop);
        }
    }
}
