/*
 * Turns left-button dragging over the control into an angle. Pressing captures the mouse, raises
 * ValueDragStarted and sets the angle at once. Moves made while the capture is held keep updating
 * it, and release frees the capture and raises ValueDragCompleted. SetDegrees measures the pointer
 * around the control's centre and writes only OppositeDegree, the one piece of state a drag
 * changes.
 */
using Ellemex.Disc.Project.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelleVan.Common
{
    public class ControlDial :Control
    {
        #region OppositeDegree
        public static readonly DependencyProperty OppositeDegreeProperty =
          DependencyProperty.Register("OppositeDegree", typeof(double), typeof(ControlDial), new UIPropertyMetadata(0.0));
        public double OppositeDegree
        {
            get { return (double)GetValue(OppositeDegreeProperty); }
            set { SetValue(OppositeDegreeProperty, value); }
        }
        #endregion OppositeDegree

        #region RoutedEvent
        public static readonly RoutedEvent ValueDragStartedEvent = EventManager.RegisterRoutedEvent("ValueDragStarted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ControlDial));
        public event RoutedEventHandler ValueDragStarted
        {
            add { AddHandler(ValueDragStartedEvent, value); }
            remove { RemoveHandler(ValueDragStartedEvent, value); }
        }

        public static readonly RoutedEvent ValueDragCompletedEvent = EventManager.RegisterRoutedEvent("ValueDragCompleted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ControlDial));
        public event RoutedEventHandler ValueDragCompleted
        {
            add { AddHandler(ValueDragCompletedEvent, value); }
            remove { RemoveHandler(ValueDragCompletedEvent, value); }
        }
        #endregion RoutedEvent

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            // Capture keeps move and up messages arriving after the pointer leaves the dial, and
            // OnPreviewMouseMove updates only while it is held.
            this.CaptureMouse();
            if (ValueDragStartedEvent != null)
                RaiseEvent(new RoutedEventArgs(ValueDragStartedEvent));
            SetDegrees();
        }
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            this.ReleaseMouseCapture();
            if (ValueDragCompletedEvent != null)
                RaiseEvent(new RoutedEventArgs(ValueDragCompletedEvent));
        }
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);

            if (e.LeftButton == MouseButtonState.Pressed && this.IsMouseCaptured)
            {
                SetDegrees();
            }
        }


        private void SetDegrees()
        {
            Point p0 = Mouse.GetPosition(this);
            // GetCoordinateX/Y move the origin to the control's centre and flip Y to point up, so
            // Atan2 gives an angle from -π to π, counterclockwise from the right.
            double radius = Math.Atan2(GetCoordinateY(p0.Y), GetCoordinateX(p0.X));
            double degree = 0;
            // Both branches give clockwise whole degrees from the right, 0 to 360. Above the
            // centre, π/2 gives 270; below, -π/2 gives 90; exactly 0 takes this branch and gives
            // 360.
            if (radius >= 0.0 && radius <= Math.PI)
            {
                degree = Math.Round((2 * Math.PI - radius) * 180 / Math.PI);
            }
            else if (radius <= 0.0 && radius >= -Math.PI)
            {
                degree = Math.Round(-radius * 180 / Math.PI);
            }
            // A half-turn shift with wrap-around puts 360 at the left, so left gives 360, top 90,
            // right 180 and bottom 270; results are whole numbers from 1 to 360.
            if (degree + 180.00 >= 0.0 && degree + 180.00 <= 360.00)
                OppositeDegree = degree + 180.00;
            else
                OppositeDegree = degree - 180.00;
        }

        private double GetCoordinateX(double x)
        {
            return (x - ActualWidth / 2.0);
        }
        private double GetCoordinateY(double y)
        {
            return (-y + ActualHeight / 2.0);
        }
    }
}
