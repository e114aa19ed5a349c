using System.Windows;
using SelleVan.Common;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// A drag source: starts the drag and gives the adorner shown while dragging and its offset.
    /// GetRelativeOffset also says, through isVisible, whether the adorner shows.
    /// </summary>
    public interface IDragBeginHandler
    {
        DragAdorner DragAdorner { get; }

        Point GetRelativeOffset(ref bool isVisible);

        void OnDragBegin(DragBeginEventArgs e);

        void OnGiveFeedback(GiveFeedbackEventArgs e);
    }
}
