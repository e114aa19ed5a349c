using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace SelleVan.Common
{
    /// <summary>
    /// The SaturationLightnessChooser allows the user to choose a saturation and lightness value,
    /// given a Hue.
    /// </summary>
    public class SaturationLightnessChooser : FrameworkElement
    {
        /// <summary>
        /// The H dependency property 
        /// </summary>
        public static readonly DependencyProperty HProperty = DependencyProperty.Register(
      "H", typeof(Double), typeof(SaturationLightnessChooser), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, null, new CoerceValueCallback(HCoerce)));

        /// <summary>
        /// Gets/sets the Hue.  Saturation will fade to white on the x-axis.
        /// </summary>
        public Double H
        {
            get { return (Double)GetValue(HProperty); }
            set { SetValue(HProperty, value); }
        }

        /// <summary>
        /// Coerces the H-value to the specified range.
        /// </summary>
        public static Object HCoerce(DependencyObject d, Object baseValue)
        {
            Double value = (Double)baseValue;
            // The cast is safe only because this callback is registered solely on this class;
            // coercion clamps to 0..1 even though hue elsewhere is often in degrees.
            return ((SaturationLightnessChooser)d).CoerceHSL(value);
        }

        /// <summary>
        /// The S dependency property 
        /// </summary>
        public static readonly DependencyProperty SProperty = DependencyProperty.Register(
      "S", typeof(Double), typeof(SaturationLightnessChooser), new FrameworkPropertyMetadata(0.0, null, new CoerceValueCallback(SCoerce)));

        /// <summary>
        /// Gets/sets the saturation.  When saturation is zero, there is no color, and the
        /// element is white.
        /// </summary>
        public Double S
        {
            get { return (Double)GetValue(SProperty); }
            set { SetValue(SProperty, value); }
        }

        /// <summary>
        /// Coerces the S-value to the specified range.
        /// </summary>
        public static Object SCoerce(DependencyObject d, Object baseValue)
        {
            Double value = (Double)baseValue;
            SaturationLightnessChooser slc = (SaturationLightnessChooser)d;
            Double S = slc.CoerceHSL(value);
            // The target offset is recomputed here so the marker follows programmatic changes to
            // S, not just mouse input. Before layout ActualWidth is 0, so the offset is 0 until
            // OnRender recomputes it.
            slc.SOffset = S * slc.ActualWidth;
            return S;
        }

        /// <summary>
        /// The SOffset dependency property 
        /// </summary>
        public static readonly DependencyProperty SOffsetProperty = DependencyProperty.Register(
      "SOffset", typeof(Double), typeof(SaturationLightnessChooser), new UIPropertyMetadata(0.0));

        /// <summary>
        /// Gets/sets the s offset.  This controls where the target is drawn; unlike "S",
        /// it doesn't affect anything but is just a convenient place to store the internal
        /// offset of the target.
        /// </summary>
        public Double SOffset
        {
            get { return (Double)GetValue(SOffsetProperty); }
            set { SetValue(SOffsetProperty, value); }
        }

        /// <summary>
        /// The L dependency property 
        /// </summary>
        public static readonly DependencyProperty LProperty = DependencyProperty.Register(
      "L", typeof(Double), typeof(SaturationLightnessChooser), new FrameworkPropertyMetadata(0.0, null, new CoerceValueCallback(LCoerce)));

        /// <summary>
        /// Gets/sets the lightness.  When lightness is zero, the element is black, when its
        /// one the element is white.
        /// </summary>
        public Double L
        {
            get { return (Double)GetValue(LProperty); }
            set { SetValue(LProperty, value); }
        }

        /// <summary>
        /// Coerces the value to the specified range.
        /// </summary>
        public static Object LCoerce(DependencyObject d, Object baseValue)
        {
            Double value = (Double)baseValue;
            SaturationLightnessChooser slc = (SaturationLightnessChooser)d;
            Double L = slc.CoerceHSL(value);
            // Lightness runs bottom to top: L = 1 puts the target at y = 0, and L = 0.25 on a 200
            // pixel high element gives 150.
            slc.LOffset = (1 - L) * slc.ActualHeight;
            return L;
        }

        /// <summary>
        /// The L offset dependency property 
        /// </summary>
        public static readonly DependencyProperty LOffsetProperty = DependencyProperty.Register(
      "LOffset", typeof(Double), typeof(SaturationLightnessChooser), new UIPropertyMetadata(0.0));

        /// <summary>
        /// Gets/sets the l offset.  This controls where the target is drawn; unlike "L",
        /// it doesn't affect anything but is just a convenient place to store the internal
        /// offset of the target.
        /// </summary>
        public Double LOffset
        {
            get { return (Double)GetValue(LOffsetProperty); }
            set { SetValue(LOffsetProperty, value); }
        }

        /// <summary>
        /// This member overrides the base member to handle mouse dragging.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point pt = e.GetPosition(this);
                // Dragging past the edges yields values outside 0..1, which SCoerce and LCoerce
                // clamp; with the mouse captured the target can be pulled along an edge. If
                // ActualWidth is 0 the division yields infinity or NaN.
                this.S = pt.X / this.ActualWidth;
                // Y is flipped so the top edge is full lightness, matching LOffset's (1 - L)
                // mapping.
                this.L = (this.ActualHeight - pt.Y) / this.ActualHeight;
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// This member overrides the base member so that the user can click and select
        /// a Saturation and Lightness at the same time.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            Point pt = e.GetPosition(this);
            this.S = pt.X / this.ActualWidth;
            this.L = (this.ActualHeight - pt.Y) / this.ActualHeight;
            // Capturing keeps OnMouseMove firing while the button is held outside the element, so
            // a drag is not cut off at its border.
            Mouse.Capture(this);

            base.OnMouseDown(e);
        }

        /// <summary>
        /// This member overrides the base so that dropping the mouse button
        /// doesn't trigger a new selection.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Without releasing, the element would keep receiving all mouse input after the button
            // goes up.
            this.ReleaseMouseCapture();

            base.OnMouseUp(e);
        }

        /// <summary>
        /// This member overrides the default behavior to draw a
        /// gradient with saturation along the x-axis and lightness 
        /// along the y-axis.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            LinearGradientBrush sb = new LinearGradientBrush();
            sb.StartPoint = new Point(0, 0);
            sb.EndPoint = new Point(1, 0);
            sb.GradientStops.Add(new GradientStop(Colors.White, 0.0));
            // The right edge shows the hue at full saturation and half lightness, the pure colour
            // for that hue.
            sb.GradientStops.Add(new GradientStop(ColorPickerUtil.ColorFromHSL(this.H, 1, 0.5), 1.0));
            Rect rcWhiteToColor = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
            dc.DrawRectangle(sb, null, rcWhiteToColor);

            LinearGradientBrush lb = new LinearGradientBrush();
            lb.StartPoint = new Point(0, 0);
            lb.EndPoint = new Point(0, 1);
            // This black overlay is drawn second, over the white-to-colour fill: opaque at the
            // bottom, half transparent in the middle and clear at the top.
            lb.GradientStops.Add(new GradientStop(Color.FromArgb(255, 0x00, 0x00, 0x00), 1.0));
            lb.GradientStops.Add(new GradientStop(Color.FromArgb(128, 0x00, 0x00, 0x00), 0.5));
            lb.GradientStops.Add(new GradientStop(Color.FromArgb(0, 0x00, 0x00, 0x00), 0.0));
            Rect rcBlackToTransparent = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
            dc.DrawRectangle(lb, null, rcBlackToTransparent);

            // Update the UI to reflect the offsets.
            this.SOffset = this.S * this.ActualWidth;
            // Offsets are refreshed on each render because coercion may have run before layout
            // gave the element a size.
            this.LOffset = (1 -this.L) * this.ActualHeight;
        }

        /// <summary>
        /// Coerces the specified HSL value to the legal range.
        /// </summary>
        private Double CoerceHSL(Double value)
        {
            Double coercedValue = value;
            // NaN fails both comparisons and so passes through unchanged.
            if (value < 0)
                coercedValue = 0;
            else if (value > 1)
                coercedValue = 1;

            return coercedValue;
        }
    }
}
