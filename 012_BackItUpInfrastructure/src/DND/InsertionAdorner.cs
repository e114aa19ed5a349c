namespace BackItUp.Infrastructure.DND
{
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// Represents an adorner that shows where a dragged item will be inserted: a separator line on
    /// the side (first or second half) of the adorned element that the mouse is over.
    /// </summary>
    public class InsertionAdorner : Adorner
    {
        private const double TriangleWidth = 4;

        private readonly AdornerLayer adornerLayer;

        public static Pen GrayPen { get; private set; }

        static InsertionAdorner()
        {
            GrayPen = new Pen { Brush = Brushes.Gray, Thickness = 2 };
            GrayPen.Freeze();
        }

        protected InsertionAdorner(bool isSeparatorHorizontal, bool isInFirstHalf, UIElement adornedElement, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            this.IsSeparatorHorizontal = isSeparatorHorizontal;
            this.IsInFirstHalf = isInFirstHalf;
            this.adornerLayer = adornerLayer;
            this.IsHitTestVisible = false;
            this.adornerLayer.Add(this);
        }

        public bool IsSeparatorHorizontal { get; private set; }

        public bool IsInFirstHalf { get; set; }

        public static InsertionAdorner Create(bool isSeparatorHorizontal, bool isInFirstHalf, UIElement adornedElement, AdornerLayer adornerLayer)
        {
            return new InsertionAdorner(isSeparatorHorizontal, isInFirstHalf, adornedElement, adornerLayer);
        }

        public void Detach()
        {
            this.adornerLayer.Remove(this);
        }

        /// <summary>
        /// The adorned element's bounds, where the separator and its marks are drawn.
        /// </summary>
        protected Rect CalculateRect()
        {
            return new Rect(this.AdornedElement.RenderSize);
        }

        /// <summary>
        /// Draws a small right-angled triangle at the point, turned by the angle in degrees.
        /// </summary>
        public static void DrawHalfTriangle(DrawingContext drawingContext, Point origin, double angle)
        {
            var geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                context.BeginFigure(origin, true, true);
                context.LineTo(new Point(origin.X + TriangleWidth, origin.Y), false, false);
                context.LineTo(new Point(origin.X, origin.Y + TriangleWidth), false, false);
            }
            geometry.Transform = new RotateTransform(angle, origin.X, origin.Y);
            geometry.Freeze();
            drawingContext.DrawGeometry(GrayPen.Brush, null, geometry);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect rect = this.CalculateRect();
            Point start;
            Point end;
            if (this.IsSeparatorHorizontal)
            {
                double y = this.IsInFirstHalf ? rect.Top : rect.Bottom;
                start = new Point(rect.Left, y);
                end = new Point(rect.Right, y);
            }
            else
            {
                double x = this.IsInFirstHalf ? rect.Left : rect.Right;
                start = new Point(x, rect.Top);
                end = new Point(x, rect.Bottom);
            }
            drawingContext.DrawLine(GrayPen, start, end);
        }
    }
}
