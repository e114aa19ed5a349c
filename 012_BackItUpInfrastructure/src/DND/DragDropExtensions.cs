using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BackItUp.Infrastructure.DND
{
    public static class DragDropExtensions
    {
        public static bool IsOrientationSet(this DragDropOrientations self, DragDropOrientations orientation)
        {
            // True only when every flag in orientation is set; a combined mask needs all of its
            // bits.
            return ((self & orientation) == orientation);
        }

        /// <summary>
        /// Determines whether a <see cref="System.Windows.DragEventArgs"/> instance was produced from a valid drag source.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.DragEventArgs"/> instance.</param>
        /// <returns>
        /// 	<c>true</c> if the DragDrop source is internal; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDragSourceInternal(this DragEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            // Only the first data format is checked, so data whose first format is not the
            // DragDropHelper type name counts as external.
            return e.Data != null && e.Data.GetFormats().FirstOrDefault() == typeof(DragDropHelper).FullName;
        }
    }
}
