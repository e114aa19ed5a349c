using System.Windows;

namespace PlaybackLibrary
{
    /// <summary>
    /// A mouse event on the render surface, handed to the disc menu: where it happened and
    /// whether it was a click (else a move).
    /// </summary>
    public class MouseEventParameter
    {
        public MouseEventParameter(Point position, bool isClick)
        {
            this.Position = position;
            this.IsClick = isClick;
        }

        public Point Position { get; private set; }

        public bool IsClick { get; private set; }
    }
}
