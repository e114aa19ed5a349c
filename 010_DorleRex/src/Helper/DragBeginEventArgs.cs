using System;
using System.Windows;

namespace DorleRex.Helper
{
    /// <summary>
    /// The start of a drag: the element dragged and where it was grabbed.
    /// </summary>
    public class DragBeginEventArgs : EventArgs
    {
        public DragBeginEventArgs(UIElement source, Point position)
        {
            Source = source;
            Position = position;
        }

        public UIElement Source { get; private set; }

        public Point Position { get; private set; }
    }
}
