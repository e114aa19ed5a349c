/*
 * A Slider that exposes IsZooming, a dependency property that binds two-way by default. It is true
 * while the thumb is dragged or the left mouse button is held on the slider, and false once the
 * drag or the press ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Ellemex.Duplicate.Controls
{
    public class ZoomSlider : Slider
    {
        public static readonly DependencyProperty IsZoomingProperty =
            DependencyProperty.Register("IsZooming", typeof(Boolean), typeof(ZoomSlider),
                new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });

        public Boolean IsZooming
        {
            get { return (Boolean)GetValue(IsZoomingProperty); }
            set { SetValue(IsZoomingProperty, value); }
        }

        protected override void OnThumbDragStarted(DragStartedEventArgs e)
        {
            // IsZooming is raised before the base handler runs and cleared after it, so whatever
            // the base class does in between sees IsZooming as true.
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
            // The preview press sets the flag even for clicks on the track that never start a
            // thumb drag, and the matching button-up clears it.
            IsZooming = true;
            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            IsZooming = false;
        }
    }
}
