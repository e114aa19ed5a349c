using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// The rubber band of a rectangle selection on the timeline: a rectangle from StartPoint to
    /// EndPoint, drawn as a dashed outline (one brush over the other) that takes no input.
    /// </summary>
    public class RectangleSelectAdorner : Adorner
    {
        private readonly Pen _pen;
        private readonly Pen _dashPen;
        private Point _startPoint;
        private Point _endPoint;

        public RectangleSelectAdorner(UIElement adornedElement, Brush brush, Brush dashBrush, double dashLength, double thickness)
            : base(adornedElement)
        {
            IsHitTestVisible = false;
            _pen = new Pen(brush, thickness);
            _dashPen = new Pen(dashBrush, thickness);
            _dashPen.DashStyle = new DashStyle(new double[] { dashLength, dashLength }, 0);
        }

        public Point StartPoint
        {
            get { return _startPoint; }
            set
            {
                _startPoint = value;
                InvalidateVisual();
            }
        }

        public Point EndPoint
        {
            get { return _endPoint; }
            set
            {
                _endPoint = value;
                InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect rect = new Rect(_startPoint, _endPoint);
            drawingContext.DrawRectangle(null, _pen, rect);
            drawingContext.DrawRectangle(null, _dashPen, rect);
        }
    }
}
