/*
 * Color picker control that keeps one color in CurrentColor and exposes it as integer R, G and B
 * components and as H, S and L fractions from 0 to 1. Changing any component rebuilds
 * CurrentColor, keeping its alpha. A change of CurrentColor writes back into both component sets
 * except the one that caused it, which per-instance flags skip. AdjustingColor follows
 * CurrentColor, while PreviousColor is stored but not set here. The control's look comes from its
 * default style.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SelleVan.Common
{
    public class ColorPicker : Control
    {

        #region Init

        static ColorPicker()
        {
            // Points the default style key at this type so the theme style for ColorPicker
            // supplies the template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorPicker), new FrameworkPropertyMetadata(typeof(ColorPicker)));
        }

        #endregion

        #region Properties

        #region Color and others

        public static readonly DependencyProperty CurrentColorProperty = DependencyProperty.Register(
        "CurrentColor", typeof(Color), typeof(ColorPicker), new UIPropertyMetadata(Colors.Black, OnCurrentColorChanged));

        public Color CurrentColor
        {
            get { return (Color)GetValue(CurrentColorProperty); }
            set { SetValue(CurrentColorProperty, value); }
        }

        /// <summary>
        /// True only while UpdateFromRGB assigns CurrentColor, so OnCurrentColorChanged leaves R, G
        /// and B as just set instead of writing them back.
        /// </summary>
        private bool isUpdateColorFromInternalRGB = false;
        /// <summary>
        /// The same guard for the HSL path; it keeps the round trip through RGB from rewriting the
        /// H, S and L just set.
        /// </summary>
        private bool isUpdateColorFromInternalHSL = false;
        /// <summary>
        /// Static, so it is shared by every ColorPicker. It is true while OnCurrentColorChanged
        /// pushes components, and during that time the AdjustingColor setter ignores assignments.
        /// </summary>
        private static bool fromInner = false;

        public static readonly DependencyProperty AdjustingColorProperty = DependencyProperty.Register(
        "AdjustingColor", typeof(Color), typeof(ColorPicker), new UIPropertyMetadata(Colors.Black));

        public Color AdjustingColor
        {
            get { return (Color)GetValue(AdjustingColorProperty); }
            set
            {
                // Only assignments through this property check fromInner; bindings and direct
                // SetValue calls write the value regardless.
                if (!fromInner)
                {
                    SetValue(AdjustingColorProperty, value);
                }
            }
        }
        public static readonly DependencyProperty PreviousColorProperty = DependencyProperty.Register(
        "PreviousColor", typeof(Color), typeof(ColorPicker), new UIPropertyMetadata(Colors.Black));

        public Color PreviousColor
        {
            get { return (Color)GetValue(PreviousColorProperty); }
            set { SetValue(PreviousColorProperty, value); }
        }
        #endregion

        // We need to avoid cyclic calling when set the property.

        #region RGB Color

        public static readonly DependencyProperty RProperty = DependencyProperty.Register(
        "R", typeof(int), typeof(ColorPicker),
        new FrameworkPropertyMetadata(0, new PropertyChangedCallback(UpdateFromRGB), new CoerceValueCallback(RGBCoerce)));

        public int R
        {
            get { return (int)GetValue(RProperty); }
            set { SetValue(RProperty, value); }
        }

        public static readonly DependencyProperty GProperty = DependencyProperty.Register(
        "G", typeof(int), typeof(ColorPicker),
        new FrameworkPropertyMetadata(0, new PropertyChangedCallback(UpdateFromRGB), new CoerceValueCallback(RGBCoerce)));

        public int G
        {
            get { return (int)GetValue(GProperty); }
            set { SetValue(GProperty, value); }
        }

        public static readonly DependencyProperty BProperty = DependencyProperty.Register(
        "B", typeof(int), typeof(ColorPicker),
        new FrameworkPropertyMetadata(0, new PropertyChangedCallback(UpdateFromRGB), new CoerceValueCallback(RGBCoerce)));

        public int B
        {
            get { return (int)GetValue(BProperty); }
            set { SetValue(BProperty, value); }
        }

        /// <summary>
        /// Callback registered on CurrentColorProperty. AdjustingColor is updated first; then the
        /// RGB and HSL components are refreshed unless that path started the change.
        /// </summary>
        public static void OnCurrentColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var colorPicker = (ColorPicker)d;
            var col = (Color)e.NewValue;
            colorPicker.AdjustingColor = col;
            if (!colorPicker.isUpdateColorFromInternalRGB)
            {
                fromInner = true;
                colorPicker.R = col.R;
                colorPicker.G = col.G;
                colorPicker.B = col.B;
                fromInner = false;
            }

            if (!colorPicker.isUpdateColorFromInternalHSL)
            {
                double h = 0;
                double s = 0;
                double l = 0;
                // HSLFromColor returns the three values through ref, with H as a fraction of a
                // full turn.
                ColorPickerUtil.HSLFromColor(col, ref h, ref s, ref l);
                // Each of H, S and L fires UpdateFromHSL, which assigns CurrentColor with
                // isUpdateColorFromInternalHSL set, so the nested callback does not refresh H, S
                // and L again.
                fromInner = true;
                colorPicker.H = h;
                colorPicker.S = s;
                colorPicker.L = l;
                fromInner = false;
            }
        }

        private static void UpdateFromRGB(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var colorPicker = (ColorPicker)d;
            // The components are already coerced to 0..255, so the byte casts cannot wrap; alpha
            // is taken from the current color.
            var col = Color.FromArgb(colorPicker.CurrentColor.A, (byte)colorPicker.R, (byte)colorPicker.G, (byte)colorPicker.B);
            colorPicker.isUpdateColorFromInternalRGB = true;
            colorPicker.CurrentColor = col;
            colorPicker.isUpdateColorFromInternalRGB = false;
        }

        /// <summary>
        /// Clamps any int to 0..255: 300 becomes 255 and -5 becomes 0.
        /// </summary>
        private static object RGBCoerce(DependencyObject d, object baseValue)
        {
            int newVal = (int)baseValue;
            int result = newVal;
            if (newVal < 0)
            {
                result = 0;
            }
            else if (newVal > 255)
            {
                result = 255;
            }

            return result;
        }

        #endregion

        #region HSL Color

        public static readonly DependencyProperty HProperty = DependencyProperty.Register(
        "H", typeof(double), typeof(ColorPicker),
        new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(UpdateFromHSL), new CoerceValueCallback(HSLCoerce)));

        public double H
        {
            get { return (double)GetValue(HProperty); }
            set { SetValue(HProperty, value); }
        }

        public static readonly DependencyProperty SProperty = DependencyProperty.Register(
        "S", typeof(double), typeof(ColorPicker),
        new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(UpdateFromHSL), new CoerceValueCallback(HSLCoerce)));

        public double S
        {
            get { return (double)GetValue(SProperty); }
            set { SetValue(SProperty, value); }
        }

        public static readonly DependencyProperty LProperty = DependencyProperty.Register(
        "L", typeof(double), typeof(ColorPicker),
        new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(UpdateFromHSL), new CoerceValueCallback(HSLCoerce)));

        public double L
        {
            get { return (double)GetValue(LProperty); }
            set { SetValue(LProperty, value); }
        }

        private static void UpdateFromHSL(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var colorPicker = (ColorPicker)d;
            Color color = ColorPickerUtil.ColorFromHSL(colorPicker.H, colorPicker.S, colorPicker.L);
            // ColorFromHSL builds an opaque color, so the existing alpha is copied back.
            color.A = colorPicker.CurrentColor.A;
            colorPicker.isUpdateColorFromInternalHSL = true;
            colorPicker.CurrentColor = color;
            colorPicker.isUpdateColorFromInternalHSL = false;
        }

        /// <summary>
        /// Clamps to 0..1: 1.2 becomes 1 and -0.1 becomes 0. H uses the same range, a fraction of
        /// the hue circle rather than degrees.
        /// </summary>
        private static object HSLCoerce(DependencyObject d, object baseValue)
        {
            double newVal = (double)baseValue;
            double result = newVal;
            if (newVal < 0)
            {
                result = 0;
            }
            else if (newVal > 1)
            {
                result = 1;
            }

            return result;
        }
        #endregion

        #region SupportedColorFormats

        public static readonly DependencyProperty CurrentColorFormatProperty = DependencyProperty.Register(
        "CurrentColorFormat", typeof(ColorFormat), typeof(ColorPicker), new UIPropertyMetadata(ColorFormat.RGB));

        public ColorFormat CurrentColorFormat
        {
            get { return (ColorFormat)GetValue(CurrentColorFormatProperty); }
            set { SetValue(CurrentColorFormatProperty, value); }
        }

        /// <summary>
        /// Fixed list of RGB and HSL, created with each instance and returned as is.
        /// </summary>
        public List<ColorFormat> SupportedColorFormats
        {
            get { return _supportedColorFormats; }
        }

        private List<ColorFormat> _supportedColorFormats = new List<ColorFormat> { ColorFormat.RGB, ColorFormat.HSL };
        #endregion

        #endregion
    }
}
