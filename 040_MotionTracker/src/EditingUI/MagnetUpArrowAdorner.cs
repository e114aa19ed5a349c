using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// The magnet mark on the time bar: an upward arrow of the given size whose tip is at the
    /// given x position, at the bottom of the element. It takes no input.
    /// </summary>
    public class MagnetUpArrowAdorner : Adorner
    {
        private readonly double _position;
        private readonly double _size;
        private readonly Brush _brush;

        public MagnetUpArrowAdorner(UIElement adornedElement, double position, double size)
            : base(adornedElement)
        {
            IsHitTestVisible = false;
            _position = position;
            _size = size;
            _brush = new SolidColorBrush(Color.FromRgb(245, 155, 25));
            _brush.Freeze();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            double bottom = AdornedElement.RenderSize.Height;
            double half = _size / 4;
            StreamGeometry arrow = new StreamGeometry();
            using (StreamGeometryContext context = arrow.Open())
            {
                context.BeginFigure(new Point(_position, bottom - _size), true, true);
                context.LineTo(new Point(_position + half, bottom - _size + half), true, false);
                context.LineTo(new Point(_position - half, bottom - _size + half), true, false);
            }
            arrow.Freeze();
            drawingContext.DrawGeometry(_brush, null, arrow);
            drawingContext.DrawLine(new Pen(_brush, 1), new Point(_position, bottom - _size + half), new Point(_position, bottom));
        }
    }
}
