/*
 * Keeps one selection rectangle inside layoutRoot, stored as four grid lengths (left, top, width,
 * height) and mirrored in NormalizedSelection as fractions of layoutRoot's size. The mouse
 * handlers move or resize it from the pointer position and rectangle captured at button down, and
 * a nonzero AspectRatio locks its proportions. Writes through the Selection setter clip the
 * rectangle to Bounds and recompute NormalizedSelection. When layoutRoot is resized, the grid
 * lengths are rebuilt from those fractions, so the selection scales with the control. Reset places
 * a default selection from the four factors within ZoomAdjustedBounds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Keyboard = System.Windows.Input.Keyboard;
using Size = System.Windows.Size;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using UserControl = System.Windows.Controls.UserControl;

namespace CalmeVan.UIControl
{
    public partial class SelectionRectangleControl : UserControl
    {
        /// <summary>
        /// Fractions of layoutRoot's actual size. The Rect.Empty default means no selection yet,
        /// and layoutRoot_SizeChanged answers that by calling Reset.
        /// </summary>
        public static readonly DependencyProperty NormalizedSelectionProperty =
            DependencyProperty.Register("NormalizedSelection", typeof (Rect), typeof (SelectionRectangleControl),
                new PropertyMetadata(Rect.Empty));

        /// <summary>
        /// Read only by ZoomAdjustedBounds, which negates it to get the bounds' X origin when
        /// TargetContainer is narrower than layoutRoot.
        /// </summary>
        public static readonly DependencyProperty LeftImageOffsetProperty =
            DependencyProperty.Register("LeftImageOffset", typeof (Double), typeof (SelectionRectangleControl),
                new PropertyMetadata(0.0));

        /// <summary>
        /// Vertical counterpart of LeftImageOffset, negated into the bounds' Y origin when
        /// TargetContainer is shorter than layoutRoot.
        /// </summary>
        public static readonly DependencyProperty TopImageOffsetProperty =
            DependencyProperty.Register("TopImageOffset", typeof(Double), typeof(SelectionRectangleControl),
                new PropertyMetadata(0.0));

        /// <summary>
        /// When set, its actual size can narrow the bounds used by Reset and by the AspectRatio
        /// setter.
        /// </summary>
        public static readonly DependencyProperty TargetContainerProperty =
            DependencyProperty.Register("TargetContainer", typeof (FrameworkElement), typeof (SelectionRectangleControl),
                new UIPropertyMetadata(null));

        #region members

        /// <summary>
        /// Drag state recorded at button down. Every move is computed from these values, not from
        /// the previous move.
        /// </summary>
        private Point mouseDownPosition;
        private Rect mouseDownSelection;
        private Double aspectRatio;
        /// <summary>
        /// Sampled once at button down, so pressing Ctrl mid-drag has no effect, while Shift is
        /// read on every move.
        /// </summary>
        private Boolean controlKeyPressed;
        #endregion

        /// <summary>
        /// Divisors used by Reset. With the defaults and bounds 800 wide, left = 800/4 = 200 and
        /// width = 800/2 = 400, so the selection is centered at half size.
        /// </summary>
        private double leftFactor = 4.0;
        private double widthFactor = 2.0;
        private double topFactor = 4.0;
        private double heightFactor = 2.0;

        /// <summary>
        /// Zero means the selection is free. A nonzero ratio is width divided by height.
        /// </summary>
        public Double AspectRatio
        {
            get { return aspectRatio; }
            set
            {
                aspectRatio = value;
                // Setting a nonzero ratio reshapes the selection to fill ZoomAdjustedBounds at
                // that ratio, centered. Setting zero leaves the selection as it is.
                if (aspectRatio != 0)
                {
                    Rect bounds = ZoomAdjustedBounds;
                    Point center = bounds.CenterPoint();
                    Rect newSelection = bounds;
                    // First tries full height with a derived width. If that leaves Bounds, it uses
                    // full width with a derived height. Example: bounds 400x300 at ratio 2 gives
                    // width 600, which is invalid, so the fallback is 400x200 shifted down 50 to
                    // stay centered.
                    newSelection.Width = newSelection.Height*aspectRatio;
                    newSelection.Offset(center - newSelection.CenterPoint());
                    if (!IsValidSelection(newSelection))
                    {
                        newSelection = bounds;
                        newSelection.Height = newSelection.Width/aspectRatio;
                        newSelection.Offset(center - newSelection.CenterPoint());
                    }
                    Selection = newSelection;
                }
            }
        }


        /// <summary>
        /// Swaps the selection's width and height about its center and inverts the ratio. Does
        /// nothing when no ratio is set.
        /// </summary>
        public void RotateSelectedRectangle()
        {
            // Captured before the AspectRatio assignment below, because that setter already
            // reshapes Selection. Rotation is based on the selection as it was before the call.
            var originSelection = Selection;
            Double newAspectRatio;
            
            newAspectRatio = 0;
            if (AspectRatio != 0)
            {
                newAspectRatio = AspectRatio = 1/AspectRatio;
            }
            
            if (newAspectRatio != 0)
            {
                Rect bounds = Bounds;
                Point center = originSelection.CenterPoint();
                // Starts at origin 0,0 with swapped sides. The offsets below place it.
                Rect newSelection = new Rect {Width = originSelection.Height, Height = originSelection.Width};
                bool needToShift = false;
                // Too wide after the swap: clamps the width to the bounds, derives the height, and
                // centers vertically on the old center. X is left at 0 for the edge shifts below
                // to settle.
                if (newSelection.Width > bounds.Width)
                {
                    newSelection.Width = bounds.Width;
                    newSelection.Height = newSelection.Width/newAspectRatio;
                    newSelection.Offset(0.0, center.Y - newSelection.Height/2.0);
                    needToShift = true;
                }
                if (newSelection.Height > bounds.Height)
                {
                    newSelection.Height = bounds.Height;
                    newSelection.Width = newSelection.Height*newAspectRatio;
                    newSelection.Offset(center.X - newSelection.Width/2.0, 0.0);
                    needToShift = true;
                }
                // No clamp happened, so the swapped rectangle is simply recentered on the old
                // center.
                if (!needToShift)
                {
                    newSelection.Offset(center - newSelection.CenterPoint());
                }
                // Each edge check shifts the rectangle back inside Bounds. Example: a left edge at
                // -20 moves it right by 20.
                double leftOffset = bounds.Left - newSelection.Left;
                if (leftOffset > 0)
                {
                    newSelection.Offset(leftOffset, 0);
                }
                double rightOffset = bounds.Right - newSelection.Right;
                if (rightOffset < 0)
                {
                    newSelection.Offset(rightOffset, 0);
                }
                double topOffset = bounds.Top - newSelection.Top;
                if (topOffset > 0)
                {
                    newSelection.Offset(0, topOffset);
                }
                double bottomOffset = bounds.Bottom - newSelection.Bottom;
                if (bottomOffset < 0)
                {
                    newSelection.Offset(0, bottomOffset);
                }
                Selection = newSelection;
            }
        }
        public Rect NormalizedSelection
        {
            get { return (Rect) GetValue(NormalizedSelectionProperty); }
            set { SetValue(NormalizedSelectionProperty, value); }
        }

        public Double LeftImageOffset
        {
            get { return (Double) GetValue(LeftImageOffsetProperty); }
            set { SetValue(LeftImageOffsetProperty, value); }
        }

        public Double TopImageOffset
        {
            get { return (Double) GetValue(TopImageOffsetProperty); }
            set { SetValue(TopImageOffsetProperty, value); }
        }

        public FrameworkElement TargetContainer
        {
            get { return (FrameworkElement) GetValue(TargetContainerProperty); }
            set { SetValue(TargetContainerProperty, value); }
        }

        /// <summary>
        /// layoutRoot's own coordinate space with origin 0,0. All Selection values are in these
        /// units.
        /// </summary>
        private Rect Bounds
        {
            get
            {
                return new Rect(0d, 0d, layoutRoot.ActualWidth, layoutRoot.ActualHeight);
            }
        }

        /// <summary>
        /// Per axis: if TargetContainer is smaller than layoutRoot, the region has the container's
        /// size and starts at the negated image offset. Otherwise it is the whole layoutRoot axis.
        /// Without a TargetContainer it is just Bounds.
        /// </summary>
        private Rect ZoomAdjustedBounds
        {
            get
            {
                if (TargetContainer != null)
                {
                    var bounds = new Rect();
                    if (TargetContainer.ActualWidth < layoutRoot.ActualWidth)
                    {
                        bounds.X = -LeftImageOffset;
                        bounds.Width = TargetContainer.ActualWidth;
                    }
                    else
                    {
                        bounds.X = 0;
                        bounds.Width = layoutRoot.ActualWidth;
                    }
                    
                    if (TargetContainer.ActualHeight < layoutRoot.ActualHeight)
                    {
                        bounds.Y = -TopImageOffset;
                        bounds.Height = TargetContainer.ActualHeight;
                    }
                    else
                    {
                        bounds.Y = 0;
                        bounds.Height = layoutRoot.ActualHeight;
                    }

                    return bounds;
                }

                return Bounds;
            }
        }

        public Rect Selection
        {
            get
            {
                // Forces pending grid length changes into ActualWidth/ActualHeight, so a read
                // right after a write sees the new values.
                UpdateLayout();
                return new Rect(left.ActualWidth, top.ActualHeight, width.ActualWidth, height.ActualHeight);
            }
            set
            {
                // Clips to Bounds. A rectangle with no area left after clipping, such as
                // Rect.Empty from a non-overlapping intersect, leaves the current selection
                // unchanged.
                value.Intersect(Bounds);
                if (!HasEmptyArea(value))
                {
                    left.Width = new GridLength(value.Left);
                    top.Height = new GridLength(value.Top);
                    width.Width = new GridLength(value.Width);
                    height.Height = new GridLength(value.Height);
                    CalculateNormalizedSelection();
                }
            }
        }
        public SelectionRectangleControl()
        {
            InitializeComponent();
            // Keeps the grid lengths in step with layoutRoot's size through the stored fractions.
            layoutRoot.SizeChanged += layoutRoot_SizeChanged;
        }
        /// <summary>
        /// Rescales from the stored fractions using the event's new size. Skips when there is no
        /// normalized selection.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!HasEmptyArea(NormalizedSelection))
            {
                left.Width = new GridLength(e.NewSize.Width*NormalizedSelection.Left);
                width.Width = new GridLength(e.NewSize.Width*NormalizedSelection.Width);
                top.Height = new GridLength(e.NewSize.Height*NormalizedSelection.Top);
                height.Height = new GridLength(e.NewSize.Height*NormalizedSelection.Height);
            }
        }
        /// <summary>
        /// With no selection yet, Reset places the default one. Otherwise each length is fraction
        /// times size: left fraction 0.25 on a 1000-wide layoutRoot gives 250.
        /// </summary>
        private void layoutRoot_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (HasEmptyArea(NormalizedSelection))
            {
                Reset();
                return;
            }
            left.Width = new GridLength(layoutRoot.ActualWidth*NormalizedSelection.Left);
            width.Width = new GridLength(layoutRoot.ActualWidth*NormalizedSelection.Width);
            top.Height = new GridLength(layoutRoot.ActualHeight*NormalizedSelection.Top);
            height.Height = new GridLength(layoutRoot.ActualHeight*NormalizedSelection.Height);
        }


        /// <summary>
        /// Records the start point and selection, then captures the mouse on the sender so moves
        /// outside it keep arriving.
        /// </summary>
        private void handle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mouseDownPosition = e.GetPosition(layoutRoot);
            mouseDownSelection = Selection;
            controlKeyPressed = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            Mouse.Capture((IInputElement) sender);
            e.Handled = true;
        }

        /// <summary>
        /// Releases capture only if this element holds it.
        /// </summary>
        private void handle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender.Equals(Mouse.Captured))
            {
                Mouse.Capture(null);
                e.Handled = true;
            }
        }

        private void handle_MouseMove(object sender, MouseEventArgs e)
        {
            // Acts only while the sender holds capture and the left button is down.
            if (sender.Equals(Mouse.Captured) && e.LeftButton == MouseButtonState.Pressed)
            {
                e.Handled = true;
                Point current = e.GetPosition(layoutRoot);
                Vector offset = current - mouseDownPosition;
                Rect selection = this.mouseDownSelection;
                Rect bounds = this.mouseDownSelection;
                // Dragging the selection body moves it, clamped to stay inside Bounds. Example:
                // Bounds width 500, selection width 100 at X 350, offset 80 gives min(400, 430) =
                // 400.
                if (sender.Equals(this.selection))
                {
                    selection.X = Math.Max(0d, Math.Min(Bounds.Width - bounds.Width, bounds.X + offset.X));
                    selection.Y = Math.Max(0d, Math.Min(Bounds.Height - bounds.Height, bounds.Y + offset.Y));
                    Selection = selection;
                    return;
                }
                String name = ((FrameworkElement) sender).Name;
                // Any other sender's Name is parsed as a Directions value, ignoring case. A name
                // that matches no value throws.
                var directions = (Directions) Enum.Parse(typeof (Directions), name, true);
                double aspectRatio = AspectRatio;
                // Flips the sign so that dragging a north or west edge outward, a negative screen
                // delta, grows the rectangle.
                if (directions.Affects(Directions.SizeN))
                {
                    offset.Y = -offset.Y;
                }
                if (directions.Affects(Directions.SizeW))
                {
                    offset.X = -offset.X;
                }
                // Drops movement on an axis the handle does not resize.
                if (!directions.Affects(Directions.SizeN | Directions.SizeS))
                {
                    offset.Y = 0;
                }
                if (!directions.Affects(Directions.SizeE | Directions.SizeW))
                {
                    offset.X = 0;
                }
                // Ctrl doubles the delta and anchors at the center, so opposite sides move
                // together symmetrically.
                if (controlKeyPressed)
                {
                    offset.X *= 2;
                    offset.Y *= 2;
                    directions = Directions.SizeAll;
                }
                // Shift with no fixed ratio locks the ratio the selection had at button down.
                if (aspectRatio == 0 && (Keyboard.Modifiers & ModifierKeys.Shift) != 0)
                {
                    aspectRatio = bounds.Width/bounds.Height;
                }
                // The point that must stay fixed while resizing in this direction.
                Point anchorPoint = bounds.GetAnchorPoint(directions);
                if (aspectRatio != 0)
                {
                    // With a ratio, the missing component is derived from the moved one. For
                    // corner drags, it follows whichever axis puts the pointer farther from the
                    // anchor in ratio-scaled terms.
                    if (offset.X == 0)
                    {
                        offset = new Vector(offset.Y*aspectRatio, offset.Y);
                    }
                    else if (offset.Y == 0)
                    {
                        offset = new Vector(offset.X, offset.X/aspectRatio);
                    }
                    else
                    {
                        Vector xVector = current - anchorPoint;
                        var offsetX = new Vector(xVector.X, xVector.X/aspectRatio);
                        var offsetY = new Vector(xVector.Y*aspectRatio, xVector.Y);
                        offset = (offsetX.LengthSquared > offsetY.LengthSquared)
                            ? new Vector(offset.X, offset.X/aspectRatio)
                            : new Vector(offset.Y*aspectRatio, offset.Y);
                    }
                    // Abandons the move if either side would go negative.
                    if (selection.Height + offset.Y < 0 || selection.Width + offset.X < 0)
                    {
                        return;
                    }
                }

                // Minimum side of 16 units.
                const int mingHeight = 2 * 8;
                if (aspectRatio != 0)
                {
                    selection.Height += offset.Y;
                    selection.Width += offset.X;

                    // Under the minimum, the smaller side is set to 16 and the other follows the
                    // ratio. Ratio 0.5 gives width 16 and height 32.
                    if (selection.Height < mingHeight || selection.Width < mingHeight)
                    {
                        if (aspectRatio < 1)
                        {
                            selection.Height = (mingHeight)/aspectRatio;
                            selection.Width = (mingHeight);
                        }
                        else
                        {
                            selection.Width = (mingHeight)*aspectRatio;
                            selection.Height = (mingHeight);
                        }
                    }
                }
                else
                {
                    selection.Height = Math.Max(mingHeight, selection.Height + offset.Y);
                    selection.Width = Math.Max(mingHeight, selection.Width + offset.X);
                }
                // Shifts the resized rectangle so its anchor returns to where it was before the
                // resize.
                selection.Offset(anchorPoint - selection.GetAnchorPoint(directions));
                // A ratio-locked result outside Bounds is dropped, because clipping would break
                // the ratio. A free result is clipped by the setter.
                if (aspectRatio == 0 || IsValidSelection(selection))
                {
                    Selection = selection;
                }
            }
        }
        /// <summary>
        /// Zero, negative and Rect.Empty's negative-infinity sizes all count as empty.
        /// </summary>
        public Boolean HasEmptyArea(Rect rect)
        {
            return rect.Width <= 0 || rect.Height <= 0;
        }
        /// <summary>
        /// Non-positive factors are ignored and keep their previous values. Reset then applies the
        /// factors.
        /// </summary>
        public void SetDefaultSelection(double newLeftFactor, double newWidthFactor, double newTopFactor, double newHeightFactor)
        {
            if(newLeftFactor>0)
                leftFactor = newLeftFactor;
            if (newWidthFactor > 0)
                widthFactor = newWidthFactor;
            if (newTopFactor > 0)
                topFactor = newTopFactor;
            if (newHeightFactor > 0)
                heightFactor = newHeightFactor;
            
            Reset();
        }

        public void Reset()
        {
            // Needs a measured layoutRoot. Otherwise it clears NormalizedSelection, so the next
            // layoutRoot size change calls Reset again.
            if (layoutRoot.ActualWidth != 0 && layoutRoot.ActualHeight != 0)
            {
                var bounds = ZoomAdjustedBounds;
                // Math.Max keeps a negative origin from ZoomAdjustedBounds out of the left and top
                // lengths.
                left.Width = new GridLength(bounds.Width / leftFactor + Math.Max(bounds.Left, 0));
                width.Width = new GridLength(bounds.Width / widthFactor);
                top.Height = new GridLength(bounds.Height / topFactor + Math.Max(bounds.Top, 0));
                height.Height = new GridLength(bounds.Height / heightFactor);
                CalculateNormalizedSelection();
                return;
            }
                
            NormalizedSelection = Rect.Empty;
        }

        public void SetOriginalRatio()
        {
            // Ratio of the whole layoutRoot. For 800x600 this is about 1.333.
            AspectRatio = layoutRoot.ActualWidth/layoutRoot.ActualHeight;
        }

        private void CalculateNormalizedSelection()
        {
            // Refreshes the actual grid sizes just set before dividing them by layoutRoot's size.
            UpdateLayout();
            NormalizedSelection = new Rect(left.ActualWidth/layoutRoot.ActualWidth, top.ActualHeight/
                                                                                    layoutRoot.ActualHeight,
                width.ActualWidth/layoutRoot.ActualWidth, height.ActualHeight/layoutRoot.ActualHeight);
        }

        /// <summary>
        /// Inclusive edge test against Bounds. Touching an edge is still valid.
        /// </summary>
        private bool IsValidSelection(Rect rectangle)
        {
            Rect bounds = Bounds;
            return (rectangle.Left >= bounds.Left && rectangle.Top >= bounds.Top && rectangle.Right <= bounds.Right &&
                    rectangle.Bottom <= bounds.Bottom);
        }
    }

    #region local classes

    /// <summary>
    /// Rect geometry and Directions flag helpers for the resize math above.
    /// </summary>
    internal static class LocalExtensions
    {
        public static Boolean Affects(this Directions self, Directions value)
        {
            // True if the two values share any flag bit.
            return (self & value) != 0;
        }

        public static Point BottomCenter(this Rect self)
        {
            return new Point(self.Left + self.Width/2, self.Bottom);
        }

         public static Point TopCenter(this Rect self)
        {
            return new Point(self.Left + self.Width / 2, self.Top);
        }

         public static Point LeftCenter(this Rect self)
         {
             return new Point(self.Left, self.Top + self.Height / 2);
         }

         public static Point RightCenter(this Rect self)
         {
             return new Point(self.Right, self.Top + self.Height / 2);
         }
        
        public static Point CenterPoint(this Rect self)
        {
            return new Point(self.Left + self.Width/2, self.Top + self.Height/2);
        }

        /// <summary>
        /// Returns the side midpoint or corner opposite the dragged one, or the center for SizeAll.
        /// Any other value, including flag combinations not listed, throws.
        /// </summary>
        public static Point GetAnchorPoint(this Rect self, Directions directions)
        {
            switch (directions)
            {
                case Directions.SizeN:
                    return self.BottomCenter();
                case Directions.SizeE:
                    return self.LeftCenter();
                case Directions.SizeS:
                    return self.TopCenter();
                case Directions.SizeW:
                    return self.RightCenter();
                case Directions.SizeNW:
                    return self.BottomRight;
                case Directions.SizeNE:
                    return self.BottomLeft;
                case Directions.SizeSW:
                    return self.TopRight;
                case Directions.SizeSE:
                    return self.TopLeft;
                case Directions.SizeAll:
                    return self.CenterPoint();
                default:
                    throw new ArgumentException("Not supported enum value", "directions");
            }
        }
    }

    #endregion
}
