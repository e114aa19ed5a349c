/*
 * Draws a faint striped overlay on a track's element, as wide as the adorner and as high as the
 * track view model. The constructor builds a frozen repeating brush and adds the adorner to the
 * element's adorner layer. The adorner starts collapsed and shows nothing until its Visibility
 * changes; Update forces a redraw and Detach removes it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Track locker or image tracking adorner class
    /// </summary>
    public class TrackLockedAdroner : Adorner
    {
        private UIElement element;
        private LinearGradientBrush brush;
        /// <summary>
        /// Held weakly so the adorner does not keep the track view model alive; once it is
        /// collected the overlay height falls to 0.
        /// </summary>
        private WeakReference _track = null;
       

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="element">UIElement this adorner is attached to</param>
        public TrackLockedAdroner(UIElement element, TrackViewModel track)
            : base(element)
        {
            this.element = element;
            _track = new WeakReference(track);
            this.IsHitTestVisible = false;

            // tell adorner to clip outside the UIElement borders
            this.ClipToBounds = true;

            // For performace, we make it invisible.
            this.Visibility = Visibility.Collapsed;
            brush = new LinearGradientBrush();
            brush.SpreadMethod = GradientSpreadMethod.Repeat;
            brush.MappingMode = BrushMappingMode.Absolute;
            brush.StartPoint = new Point(0, 0);
            // With absolute mapping the gradient runs from (0,0) to (2,2) in device-independent
            // units, and Repeat tiles it beyond that into fine diagonal stripes.
            brush.EndPoint = new Point(2, 2);

            GradientStopCollection myGradientStopCollection = new GradientStopCollection();
            myGradientStopCollection.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFFFFFFF"), 0.0));
            // Two stops at offset 0.5 make a hard edge, so each period is half white and half dark
            // gray instead of a blend.
            myGradientStopCollection.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFFFFFFF"), 0.5));
            myGradientStopCollection.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FF4A4A4A"), 0.5));
            myGradientStopCollection.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FF4A4A4A"), 1.0));
            brush.GradientStops = myGradientStopCollection;

            brush.Freeze();

            // Add adorner
            AdornerLayer.GetAdornerLayer(element).Add(this);
        }

        protected override void OnRender(DrawingContext dc)
        {
            dc.PushOpacity(0.2);
            dc.DrawRectangle(brush, null, new Rect(0, 0, this.ActualWidth,(_track != null && _track.IsAlive ? (_track.Target as TrackViewModel).ActualHeight : 0)));
            dc.Pop();
        }

        /// <summary>
        /// Update adorner
        /// </summary>
        public void Update()
        {
            this.InvalidateVisual();
        }

        internal void Detach()
        {
            // Any exception from the lookup or removal is swallowed, so a repeated call does not
            // throw.
            try
            {
                AdornerLayer adorner = AdornerLayer.GetAdornerLayer(this);
                if (adorner != null)
                    adorner.Remove(this);
            }
            catch { }
        }
    }
}
