/*
 * A saturation/lightness picking surface for one hue, H. The horizontal axis runs from white to
 * the hue at full saturation and lightness 0.5, and a vertical overlay runs from transparent at
 * the top to black at the bottom. Pressing or dragging maps X to S and the inverted Y to L, both
 * on a 0–1 scale. Coercion clamps each value and stores the matching pixel positions in SOffset
 * and LOffset, which OnRender recomputes after a size change.
 */
using SelleVan.Common;
namespace CalmeVan.UIControl
{
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Input;

    public class SaturationLightnessChooser : FrameworkElement
    {
        /// <summary>
        /// Only H is marked AffectsRender, because the gradients depend on the hue alone. H goes
        /// through the same 0–1 clamp, so callers pass it on that scale.
        /// </summary>
        public static readonly DependencyProperty HProperty =
            DependencyProperty.Register("H", typeof(double), typeof(SaturationLightnessChooser),
                new FrameworkPropertyMetadata(0.0,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    null, new CoerceValueCallback(HCoerce)));

        public double H
        {
            get
            {
                return (double)GetValue(HProperty);
            }
            set
            {
                SetValue(HProperty, value);
            }
        }

        public static object HCoerce(DependencyObject d, object baseValue)
        {
            double val = (double)baseValue;
            return ((SaturationLightnessChooser)d).CoerceHSL(val);
        }

        /// <summary>
        /// S has no change callback and does not affect rendering; its marker position is kept
        /// current by SCoerce instead.
        /// </summary>
        public static readonly DependencyProperty SProperty =
            DependencyProperty.Register("S", typeof(double), typeof(SaturationLightnessChooser),
                new FrameworkPropertyMetadata(0.0, null, new CoerceValueCallback(SCoerce)));

        public double S
        {
            get
            {
                return (double)GetValue(SProperty);
            }
            set
            {
                SetValue(SProperty, value);
            }
        }

        public static object SCoerce(DependencyObject d, object baseValue)
        {
            double val = (double)baseValue;
            SaturationLightnessChooser chooser = ((SaturationLightnessChooser)d);
            double co = chooser.CoerceHSL(val);
            // The offset is S in pixels. With a width of 200 and S of 0.25, SOffset is 50; before
            // layout, ActualWidth is 0, so the offset stays 0 until OnRender recomputes it.
            chooser.SOffset = co * chooser.ActualWidth;
            return co;
        }

        public static readonly DependencyProperty SOffsetProperty =
            DependencyProperty.Register("SOffset", typeof(double), typeof(SaturationLightnessChooser),
            new UIPropertyMetadata(0.0));

        public double SOffset
        {
            get
            {
                return (double)GetValue(SOffsetProperty);
            }
            set
            {
                SetValue(SOffsetProperty, value);
            }
        }

        public static readonly DependencyProperty LProperty =
            DependencyProperty.Register("L", typeof(double), typeof(SaturationLightnessChooser),
                new FrameworkPropertyMetadata(0.0, null, new CoerceValueCallback(LCoerce)));

        public double L
        {
            get
            {
                return (double)GetValue(LProperty);
            }
            set
            {
                SetValue(LProperty, value);
            }
        }

        public static object LCoerce(DependencyObject d, object baseValue)
        {
            double val = (double)baseValue;
            SaturationLightnessChooser chooser = ((SaturationLightnessChooser)d);
            double co = chooser.CoerceHSL(val);
            // Lightness grows upward, so the offset is measured down from the top. With a height
            // of 100 and L of 0.8, LOffset is 20.
            chooser.LOffset = (1.0 - co) * chooser.ActualHeight;
            return co;
        }

        public static readonly DependencyProperty LOffsetProperty =
            DependencyProperty.Register("LOffset", typeof(double), typeof(SaturationLightnessChooser),
            new UIPropertyMetadata(0.0));

        public double LOffset
        {
            get
            {
                return (double)GetValue(LOffsetProperty);
            }
            set
            {
                SetValue(LOffsetProperty, value);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point pos = e.GetPosition(this);
                // Positions outside the surface are clamped by coercion. With a 200×100 surface, a
                // point of (250,-10) gives S = 1.25 and L = 1.1, and both become 1.
                S = pos.X / ActualWidth;
                L = (ActualHeight - pos.Y) / ActualHeight;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            Point pos = e.GetPosition(this);
            S = pos.X / ActualWidth;
            L = (ActualHeight - pos.Y) / ActualHeight;
            // Capturing the mouse keeps move events arriving while the button is held outside the
            // element, until OnMouseUp releases the capture.
            Mouse.Capture(this);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            this.ReleaseMouseCapture();
            base.OnMouseUp(e);
        }

        protected override void OnRender(DrawingContext dc)
        {
            LinearGradientBrush fillBrush = new LinearGradientBrush();
            fillBrush.StartPoint = new Point(0, 0);
            fillBrush.EndPoint = new Point(1, 0);
            fillBrush.GradientStops.Add(
                new GradientStop(Colors.White, 0));
            fillBrush.GradientStops.Add(
                new GradientStop(ColorPickerUtil.ColorFromHSL(H, 1.0, 0.5), 1));

            dc.DrawRectangle(fillBrush, null, new Rect(0, 0, ActualWidth, ActualHeight));

            LinearGradientBrush borderBrush = new LinearGradientBrush();
            borderBrush.StartPoint = new Point(0, 0);
            borderBrush.EndPoint = new Point(0, 1);
            // The stops give a transparent top, half-transparent black at the middle and opaque
            // black at the bottom, which darkens the hue gradient toward lightness 0.
            borderBrush.GradientStops.Add(
                new GradientStop(Color.FromArgb(0xff, 0, 0, 0), 1));
            borderBrush.GradientStops.Add(
                new GradientStop(Color.FromArgb(0x80, 0, 0, 0), 0.5));
            borderBrush.GradientStops.Add(
                new GradientStop(Color.FromArgb(0, 0, 0, 0), 0));

            dc.DrawRectangle(borderBrush, null, new Rect(0, 0, ActualWidth, ActualHeight));

            // Coercion runs only when S or L is set, so the offsets are rebuilt here to follow the
            // current size.
            SOffset = S * ActualWidth;
            LOffset = (1.0 - L) * ActualHeight;
        }

        private double CoerceHSL(double value)
        {
            double v = value;
            if (value < 0.0)
            {
                v = 0.0;
            }
            else if (value > 1.0)
            {
                v = 1.0;
            }
            return v;
        }
    }
}
