/*
 * Drag start callbacks for WPF; GetRelativeOffset reports visibility back through its ref bool
 * argument.
 */
using System.Collections.Generic;
using System.Windows;

namespace DorleRex.Helper
{
    public interface IDragBeginHandler
    {
        List<DragAdorner> DragAdorners { get; }

        Point GetRelativeOffset(ref bool isVisible);

        void OnDragBegin(DragBeginEventArgs e);

        void OnGiveFeedback(GiveFeedbackEventArgs e);
    }
}
