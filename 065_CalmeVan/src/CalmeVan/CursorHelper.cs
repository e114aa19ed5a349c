using System.Windows.Input;

namespace CalmeVan
{
    /// <summary>
    /// Cursors the drag and drop handlers show.
    /// </summary>
    public static class CursorHelper
    {
        /// <summary>
        /// Shown while a drop is refused.
        /// </summary>
        public static Cursor Prohibition
        {
            get { return Cursors.No; }
        }
    }
}
