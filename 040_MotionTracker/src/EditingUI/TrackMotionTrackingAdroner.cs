/*
 * Covers a track's element with opaque stripes and a processing caption while motion tracking
 * runs. The constructor builds a frozen repeating brush, collapses the adorner and adds it to the
 * element's adorner layer, which must already exist. OnRender paints the stripes to the view
 * model's height and then the caption; Update requests a redraw and Detach removes the adorner.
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
    public class TrackMotionTrackingAdroner : Adorner
    {
        private UIElement element;
        private LinearGradientBrush brush;
        private WeakReference _track = null;
       

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="element">UIElement this adorner is attached to</param>
        public TrackMotionTrackingAdroner(UIElement element, TrackViewModel track)
            : base(element)
        {
            this.element = element;
            _track = new WeakReference(track);

            // don't receive any mouse events (passes through to what's behind the adorner)
            this.IsHitTestVisible = false;

            // tell adorner to clip outside the UIElement borders
            this.ClipToBounds = true;
            this.Visibility = Visibility.Collapsed;

            brush = new LinearGradientBrush();
            brush.SpreadMethod = GradientSpreadMethod.Repeat;
            brush.MappingMode = BrushMappingMode.Absolute;
            brush.StartPoint = new Point(0, 0);
            // Absolute mapping with Repeat tiles the gradient every (16,6) units, so the bands run
            // at a shallow diagonal.
            brush.EndPoint = new Point(16, 6);

            // initial create grid
            GradientStopCollection myGradientStopCollection = new GradientStopCollection();
            // Paired stops sharing offsets 1.0, 0.6 and 0.0 give hard edges between two dark tones
            // rather than a smooth blend.
            myGradientStopCollection.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#483d24"), 1.0));
            myGradientStopCollection.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#3d3116"), 1.0));
            myGradientStopCollection.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#3d3116"), 0.6));
            myGradientStopCollection.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#483d24"), 0.6));
            myGradientStopCollection.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#483d24"), 0.0));
            myGradientStopCollection.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#3d3116"), 0.0));


            brush.GradientStops = myGradientStopCollection;

            brush.Freeze();
            

            // Add adorner
            AdornerLayer.GetAdornerLayer(element).Add(this);
        }

        protected override void OnRender(DrawingContext dc)
        {
            dc.PushOpacity(1);
            // Height comes from the view model, not the element; if the view model has been
            // collected the rectangle is 0 high and no stripes show.
            dc.DrawRectangle(brush, null, new Rect(0, 0, this.ActualWidth,(_track != null && _track.IsAlive ? (_track.Target as TrackViewModel).ActualHeight : 0)));
            dc.Pop();

            // The earlier Pop ends the first opacity scope, so only this 0.3 applies to the
            // caption.
            dc.PushOpacity(0.3);
            string strText = MTResources.Strings.EditingUIProcessing;
            FormattedText formatText = new FormattedText(strText, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 14, Brushes.White);
            
            // The caption's top-left corner, not its center, sits at the element's midpoint: for a
            // 400 by 60 element it starts at (200, 20).
            dc.DrawText(formatText, new Point((element as FrameworkElement).ActualWidth / 2, (element as FrameworkElement).ActualHeight / 2 - 10));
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
            // Any exception from the lookup or removal is swallowed, so Detach can be called when
            // the adorner is no longer attached.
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
