using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Hover around transition item resize adorner class
    /// </summary>
    public class TransitionHoverAdorner : Adorner
    {
        private Rect rect;
        private UIElement element;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="element">UIElement this adorner is attached to</param>
        public TransitionHoverAdorner(UIElement element)
            : base(element)
        {
            // It never takes mouse events from the transition it outlines.
            this.IsHitTestVisible = false;
            this.element = element;
            AdornerLayer.GetAdornerLayer(element).Add(this);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="element">UIElement this adorner is attached to</param>
        /// <param name="rect">Rectangle being resized</param>
        public TransitionHoverAdorner(UIElement element, Rect rect)
            : base(element)
        {
            this.IsHitTestVisible = false;
            this.element = element;
            this.rect = rect;
            AdornerLayer.GetAdornerLayer(element).Add(this);
        }

        /// <summary>
        /// Gets or sets the rectangle being resized
        /// </summary>
        public Rect Rect
        {
            get { return rect; }
            set
            {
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
            // Outline only: the null fill keeps the transition visible. The 2-unit pen is centred
            // on the rect edge, so 1 unit falls outside it, and zero radii give square corners.
            Pen pen = new Pen(new SolidColorBrush(Color.FromRgb(36,56,66)), 2);
            dc.DrawRoundedRectangle(null, pen, rect, 0, 0);
        }
       
        /// <summary>
        /// Update the adorner
        /// </summary>
        private void UpdatePosition()
        {
            // Refreshes the element's adorners. This does nothing before the adorner has been
            // added to a layer.
            AdornerLayer adorner = VisualTreeHelper.GetParent(this) as AdornerLayer;
            if (adorner != null)
            {
                adorner.Update(element);
            }
        }

        /// <summary>
        /// Detach from adorner layer
        /// </summary>
        internal void Detach()
        {
            try
            {
                // Parent is set only once the adorner sits in a layer, so detaching an unattached
                // adorner does nothing. Exceptions are swallowed.
                AdornerLayer adorner = this.Parent as AdornerLayer;
                if (adorner != null)
                    adorner.Remove(this);
            }
            catch { }
        }
    }
}
