/*
 * Draws a horizontal orange line across an element to mark where a dragged track would be
 * inserted. UpdatePosition clamps the vertical position to the element's height and asks the
 * adorner layer to redraw. LineWidth sets how far the line runs from the left edge.
 */
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media;

namespace MotionTracker.EditingUI
{
    public class TrackDragLineAdorner : Adorner
    {
        FrameworkElement _adornedElement;
        Pen _pen;
        private double posY;
        private double _lineWidth = 180;
        public TrackDragLineAdorner(FrameworkElement adornedElement)
            : base(adornedElement)
        {
            // Store the element being adorned
            _adornedElement = adornedElement;
            // Disabled, not focusable and not hit-testable, so the line never takes mouse or
            // keyboard input away from the drop target beneath it.
            IsEnabled = false;
            // Make sure we're not focusable
            Focusable = false;
            IsHitTestVisible = false;
            _pen = new Pen(new SolidColorBrush(Color.FromRgb(245, 155, 25)), 1);
            _pen.Thickness = 2;
        }
        public double LineWidth
        {
            get { return _lineWidth; }
            set { _lineWidth = value; }
        }

        protected override void OnRender(DrawingContext dc)
        {
            dc.DrawLine(_pen, new Point(0, posY), new Point(LineWidth, posY));
        }
        public void UpdatePosition(double posY)
        {
            // Example: on an element 40 high, -5 draws at 0 and 41 draws at 40, so the line always
            // stays on an edge of the element.
            if (posY < 0)
            {
                this.posY = 0;
            }
            else if (posY > _adornedElement.RenderSize.Height)
            {
                this.posY = _adornedElement.RenderSize.Height;
            }
            else
            {
                this.posY = posY;
            }
            // The parent is null until the adorner is added to a layer; once it is, Update makes
            // OnRender draw at the new position.
            AdornerLayer adornerLayer = VisualTreeHelper.GetParent(this) as AdornerLayer;
            if (adornerLayer != null)
                adornerLayer.Update(_adornedElement);
        }
    }
}
