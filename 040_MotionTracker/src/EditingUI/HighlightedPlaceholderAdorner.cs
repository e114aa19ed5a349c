/*
 * Draws a single outline rectangle over the adorned element to mark a placeholder's frame. The
 * constructor reads the placeholder's position, anchor, scale, rotation and native scale once and
 * converts the fractional values into pixels of the element's desired size. OnRender then replays
 * these values as a stack of transforms around that one rectangle.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MotionTracker.EditingUI
{
    public class HighlightedPlaceholderAdorner : Adorner
    {
        private const double PenThinkness = 2.0;
        private static readonly Brush BorderBrush = new SolidColorBrush(Color.FromRgb(31, 71, 51));

        Pen _pen;
        private Size _size;
        private Size _drawingSize;
        private Point _position;
        private Point _anchorPoint;
        private double _scaleX;
        private double _scaleY;
        private double _rotation;

        public HighlightedPlaceholderAdorner(UIElement adornedElement, ItemPreviewViewModel placeholder) : base(adornedElement)
        {
            if (adornedElement == null)
            {
                SelleVan.Common.NVTrace.ErrorOutput("adornedElement cannot be null in HighlightedPlaceholderAdorner constructor");
            }

            _size = new Size(adornedElement.DesiredSize.Width, adornedElement.DesiredSize.Height);
            _position = new Point(_size.Width * placeholder.PositionValueX, _size.Height * placeholder.PositionValueY);
            _anchorPoint = new Point(placeholder.AnchorPointValueX, placeholder.AnchorPointValueY);
            _scaleX = placeholder.ScaleHorizontal;
            _scaleY = placeholder.ScaleVertical;
            _rotation = placeholder.RotationValue;

            _drawingSize = new Size(_size.Width * placeholder.NativeScaleHorizontal, _size.Height * placeholder.NativeScaleVertical);

            // Dividing by the smaller scale cancels the scale transform applied in OnRender, so
            // with scales 0.5 and 2 the pen is 4 wide and still shows as 2 on the shrunk axis.
            _pen = new Pen(BorderBrush, PenThinkness / Math.Min(_scaleX, _scaleY));

            _pen.Freeze();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Point anchor = new Point(_size.Width * _anchorPoint.X, _size.Height * _anchorPoint.Y);
            Point offsetAnchor = new Point(_position.X - anchor.X, _position.Y - anchor.Y);

            // Transforms pushed later act on the drawing first, so the rectangle is rotated, then
            // scaled around the anchor, then moved so the anchor lands on the placeholder
            // position; the three Pop calls below must match these three pushes.
            drawingContext.PushTransform(new TranslateTransform(offsetAnchor.X, offsetAnchor.Y));
            drawingContext.PushTransform(new ScaleTransform(_scaleX, _scaleY, anchor.X, anchor.Y));
            drawingContext.PushTransform(new RotateTransform(_rotation, anchor.X, anchor.Y));

            // This centres the rectangle in the element's box: with a size of 200x100 and native
            // scales of 0.5, it is 100x50 at (50, 25).
            Rect rect = new Rect(new Point((_size.Width - _drawingSize.Width) / 2, (_size.Height - _drawingSize.Height) / 2), _drawingSize);

            drawingContext.DrawRectangle(null, _pen, rect);

            drawingContext.Pop();
            drawingContext.Pop();
            drawingContext.Pop();
        }
    }
}
