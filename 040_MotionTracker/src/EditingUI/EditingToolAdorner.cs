using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// The outline an edit tool shows over a timeline item while it works: for a cut, a line at
    /// LeftOffset; for a slip, the item and the whole source span around it (LeftOffset before,
    /// RightOffset after, SlipHeight high); for trim and roll, the item's new extent (its Rect with
    /// the left edge moved by LeftOffset and the right edge by RightOffset). It takes no input.
    /// </summary>
    public class EditingToolAdorner : Adorner
    {
        private readonly AdornerType _type;
        private readonly Pen _pen;
        private Rect _rect;
        private double _leftOffset;
        private double _rightOffset;
        private double _slipHeight;

        public EditingToolAdorner(UIElement adornedElement, AdornerType type)
            : base(adornedElement)
        {
            _type = type;
            IsHitTestVisible = false;
            _pen = new Pen(new SolidColorBrush(Color.FromRgb(245, 155, 25)), 2);
            _pen.Freeze();
        }

        public Rect Rect
        {
            get { return _rect; }
            set { _rect = value; InvalidateVisual(); }
        }

        public double LeftOffset
        {
            get { return _leftOffset; }
            set { _leftOffset = value; InvalidateVisual(); }
        }

        public double RightOffset
        {
            get { return _rightOffset; }
            set { _rightOffset = value; InvalidateVisual(); }
        }

        public double SlipHeight
        {
            get { return _slipHeight; }
            set { _slipHeight = value; InvalidateVisual(); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            switch (_type)
            {
                case AdornerType.Cut:
                    drawingContext.DrawLine(_pen, new Point(_rect.Left + _leftOffset, _rect.Top), new Point(_rect.Left + _leftOffset, _rect.Bottom));
                    break;
                case AdornerType.Slip:
                    drawingContext.DrawRectangle(null, _pen, _rect);
                    double height = _slipHeight > 0 ? _slipHeight : _rect.Height;
                    drawingContext.DrawRectangle(null, _pen, new Rect(_rect.Left - _leftOffset, _rect.Top,
                        Math.Max(0, _leftOffset + _rect.Width + _rightOffset), height));
                    break;
                default:
                    double left = _rect.Left + _leftOffset;
                    double right = _rect.Right + _rightOffset;
                    drawingContext.DrawRectangle(null, _pen, new Rect(left, _rect.Top, Math.Max(0, right - left), _rect.Height));
                    break;
            }
        }
    }
}
