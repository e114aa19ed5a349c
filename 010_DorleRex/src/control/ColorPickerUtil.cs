/*
 * Static color-space conversions used by the picker: HSV and HSL to Color, Color back to HSV and
 * HSL, and hex text to and from Color. Hue, saturation, value and lightness are all handled as
 * fractions in 0–1, with hue scaled to degrees internally; channels are bytes 0–255. The HSL
 * builders share GetColorValue, which computes each channel from the hue offset by a third of the
 * circle. ColorFromHex normalizes loose input into a #AARRGGBB string before handing it to WPF's
 * ColorConverter.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Media;

namespace DorleRex.control
{
    public static class ColorPickerUtil
    {
        /// <summary>
        /// Max and Min return the largest and smallest of three values; HSLFromColor uses them.
        /// </summary>
        private static double Max(double a, double b, double c)
        {
            double max = (a > b) ? a : b;
            return (max > c) ? max : c;
        }
        private static double Min(double a, double b, double c)
        {
            double min = (a < b) ? a : b;
            return (min < c) ? min : c;
        }
        /// <summary>
        /// Returns one HSL channel in 0–1: temp1 and temp2 are the low and high bounds derived from
        /// lightness and saturation, and temp3 is this channel's hue position. For pure red (H 0, S
        /// 1, L 0.5, so temp1 0 and temp2 1), R uses 1/3, which hits the second branch and gives 1.
        /// G uses 0, the first branch with factor 0, giving 0. B uses -1/3, wrapped to 2/3, which
        /// falls to the last branch and gives 0.
        /// </summary>
        private static double GetColorValue(double temp1, double temp2, double temp3)
        {
            double colorVal = 0.0;

            // wrap the value into the range 0 to 1
            if (temp3 < 0)
                temp3 += 1.0;
            else if (temp3 > 1)
                temp3 -= 1.0;

            // The branches are the rising ramp (first sixth), the plateau at temp2 (up to one
            // half), the falling ramp (up to two thirds), and temp1 for the rest.
            if (6.0 * temp3 < 1.0)
                colorVal = temp1 + (temp2 - temp1) * 6.0 * temp3;
            else if (2.0 * temp3 < 1.0)
                colorVal = temp2;
            else if (3.0 * temp3 < 2.0)
                colorVal = temp1 + (temp2 - temp1) * ((2.0 / 3.0) - temp3) * 6.0;
            else
                colorVal = temp1;

            return colorVal;
        }
        /// <summary>
        /// Convert HSV val into Color Color
        /// </summary>
        public static Color ColorFromHSV(double hue, double saturation, double value)
        {
            return ColorFromAHSV(255, hue, saturation, value);
        }

        /// <summary>
        /// Convert HSV val with alpha into Color Color
        /// </summary>
        public static Color ColorFromAHSV(int alpha, double hue, double saturation, double value)
        {
            // Hue arrives as a 0–1 fraction; times 360 gives degrees, hi is its 60° sector (0–5,
            // with 360° wrapping to sector 0), and f is the position inside that sector.
            hue = hue * 360;

            int hi = Convert.ToInt32(Math.Floor(hue / 60)) % 6;
            double f = hue / 60.0 - Math.Floor(hue / 60);
            value = value * 255;

            // v, p, q and t are the HSV intermediates scaled to 0–255, and Convert.ToInt32 rounds
            // half to even. Hue 0.5, saturation 1, value 1 gives 180°, hi 3 and f 0, so v 255, p
            // 0, q 255, and the sector-3 branch returns (0, 255, 255), cyan.
            int v = Convert.ToInt32(value);
            int p = Convert.ToInt32(value * (1 - saturation));
            int q = Convert.ToInt32(value * (1 - f * saturation));
            int t = Convert.ToInt32(value * (1 - (1 - f) * saturation));

            if (hi == 0)
                return Color.FromArgb((byte)alpha, (byte)v, (byte)t, (byte)p);
            if (hi == 1)
                return Color.FromArgb((byte)alpha, (byte)q, (byte)v, (byte)p);
            if (hi == 2)
                return Color.FromArgb((byte)alpha, (byte)p, (byte)v, (byte)t);
            if (hi == 3)
                return Color.FromArgb((byte)alpha, (byte)p, (byte)q, (byte)v);
            if (hi == 4)
                return Color.FromArgb((byte)alpha, (byte)t, (byte)p, (byte)v);
            return Color.FromArgb((byte)alpha, (byte)v, (byte)p, (byte)q);
        }

        /// <summary>
        /// Convert HSL value into Color Color
        /// </summary>
        public static Color ColorFromHSL(double H, double S, double L)
        {
            // Alpha is fixed at 255 by Color.FromRgb; ColorFromAHSL below is the same conversion
            // with a caller-supplied alpha.
            double R, G, B;
            // Zero saturation means a gray in which every channel equals the lightness.
            if (S == 0)
            {
                R = L;
                G = L;
                B = L;
            }
            else
            {
                double temp2 = 0.0;
                // temp2 is the upper channel bound: below half lightness it scales L up, above it
                // approaches 1; temp1 mirrors it around L.
                if (L < 0.5)
                    temp2 = L * (1.0 + S);
                else
                    temp2 = L + S - L * S;

                double temp1 = 2.0 * L - temp2;

                double temp3 = H + (1.0 / 3.0);
                R = GetColorValue(temp1, temp2, temp3);
                temp3 = H;
                G = GetColorValue(temp1, temp2, temp3);
                temp3 = H - (1.0 / 3.0);
                B = GetColorValue(temp1, temp2, temp3);
            }

            // Channels are rounded before the byte cast, e.g. 0.5 × 255 = 127.5 becomes 128.
            return Color.FromRgb((byte)Math.Round(R * 255), (byte)Math.Round(G * 255), (byte)Math.Round(B * 255));
        }

        /// <summary>
        /// Convert Alpha HSL value into RGB
        /// </summary>
        public static Color ColorFromAHSL(int A, double H, double S, double L)
        {
            double R, G, B;
            if (S == 0)
            {
                R = L;
                G = L;
                B = L;
            }
            else
            {
                double temp2 = L < 0.5 ? L * (1 + S) : L + S - L * S;
                double temp1 = 2.0 * L - temp2;

                double temp3 = H + (1.0 / 3.0);
                R = GetColorValue(temp1, temp2, temp3);
                temp3 = H;
                G = GetColorValue(temp1, temp2, temp3);
                temp3 = H - (1.0 / 3.0);
                B = GetColorValue(temp1, temp2, temp3);
            }
            return Color.FromArgb((byte)A, (byte)Math.Round(R * 255), (byte)Math.Round(G * 255), (byte)Math.Round(B * 255));
        }

        /// <summary>
        /// Convert RGB value into HSV
        /// </summary>
        public static void HSVFromColor(Color color, ref double h, ref double s, ref double v)
        {
            // Outputs h, s and v as 0–1 fractions. Pure blue gives v 1, c 1 and s 1; b is the
            // maximum, so h = 4 + 0 = 4, times 60 is 240°, divided by 360 is about 0.667.
            var r = color.R / 255.0;
            var g = color.G / 255.0;
            var b = color.B / 255.0;

            var min = Math.Min(r, Math.Min(g, b));
            var v2 = Math.Max(r, Math.Max(g, b));
            v = v2;

            var c = v2 - min;

            if (v2 != 0)
                s = (c) / v2;
            else
            {
                s = -1;
                h = -1;
            }
            // When c is 0 (any gray, including black) the hue division is 0/0 = NaN; the NaN test
            // turns it into -1, which the final division makes -1/360.
            if (r == v2)
                h = (g - b) / c;
            else if (g == v2)
                h = 2 + (b - r) / c;
            else
                h = 4 + (r - g) / c;

            h = h * 60;
            if (h < 0)
                h = h + 360;
            if (double.IsNaN(h))
                h = -1;
            h = h / 360;
        }

        /// <summary>
        /// Convert RGB val into HSL
        /// </summary>
        public static void HSLFromColor(Color color, ref double H, ref double S, ref double L)
        {
            double R = color.R / 255.0;
            double G = color.G / 255.0;
            double B = color.B / 255.0;
            double min, max;

            min = ColorPickerUtil.Min(R, G, B);
            max = ColorPickerUtil.Max(R, G, B);

            L = (max + min) / 2.0;
            // For grays the function returns H and S of 0 before any division by max - min.
            if (max == min)
            {
                S = 0;
                H = 0;
                return;
            }

            // Saturation divides the spread by its distance from 0 or from 2, depending on which
            // side of half lightness L is. (255, 128, 0) gives max 1, min 0, L 0.5 and S 1; with R
            // largest, H = 0.502 / 1, times 60 is about 30°, divided by 360 is about 0.084.
            if (L < 0.5)
                S = (max - min) / (max + min);
            else
                S = (max - min) / (2.0 - max - min);

            if (R == max)
                H = (G - B) / (max - min);
            else if (G == max)
                H = 2.0 + (B - R) / (max - min);
            else if (B == max)
                H = 4.0 + (R - G) / (max - min);

            H = H * 60;
            H = (H < 0) ? H + 360 : H;
            H = H / 360;
        }

        /// <summary>
        /// Convert RGB to Hex value
        /// </summary>
        public static string HexFromColor(Color color)
        {
            // Color.ToString gives #AARRGGBB for colors built from bytes, e.g. #FF00FF00 for
            // opaque green.
            return color.ToString();
        }

        /// <summary>
        /// Convert Hex val to Color
        /// </summary>
        public static Color ColorFromHex(string hex)
        {
            // remove any invalid characters from the input
            hex = Regex.Replace(hex.ToUpperInvariant(), "[^0-9A-F]", "");

            // After stripping, 3 and 4 digits are expanded by doubling each digit, 6 digits get an
            // opaque FF alpha, and any other length gets only a # prefix. "#f0a" becomes
            // "#FFFF00AA", and "12 34 56" becomes "#FF123456".
            StringBuilder ret = new StringBuilder();
            if (hex.Length == 3) // #RGB
            {
                ret.Append("#FF").Append(hex[0]).Append(hex[0]).Append(hex[1]).Append(hex[1]).Append(hex[2]).Append(hex[2]);
            }
            else if (hex.Length == 4) // #ARGB
            {
                ret.Append("#").Append(hex[0]).Append(hex[0]).Append(hex[1]).Append(hex[1]).Append(hex[2]).Append(hex[2]).Append(hex[3]).Append(hex[3]);
            }
            else if (hex.Length == 6) // #RRGGBB
            {
                ret.Append("#FF").Append(hex);
            }
            else
            {
                ret.Append("#").Append(hex);
            }

            // Lengths ColorConverter does not accept, such as 5 or 0 digits, make it throw; the
            // catch returns a default Color with every channel 0, which is fully transparent
            // black.
            try
            {
                return (Color)ColorConverter.ConvertFromString(ret.ToString());
            }
            catch (Exception)
            {
                return new Color();
            }
        }
    }
}
