using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using SelleVan.Common;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// The insert line shown while items are dragged over the timeline: a vertical line at the
    /// drop position with a small arrow at the middle of each track the drop affects. It adds
    /// itself to the element's adorner layer, takes no input and starts hidden.
    /// </summary>
    public class DraggingLineAdroner : Adorner
    {
        private const double ArrowSize = 4;
        private readonly Pen _pen;
        private double _offset;
        private List<double> _arrowPoints = new List<double>();

        public DraggingLineAdroner(UIElement adornedElement)
            : base(adornedElement)
        {
            IsHitTestVisible = false;
            Visibility = Visibility.Hidden;
            _pen = new Pen(new SolidColorBrush(Color.FromRgb(245, 155, 25)), 2);
            _pen.Freeze();
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(adornedElement);
            if (layer != null)
                layer.Add(this);
        }

        /// <summary>
        /// How the drop places the items (insert or overwrite).
        /// </summary>
        public TrackOperateMode TrackOperateMode { get; set; }

        /// <summary>
        /// Moves the line to the given x offset; arrowPoints are the y positions of the arrows.
        /// </summary>
        public void Update(double offset, List<double> arrowPoints)
        {
            _offset = offset;
            _arrowPoints = arrowPoints ?? new List<double>();
            InvalidateVisual();
        }

        public void Detach()
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(AdornedElement);
            if (layer != null)
                layer.Remove(this);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            double height = AdornedElement.RenderSize.Height;
            drawingContext.DrawLine(_pen, new Point(_offset, 0), new Point(_offset, height));
            foreach (double y in _arrowPoints)
            {
                StreamGeometry arrow = new StreamGeometry();
                using (StreamGeometryContext context = arrow.Open())
                {
                    context.BeginFigure(new Point(_offset - ArrowSize, y - ArrowSize), true, true);
                    context.LineTo(new Point(_offset, y), true, false);
                    context.LineTo(new Point(_offset - ArrowSize, y + ArrowSize), true, false);
                }
                arrow.Freeze();
                drawingContext.DrawGeometry(_pen.Brush, null, arrow);
            }
        }
    }
}
