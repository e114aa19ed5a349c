/*
 * A Slider that sets IsZooming, which binds two-way by default, while the user is pressing or
 * dragging it, so a bound view model sees when a value change comes from a user gesture.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Elnolin.Sdk.Controls
{
    public class ZoomSlider : Slider
    {
        public static readonly DependencyProperty IsZoomingProperty = DependencyProperty.Register("IsZooming", typeof(bool), typeof(ZoomSlider),
            new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });

        public bool IsZooming
        {
            get { return (bool)GetValue(IsZoomingProperty); }
            set { SetValue(IsZoomingProperty, value); }
        }

        protected override void OnThumbDragStarted(DragStartedEventArgs e)
        {
            // Set before the base handler runs and cleared only after it, so value changes raised
            // during the gesture see IsZooming as true.
            IsZooming = true;
            base.OnThumbDragStarted(e);
        }

        protected override void OnThumbDragCompleted(DragCompletedEventArgs e)
        {
            base.OnThumbDragCompleted(e);
            IsZooming = false;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Covers clicks on the track, which change the value without any thumb drag.
            IsZooming = true;
            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Either the mouse-up path or the drag-completed path can clear the flag, whichever
            // runs first.
            base.OnPreviewMouseLeftButtonUp(e);
            IsZooming = false;
        }
    }
}
