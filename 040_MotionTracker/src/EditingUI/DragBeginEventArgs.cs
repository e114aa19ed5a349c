using System;
using System.Windows;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// A drag begins: the element it starts from and the point where the mouse went down.
    /// </summary>
    public class DragBeginEventArgs : EventArgs
    {
        public DragBeginEventArgs(UIElement source, Point startPoint)
        {
            Source = source;
            StartPoint = startPoint;
        }

        public UIElement Source { get; private set; }

        public Point StartPoint { get; private set; }
    }
}
