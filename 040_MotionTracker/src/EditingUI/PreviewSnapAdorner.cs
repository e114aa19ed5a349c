/*
 * Draws snap guide lines over the adorned element with a mostly opaque cyan one-pixel pen. The
 * adorner takes no input or focus. Lines in SnapLines are drawn on the next render, which
 * UpdatePosition requests by asking the parent adorner layer to update the adorners of that
 * element. While SnapsToDevicePixels is on, OnRender also builds x and y pixel-snapping guidelines
 * from each line, so the thin strokes land on whole device pixels.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MotionTracker.EditingUI
{
    public class PreviewSnapAdorner : Adorner
    {
        protected Pen _pen;
        protected UIElement _adornedElement;

        private List<SnapLine> _snapLines;

        public PreviewSnapAdorner(UIElement adornedElement) : base(adornedElement)
        {
            _adornedElement = adornedElement;

            // Disabled, unfocusable and invisible to hit testing, so the overlay never takes mouse
            // input from the grid beneath it.
            this.IsEnabled = false;
            this.Focusable = false;
            this.IsHitTestVisible = false;

            this.SnapsToDevicePixels = true;

            _snapLines = new List<SnapLine>();

            _pen = new Pen(new SolidColorBrush(Color.FromArgb(205, 0, 255, 255)), 1.0);
        }

        #region Public
        public List<SnapLine> SnapLines => _snapLines;
        #endregion

        #region Protected
        /// <summary>
        /// For a horizontal line it adds three X guidelines, computed from the start point and the
        /// start-minus-end difference, plus Y guidelines at half the pen thickness either side of
        /// the line. With pen 1.0 and Y 40, those Y guidelines are 39.5 and 40.5. Vertical lines
        /// mirror this across the two axes.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            DoubleCollection xCollection = this.SnapsToDevicePixels ? new DoubleCollection() : null;
            DoubleCollection yCollection = this.SnapsToDevicePixels ? new DoubleCollection() : null;
            double len = _pen.Thickness / 2;

            foreach (var line in _snapLines)
            {
                if (this.SnapsToDevicePixels)
                {
                    if (line.Type == SnapOrientation.Horizontal)
                    {
                        double linemid = line.StartPoint.X - line.EndPoint.X;

                        xCollection.Add(line.StartPoint.X);
                        xCollection.Add(line.StartPoint.X + linemid * 0.5);
                        xCollection.Add(line.StartPoint.X + linemid);

                        yCollection.Add(line.StartPoint.Y - len);
                        yCollection.Add(line.StartPoint.Y + len);
                    }
                    else if (line.Type == SnapOrientation.Vertical)
                    {
                        xCollection.Add(line.StartPoint.X - len);
                        xCollection.Add(line.StartPoint.X + len);

                        double linemid = line.StartPoint.Y - line.EndPoint.Y;

                        yCollection.Add(line.StartPoint.Y);
                        yCollection.Add(line.StartPoint.Y + linemid * 0.5);
                        yCollection.Add(line.StartPoint.Y + linemid);
                    }
                }

                dc.DrawLine(_pen, line.StartPoint, line.EndPoint);
            }

            if (this.SnapsToDevicePixels)
            {
                // The adorner's own width and height are appended last. The new collections
                // replace those set on the previous render.
                xCollection.Add(this.ActualWidth);
                yCollection.Add(this.ActualHeight);
                this.VisualXSnappingGuidelines = xCollection;
                this.VisualYSnappingGuidelines = yCollection;
            }
        }
        #endregion

        #region Public methods
        public virtual void UpdatePosition()
        {
            AdornerLayer layer = this.Parent as AdornerLayer;
            if (layer != null)
            {
                layer.Update(_adornedElement);
            }
        }
        #endregion
    }
}
