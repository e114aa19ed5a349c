/*
 * Vertical hue strip that paints a rainbow gradient and maps the mouse's vertical position to H in
 * 0–1, with 0 at the bottom edge and 1 at the top. HOffset is the distance from the top that
 * matches the current H. It is recomputed whenever H changes and on each arrange and render pass.
 * Capturing the mouse on press keeps drag updates coming after the pointer leaves the strip, and
 * HCoerce clamps those out-of-range positions.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace DorleRex.control
{
    public class HueChooser : FrameworkElement
    {
        #region Dependency Properties

        public static readonly DependencyProperty HProperty =
                        DependencyProperty.Register("H", typeof(double), typeof(HueChooser),
                                                    new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(HChanged), new CoerceValueCallback(HCoerce)));

        public static readonly DependencyProperty HOffsetProperty =
                        DependencyProperty.Register("HOffset", typeof(double), typeof(HueChooser),
                                                    new UIPropertyMetadata(0.0));


        #endregion Dependency Properties

        #region Properties

        public double H
        {
            get { return (double)GetValue(HProperty); }
            set { SetValue(HProperty, value); }
        }

        /// <summary>
        /// Any change of H, after coercion, moves HOffset at once.
        /// </summary>
        public static void HChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            ((HueChooser)d).UpdateHOffset();
        }

        /// <summary>
        /// Clamps to 0–1, so dragging above the top gives 1 and below the bottom gives 0.
        /// </summary>
        public static object HCoerce(DependencyObject d, object baseValue)
        {
            double val = (double)baseValue;
            if (val < 0.0)
                return (0.0);
            if (val > 1.0)
                return (1.0);

            return (val);
        }

        public double HOffset
        {
            get { return (double)GetValue(HOffsetProperty); }
            set { SetValue(HOffsetProperty, value); }
        }
        #endregion Properties

        #region Events

        /// <summary>
        /// Update the current slider location
        /// </summary>
        private void UpdateHOffset()
        {
            // HOffset = height × (1 − H): height 200 and H 0.25 give 150, a quarter of the way up
            // from the bottom.
            double height = ActualHeight;
            HOffset = height - (height * H);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point pos = e.GetPosition(this);
                // Inverse of UpdateHOffset: y 150 of height 200 gives H 0.25.
                H = 1 - pos.Y / ActualHeight;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point pos = e.GetPosition(this);
                H = 1 - pos.Y / ActualHeight;
            }
            // Capture is taken on any button press, and OnMouseUp releases it.
            Mouse.Capture(this);
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            ReleaseMouseCapture();
            base.OnMouseUp(e);
        }

        #endregion Events

        protected override void OnRender(DrawingContext dc)
        {
            LinearGradientBrush gradientBrush = new LinearGradientBrush();
            gradientBrush.StartPoint = new Point(0, 0);
            gradientBrush.EndPoint = new Point(0, 1);

            // Offsets run from top (0) to bottom (1): red sits at both ends, with yellow, green,
            // cyan, blue and magenta roughly every sixth from the bottom up. This matches H
            // measured from the bottom, e.g. H 0.67 sits at the blue stop, about 240°.
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(255, 0, 0), 1));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(255, 255, 0), 0.85));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(0, 255, 0), 0.67));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(0, 255, 255), 0.5));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(0, 0, 255), 0.33));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(255, 0, 255), 0.16));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(255, 0, 0), 0));

            dc.DrawRectangle(gradientBrush, null, new Rect(0, 0, ActualWidth, ActualHeight));
            UpdateHOffset();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // ActualHeight is only known after layout, so HOffset is refreshed on arrange and
            // render as well as on H changes.
            UpdateHOffset();
            return base.ArrangeOverride(finalSize);
        }
    }
}
