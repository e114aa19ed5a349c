/*
 * Keeps one color in several synchronized forms around CurrentColor: ARGB channels,
 * hue/saturation/value plus a lightness property, and a hex string, all as dependency properties.
 * Each edit funnels through CurrentColor. A change to R, G, B, A, H, S, V, L or Hex runs an Update
 * callback that builds a Color and assigns CurrentColor. OnCurrentColorChanged then writes the new
 * color back into the other forms. Per-instance flags set around each assignment tell it which
 * form the change came from, so that form is not overwritten with a round-tripped value. Coercion
 * clamps channels to 0–255 and the hue-style values to 0–1.
 */
using DorleRex.Helper;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DorleRex.control
{
    public class ColorPicker : Control
    {
        /// <summary>
        /// The SupportedColorFormats getter returns this instance itself, so a caller that modifies
        /// it changes this picker's list.
        /// </summary>
        private List<ColorFormat> _supportedColorFormats = new List<ColorFormat>() { ColorFormat.RGB, ColorFormat.HSV, ColorFormat.Hex };

        /// <summary>
        /// Reentrancy guards: each one is true only while its Update callback is assigning
        /// CurrentColor, so OnCurrentColorChanged skips rewriting the properties that produced the
        /// change.
        /// </summary>
        private bool isUpdateColorFromInternalRGB = false;
        /// <summary>
        /// Both UpdateFromHSL and UpdateFromHSV set this flag, so a change from H, S, V or L skips
        /// the H/S/V recompute.
        /// </summary>
        private bool isUpdateColorFromInternalHSL = false;
        private bool isUpdateColorFromInternalHex = false;
        /// <summary>
        /// Set for alpha-only changes; alpha does not enter the HSV conversion, so recomputing H, S
        /// and V would only round-trip the same color.
        /// </summary>
        private bool isUpdateColorFromAlpha = false;

        #region DependencyProperty
        public static readonly DependencyProperty CurrentColorProperty =
            DependencyProperty.Register("CurrentColor", typeof(Color), typeof(ColorPicker),
                                        new UIPropertyMetadata(Colors.Black, OnCurrentColorChanged));
        /// <summary>
        /// Static, so it is shared by all ColorPicker instances; while true, writes through the
        /// AdjustingColor property wrapper are ignored.
        /// </summary>
        private static bool fromInner = false;

        public static readonly DependencyProperty AdjustingColorProperty =
            DependencyProperty.Register("AdjustingColor", typeof(Color), typeof(ColorPicker), new UIPropertyMetadata(Colors.Black));

        public static readonly DependencyProperty PreviousColorProperty =
            DependencyProperty.Register("PreviousColor", typeof(Color), typeof(ColorPicker), new UIPropertyMetadata(Colors.Black));

        /// <summary>
        /// R, G and B share UpdateFromARGB and RGBCoerce; A has its own callback and defaults to
        /// 255, so the initial color is opaque.
        /// </summary>
        public static readonly DependencyProperty RProperty =
            DependencyProperty.Register("R", typeof(int), typeof(ColorPicker),
                                        new FrameworkPropertyMetadata(0, new PropertyChangedCallback(UpdateFromARGB), new CoerceValueCallback(RGBCoerce)));
        public static readonly DependencyProperty GProperty =
            DependencyProperty.Register("G", typeof(int), typeof(ColorPicker),
                                        new FrameworkPropertyMetadata(0, new PropertyChangedCallback(UpdateFromARGB), new CoerceValueCallback(RGBCoerce)));
        public static readonly DependencyProperty BProperty =
            DependencyProperty.Register("B", typeof(int), typeof(ColorPicker),
                                        new FrameworkPropertyMetadata(0, new PropertyChangedCallback(UpdateFromARGB), new CoerceValueCallback(RGBCoerce)));
        public static readonly DependencyProperty AProperty =
            DependencyProperty.Register("A", typeof(int), typeof(ColorPicker),
                                        new FrameworkPropertyMetadata(255, new PropertyChangedCallback(UpdateFromAlpha), new CoerceValueCallback(RGBCoerce)));
        /// <summary>
        /// H, S and V rebuild the color through UpdateFromHSV; L alone goes through UpdateFromHSL,
        /// combining the current H and S with L; all four are clamped to 0–1 by HSLCoerce.
        /// </summary>
        public static readonly DependencyProperty HProperty =
            DependencyProperty.Register("H", typeof(double), typeof(ColorPicker),
                                        new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(UpdateFromHSV), new CoerceValueCallback(HSLCoerce)));
        public static readonly DependencyProperty SProperty =
            DependencyProperty.Register("S", typeof(double), typeof(ColorPicker),
                                        new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(UpdateFromHSV), new CoerceValueCallback(HSLCoerce)));
        public static readonly DependencyProperty LProperty =
            DependencyProperty.Register("L", typeof(double), typeof(ColorPicker),
                                        new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(UpdateFromHSL), new CoerceValueCallback(HSLCoerce)));
        public static readonly DependencyProperty VProperty =
            DependencyProperty.Register("V", typeof(double), typeof(ColorPicker),
                                        new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(UpdateFromHSV), new CoerceValueCallback(HSLCoerce)));
        /// <summary>
        /// There is no coercion here; any string is accepted and normalized by UpdateFromHex.
        /// </summary>
        public static readonly DependencyProperty HexProperty =
            DependencyProperty.Register("Hex", typeof(string), typeof(ColorPicker), new FrameworkPropertyMetadata("#FFFFFF", new PropertyChangedCallback(UpdateFromHex), null));

        public static readonly DependencyProperty CurrentColorFormatProperty =
           DependencyProperty.Register("CurrentColorFormat", typeof(ColorFormat), typeof(ColorPicker), new UIPropertyMetadata(ColorFormat.RGB));
        #endregion

        /// <summary>
        /// Points DefaultStyleKey at this type so WPF looks up the control's template in a theme
        /// style keyed on ColorPicker.
        /// </summary>
        static ColorPicker()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorPicker), new FrameworkPropertyMetadata(typeof(ColorPicker)));
        }

        #region Public Properties

        public Color CurrentColor
        {
            get { return (Color)GetValue(CurrentColorProperty); }
            set { SetValue(CurrentColorProperty, value); }
        }

        /// <summary>
        /// Copies the new color into AdjustingColor, then, unless the matching guard flag is set,
        /// into R/G/B/A, into H/S/V via HSVFromColor, and into Hex. Assigning those fires their own
        /// callbacks, which assign CurrentColor again. The nested call sees the guard flag of its
        /// origin and skips that block. WPF raises no change when a property receives the value it
        /// already holds, which ends the cycle.
        /// </summary>
        public static void OnCurrentColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker cc = (ColorPicker)d;
            Color newColor = (Color)e.NewValue;

            cc.AdjustingColor = newColor;
            // Skipped when R, G, B or A produced the change, so the channel being edited is not
            // overwritten.
            if (!cc.isUpdateColorFromInternalRGB)
            {
                fromInner = true;
                cc.R = newColor.R;
                cc.G = newColor.G;
                cc.B = newColor.B;
                cc.A = newColor.A;
                fromInner = false;
            }
            // L is never written here, only H, S and V.
            if (!cc.isUpdateColorFromInternalHSL && !cc.isUpdateColorFromAlpha)
            {
                double hue = 0;
                double sat = 0;
                double val = 0;

                // For a gray or black color the hue comes back as -1/360, and black also gives
                // saturation -1; HSLCoerce clamps both to 0 when they are assigned below.
                ColorPickerUtil.HSVFromColor(newColor, ref hue, ref sat, ref val);

                fromInner = true;
                cc.H = hue;
                cc.S = sat;
                cc.V = val;
                fromInner = false;
            }
            if (!cc.isUpdateColorFromInternalHex)
            {
                // HexFromColor yields the #AARRGGBB form, e.g. opaque red becomes #FFFF0000.
                string hexString = ColorPickerUtil.HexFromColor(newColor);
                fromInner = true;
                cc.Hex = hexString;
                fromInner = false;
            }
        }

        /// <summary>
        /// Only writes made through this wrapper are filtered by fromInner; a direct SetValue on
        /// AdjustingColorProperty, as a binding performs, bypasses the check.
        /// </summary>
        public Color AdjustingColor
        {
            get { return (Color)GetValue(AdjustingColorProperty); }
            set
            {
                if(false == fromInner)
                {
                    SetValue(AdjustingColorProperty, value);
                }
            }
        }

        public Color PreviousColor
        {
            get { return (Color)GetValue(PreviousColorProperty); }
            set { SetValue(PreviousColorProperty, value); }
        }

        public int R
        {
            get { return (int)GetValue(RProperty); }
            set { SetValue(RProperty, value); }
        }
        public int G
        {
            get { return (int)GetValue(GProperty); }
            set { SetValue(GProperty, value); }
        }
        public int B
        {
            get { return (int)GetValue(BProperty); }
            set { SetValue(BProperty, value); }
        }
        public int A
        {
            get { return (int)GetValue(AProperty); }
            set { SetValue(AProperty, value); }
        }

        public double H
        {
            get { return (double)GetValue(HProperty); }
            set { SetValue(HProperty, value); }
        }
        public double S
        {
            get { return (double)GetValue(SProperty); }
            set { SetValue(SProperty, value); }
        }
        public double L
        {
            get { return (double)GetValue(LProperty); }
            set { SetValue(LProperty, value); }
        }
        public double V
        {
            get { return (double)GetValue(VProperty); }
            set { SetValue(VProperty, value); }
        }

        public string Hex
        {
            get { return (string)GetValue(HexProperty); }
            set { SetValue(HexProperty, value); }
        }

        public ColorFormat CurrentColorFormat
        {
            get { return (ColorFormat)GetValue(CurrentColorFormatProperty); }
            set { SetValue(CurrentColorFormatProperty, value); }
        }

        public List<ColorFormat> SupportedColorFormats
        {
            get { return _supportedColorFormats; }
        }

        #endregion

        #region Properties To Internal
        private ICommand _hexEnterCommand;
        /// <summary>
        /// Created on first read and cached. CanExecute always returns true, and the parameter is
        /// expected to carry the entered text as a string, which is written to Hex and so goes
        /// through UpdateFromHex.
        /// </summary>
        public ICommand HexEnterCommand
        {
            get
            {
                if (_hexEnterCommand == null)
                {
                    _hexEnterCommand = new DelegateCommand<object>(
                            (object param) => HexEnterCommandExecute(param),
                            (object param) => { return true; });
                }
                return _hexEnterCommand;
            }
        }
        private void HexEnterCommandExecute(object param)
        {
            Hex = (string)param;
        }

        #endregion

        #region Update
        /// <summary>
        /// Rebuilds the color from all four current channels, not just the one that changed; the
        /// flag stops OnCurrentColorChanged from writing the channels back while they are being
        /// edited.
        /// </summary>
        private static void UpdateFromARGB(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker cc = (ColorPicker)d;
            Color newColor = Color.FromArgb((byte)cc.A, (byte)cc.R, (byte)cc.G, (byte)cc.B);
            cc.isUpdateColorFromInternalRGB = true;
            cc.CurrentColor = newColor;
            cc.isUpdateColorFromInternalRGB = false;
        }
        /// <summary>
        /// Uses the same construction as UpdateFromARGB but flags the change as alpha-only, so H, S
        /// and V are not recomputed; R, G, B and Hex are still refreshed.
        /// </summary>
        private static void UpdateFromAlpha(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker cc = (ColorPicker)d;
            Color newColor = Color.FromArgb((byte)cc.A, (byte)cc.R, (byte)cc.G, (byte)cc.B);
            cc.isUpdateColorFromAlpha = true;
            cc.CurrentColor = newColor;
            cc.isUpdateColorFromAlpha = false;
        }

        /// <summary>
        /// Clamps channel values into the byte range before they are stored (-5 becomes 0, 300
        /// becomes 255), so the byte casts in the Update callbacks never wrap.
        /// </summary>
        private static object RGBCoerce(DependencyObject d, object baseValue)
        {
            int r = (int)baseValue;
            if (r < 0)
                return 0;
            if (r > 255)
                return 255;
            return r;
        }

        /// <summary>
        /// Treats H and S as HSL hue and saturation together with L and keeps the current alpha; it
        /// sets the same flag as UpdateFromHSV, so H, S and V are left as they are.
        /// </summary>
        private static void UpdateFromHSL(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker cc = (ColorPicker)d;
            Color newColor = ColorPickerUtil.ColorFromAHSL(cc.A, cc.H, cc.S, cc.L);
            cc.isUpdateColorFromInternalHSL = true;
            cc.CurrentColor = newColor;
            cc.isUpdateColorFromInternalHSL = false;
        }
        /// <summary>
        /// Passes the current A through, so editing hue, saturation or value never changes
        /// transparency.
        /// </summary>
        private static void UpdateFromHSV(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker cc = (ColorPicker)d;
            Color newColor = ColorPickerUtil.ColorFromAHSV(cc.A, cc.H, cc.S, cc.V);
            cc.isUpdateColorFromInternalHSL = true;
            cc.CurrentColor = newColor;
            cc.isUpdateColorFromInternalHSL = false;
        }
        /// <summary>
        /// Clamps to 0–1: 1.2 becomes 1.0, and the -1/360 hue that HSVFromColor gives for grays
        /// becomes 0.
        /// </summary>
        private static object HSLCoerce(DependencyObject d, object baseValue)
        {
            double val = (double)baseValue;
            if (val < 0.0)
                return 0.0;
            if (val > 1.0)
                return 1.0;
            return val;
        }

        /// <summary>
        /// Parses the text, then writes back the canonical form from Color.ToString. Typing "f00"
        /// gives #FFFF0000, so Hex changes to "#FFFF0000" and this callback runs once more. The
        /// second pass parses to the same color and writes the same string, which raises no further
        /// change. Unparseable text yields a zero Color, shown as "#00000000".
        /// </summary>
        private static void UpdateFromHex(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker cc = (ColorPicker)d;
            Color color = ColorPickerUtil.ColorFromHex(cc.Hex);
            cc.isUpdateColorFromInternalHex = true;
            cc.CurrentColor = color;
            cc.Hex = color.ToString();
            cc.isUpdateColorFromInternalHex = false;
        }
        #endregion
    }
}
