namespace BackItUp.Infrastructure.DND
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// Represents an adorner that displays a horizontal or vertical separator at a certain side of an UIElement.
    /// </summary>
    public class InsertionAdornerContent : InsertionAdorner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InsertionAdornerContent"/> class.
        /// </summary>
        /// <param name="isSeparatorHorizontal">if set to <c>true</c> [is separator horizontal].</param>
        /// <param name="isInFirstHalf">if set to <c>true</c> [is in first half].</param>
        /// <param name="adornedElement">The adorned element.</param>
        /// <param name="adornerLayer">The adorner layer.</param>
        protected InsertionAdornerContent(bool isSeparatorHorizontal, bool isInFirstHalf, UIElement adornedElement, AdornerLayer adornerLayer)
            : base(isSeparatorHorizontal, isInFirstHalf, adornedElement, adornerLayer)
        {
        }

        /// <summary>
        /// Creates the specified is separator horizontal.
        /// </summary>
        /// <param name="isSeparatorHorizontal">if set to <c>true</c> [is separator horizontal].</param>
        /// <param name="isInFirstHalf">if set to <c>true</c> [is in first half].</param>
        /// <param name="adornedElement">The adorned element.</param>
        /// <param name="adornerLayer">The adorner layer.</param>
        /// <returns></returns>
        public static InsertionAdorner Create(bool isSeparatorHorizontal, bool isInFirstHalf, UIElement adornedElement, AdornerLayer adornerLayer)
        {
            // The constructor is protected, so this factory is the way to build one from outside.
            // It returns the base type.
            return new InsertionAdornerContent(isSeparatorHorizontal, isInFirstHalf, adornedElement, adornerLayer);
        }

        /// <summary>
        /// When overridden in a derived class, participates in rendering operations that are directed by the layout system.
        /// </summary>
        /// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
        /// <exception cref="ArgumentNullException">When drawingContext = null;</exception>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "I validate argument via use Guard.")]
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Rejects a null context before any drawing is done.
            if (null == drawingContext)
            {
                throw new ArgumentNullException("drawingContext");
            }

            // Both branches draw around this same rectangle.
            Rect adornmentRect = this.CalculateRect();

            // Horizontal separators get a translucent fill, top and bottom edges and a half
            // triangle at each corner, each corner with its own angle argument. Vertical ones get
            // only the left and right edges, with no fill or triangles.
            if (this.IsSeparatorHorizontal)
            {
                // The fill is gray at alpha 100 of 255, about 39% opaque, so the element beneath
                // stays visible. A new brush is created on every render.
                Brush tileBrush = new SolidColorBrush(Color.FromArgb(100, 100, 100, 100));
                drawingContext.DrawRectangle(tileBrush, null, adornmentRect);

                // Render horizontal line
                drawingContext.DrawLine(InsertionAdorner.GrayPen, adornmentRect.TopLeft, adornmentRect.TopRight);
                drawingContext.DrawLine(InsertionAdorner.GrayPen, adornmentRect.BottomLeft, adornmentRect.BottomRight);

                // Render left arrow
                InsertionAdorner.DrawHalfTriangle(drawingContext, adornmentRect.TopLeft, 0);

                // Render right arrow
                InsertionAdorner.DrawHalfTriangle(drawingContext, adornmentRect.TopRight, 90);

                // Render left arrow
                InsertionAdorner.DrawHalfTriangle(drawingContext, adornmentRect.BottomLeft, -90);

                // Render right arrow
                InsertionAdorner.DrawHalfTriangle(drawingContext, adornmentRect.BottomRight, -180);
            }
            else
            {
                // Render vertical line
                drawingContext.DrawLine(InsertionAdorner.GrayPen, adornmentRect.TopLeft, adornmentRect.BottomLeft);
                drawingContext.DrawLine(InsertionAdorner.GrayPen, adornmentRect.TopRight, adornmentRect.BottomRight);
            }
        }
    }
}
