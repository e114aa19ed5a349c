using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Base of the adorners that mark a drop/insertion target during a drag/drop. It adds itself to
    /// the adorner layer it is given; the subclasses draw over the adorned element's bounds with the
    /// shared grey pen and corner marks.
    /// </summary>
    public class InsertionAdorner : Adorner
    {
        private const double HalfTriangleSize = 5;

        private static readonly Pen grayPen = CreateGrayPen();

        protected InsertionAdorner(bool isSeparatorHorizontal, bool isInFirstHalf, UIElement adornedElement, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            this.IsSeparatorHorizontal = isSeparatorHorizontal;
            this.IsHitTestVisible = false;
            adornerLayer.Add(this);
        }

        public static Pen GrayPen
        {
            get { return grayPen; }
        }

        protected bool IsSeparatorHorizontal { get; private set; }

        /// <summary>
        /// The adorned element's bounds in its own coordinates.
        /// </summary>
        protected Rect CalculateRect()
        {
            return new Rect(this.AdornedElement.RenderSize);
        }

        /// <summary>
        /// Fills a small right-angled triangle whose right angle sits on the point; at angle 0 its
        /// legs run right and down, other angles (degrees, clockwise) turn it about the point.
        /// </summary>
        public static void DrawHalfTriangle(DrawingContext drawingContext, Point point, double angle)
        {
            var triangle = new StreamGeometry();
            using (StreamGeometryContext context = triangle.Open())
            {
                context.BeginFigure(point, true, true);
                context.LineTo(new Point(point.X + HalfTriangleSize, point.Y), false, false);
                context.LineTo(new Point(point.X, point.Y + HalfTriangleSize), false, false);
            }
            triangle.Transform = new RotateTransform(angle, point.X, point.Y);
            triangle.Freeze();
            drawingContext.DrawGeometry(grayPen.Brush, null, triangle);
        }

        private static Pen CreateGrayPen()
        {
            var pen = new Pen(Brushes.Gray, 2);
            pen.Freeze();
            return pen;
        }
    }
}
