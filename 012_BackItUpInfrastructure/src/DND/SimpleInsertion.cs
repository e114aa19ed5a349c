using System.Windows;
using System.Windows.Controls;

namespace BackItUp.Infrastructure.DND
{
    /// <summary>
    /// Implements simple drop target indication for usage as target insertion logic by DragDropHelper.
    /// </summary>
    internal class SimpleInsertion
    {
        public virtual void ShowAdorner()
        {
        }

        public virtual void RemoveAdorner()
        {
        }

        public virtual Vector PrepareAutoScrolling(DragEventArgs e, ItemsControl targetItemsControl)
        {
            // No auto-scrolling here: a zero vector leaves the content where it is.
            return new Vector();
        }

        public virtual void UpdateAdornerPosition()
        {
        }

        public virtual int? InsertionIndex
        {
            // Null means this insertion logic computes no target index; callers get no insertion
            // position from the base class.
            get { return null; }
        }
    }
}
