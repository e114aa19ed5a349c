using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// This is an Adorner which is displayed when the mouse is moved over a possible drop/insertion target during a drag/drop.
    /// </summary>
    public class InsertionAdornerContent : InsertionAdorner
    {
        /// <summary>
        /// Protected, so instances are made through Create.
        /// </summary>
        protected InsertionAdornerContent(bool isSeparatorHorizontal, bool isInFirstHalf, UIElement adornedElement, AdornerLayer adornerLayer)
            : base(isSeparatorHorizontal, isInFirstHalf, adornedElement, adornerLayer)
        {
        }

        /// <summary> 
        /// Create a InsertionAdornerContent for the specified UIElement. 
        /// </summary> 
        /// <param name="isSeparatorHorizontal">Whether the separator of the insertion point is horizontal</param> 
        /// <param name="isInFirstHalf">Whether the insertion point is in the first half of the element</param> 
        /// <param name="adornedElement">Element to be adorned.</param>
        /// <param name="adornerLayer">The AdornerLayer to place the adorner in.</param>
        public static new InsertionAdorner Create(bool isSeparatorHorizontal, bool isInFirstHalf, UIElement adornedElement, AdornerLayer adornerLayer)
        {
            InsertionAdornerContent insertionAdorner = new InsertionAdornerContent(isSeparatorHorizontal, isInFirstHalf, adornedElement, adornerLayer);

            return insertionAdorner;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (drawingContext == null)
            {
                throw new ArgumentNullException("drawingContext");
            }
            Rect renderRect = this.CalculateRect();

            // A horizontal separator gets a translucent grey fill (alpha 100 of 255), lines along
            // top and bottom, and a half triangle at each corner rotated 0, 90, -90 and -180.
            if (this.IsSeparatorHorizontal)
            {
                drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(100, 100, 100, 100)), null, renderRect);
                drawingContext.DrawLine(InsertionAdorner.GrayPen, renderRect.TopLeft, renderRect.TopRight);
                drawingContext.DrawLine(InsertionAdorner.GrayPen, renderRect.BottomLeft, renderRect.BottomRight);

                InsertionAdorner.DrawHalfTriangle(drawingContext, renderRect.TopLeft, 0);
                InsertionAdorner.DrawHalfTriangle(drawingContext, renderRect.TopRight, 90);
                InsertionAdorner.DrawHalfTriangle(drawingContext, renderRect.BottomLeft, -90);
                InsertionAdorner.DrawHalfTriangle(drawingContext, renderRect.BottomRight, -180);
            }
            else
            {
                // A vertical separator is drawn as left and right edge lines only, with no fill or
                // triangles.
                drawingContext.DrawLine(InsertionAdorner.GrayPen, renderRect.TopLeft, renderRect.BottomLeft);
                drawingContext.DrawLine(InsertionAdorner.GrayPen, renderRect.TopRight, renderRect.BottomRight);
            }
        }
    }
}
