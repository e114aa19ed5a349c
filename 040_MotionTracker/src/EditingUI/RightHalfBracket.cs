using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// The magnet mark on the right edge of a transition: a bracket "]" half as high as the item. It takes no input.
    /// </summary>
    public class RightHalfBracket : Adorner
    {
        private const double ArmLength = 4;
        private readonly Pen _pen;
        private readonly double _height;

        public RightHalfBracket(UIElement adornedElement, double height)
            : base(adornedElement)
        {
            IsHitTestVisible = false;
            _height = height;
            _pen = new Pen(new SolidColorBrush(Color.FromRgb(245, 155, 25)), 2);
            _pen.Freeze();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            double height = _height / 2;
            double x = AdornedElement.RenderSize.Width;
            double arm = -ArmLength;
            drawingContext.DrawLine(_pen, new Point(x, 0), new Point(x, height));
            drawingContext.DrawLine(_pen, new Point(x, 0), new Point(x + arm, 0));
            drawingContext.DrawLine(_pen, new Point(x, height), new Point(x + arm, height));
        }
    }
}
