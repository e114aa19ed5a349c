using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Track resize adorner class
    /// </summary>
    public class TrackResizeAdorner : Adorner
    {
        /// <summary>
        /// Coordinates are relative to the adorned element. With the one-argument constructor it
        /// stays a zero-sized rect at 0,0 until Rect is set.
        /// </summary>
        private Rect rect;
        private UIElement element;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="element">UIElement this adorner is attached to</param>
        public TrackResizeAdorner(UIElement element)
            : base(element)
        {
            this.IsHitTestVisible = false;
            this.element = element;
            AdornerLayer.GetAdornerLayer(element).Add(this);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="element">UIElement this adorner is attached to</param>
        /// <param name="rect">Rectangle being resized</param>
        public TrackResizeAdorner(UIElement element, Rect rect)
            : base(element)
        {
            this.IsHitTestVisible = false;
            this.element = element;
            this.rect = rect;
            AdornerLayer.GetAdornerLayer(element).Add(this);
        }

        /// <summary>
        /// Does nothing when the element has no adorner layer.
        /// </summary>
        public void Remove()
        {
            if (element != null)
            {
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(element);
                if (adornerLayer != null)
                    adornerLayer.Remove(this);
            }
        }

        /// <summary>
        /// Gets or sets the rectangle being resized
        /// </summary>
        public Rect Rect
        {
            get { return rect; }
            set
            {
                // Setting Rect asks the layer to refresh the element's adorners. This has no
                // effect until the adorner is in a layer.
                rect = value;
                UpdatePosition();
            }
        }

        /// <summary>
        /// Render adorner
        /// </summary>
        /// <param name="dc">Current drawing context</param>
        protected override void OnRender(DrawingContext dc)
        {
            // A half-transparent black fill plus a solid 1-unit black outline shades the resized
            // area without fully hiding it.
            SolidColorBrush brush = new SolidColorBrush(Colors.Black);
            brush.Opacity = 0.5;

            Pen pen = new Pen(new SolidColorBrush(Colors.Black), 1);

            dc.DrawRectangle(brush, pen, rect);
        }
       
        /// <summary>
        /// Update the adorner
        /// </summary>
        private void UpdatePosition()
        {
            AdornerLayer adorner = VisualTreeHelper.GetParent(this) as AdornerLayer;
            if (adorner != null)
            {
                adorner.Update(element);
                InvalidateVisual();
            }
        }
    }
}
