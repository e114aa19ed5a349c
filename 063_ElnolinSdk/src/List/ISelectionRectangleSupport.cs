using System.Windows;

namespace Elnolin.Sdk.List
{
    /// <summary>
    /// A panel that a <see cref="SelectionRectangle"/> selects items in: Content is the element the
    /// rectangle is drawn over, and the panel scrolls while the rectangle is dragged beyond its
    /// visible part.
    /// </summary>
    public interface ISelectionRectangleSupport
    {
        double VisibleHeight { get; }

        FrameworkElement Content { get; }

        void StartScrolling(Vector direction);

        void StopScrolling();

        /// <summary>
        /// Selects the items in the new rectangle and returns whether the selection changed.
        /// </summary>
        bool UpdateSelection(Rect newRectangle, Rect oldRectangle);

        void ClearSelection();
    }
}
