/*
 * Contract for rectangle selection that can scroll its content while dragging. UpdateSelection
 * receives both the new and previous rectangles and returns a bool.
 */
using System.Windows;
namespace BraveRex.Controls
{
    public interface ISelectionRectangleSupport
    {
        double VisibleHeight { get; }

        FrameworkElement Content { get; }

        void StartScrolling(Vector direction);

        void StopScrolling();

        bool UpdateSelection(System.Windows.Rect newRectangle, System.Windows.Rect oldRectangle);

        void ClearSelection();
    }
}
