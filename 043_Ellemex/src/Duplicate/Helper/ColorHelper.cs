/*
 * Converts between color notations. ToColor parses hex and sc# strings into a WPF Color, and ToHex
 * and ToInt turn a Color back into text or a packed integer. ToHsl and ToHsv, with FromHsl and
 * FromHsv, move between RGB and the hue-based models held in the two structs. All four hue
 * conversions share one sector scheme: hue divided by 60 gives a sector from 0 to 6, and the
 * sector decides which channel is largest. FromHsl returns a System.Drawing.Color, while the other
 * methods use System.Windows.Media.Color.
 */
using System;
using System.Globalization;
using System.Windows.Media;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// Color helper function extension.
    /// </summary>
    public static class ColorHelper
    {
        /// <summary>
        /// Filled by ToHsl. H is in degrees, from 0 up to but not including 360, and S, L and A
        /// each run from 0 to 1.
        /// </summary>
        public struct HslColor
        {
            public double H;
            public double S;
            public double L;
            public double A;
        }

        /// <summary>
        /// Filled by ToHsv with the same ranges. V is the largest of the three channels on a 0 to 1
        /// scale.
        /// </summary>
        public struct HsvColor
        {
            public double H;
            public double S;
            public double V;
            public double A;
        }

        /// <summary>
        /// String convert to color.
        /// </summary>
        public static Color ToColor(this string colorString)
        {
            // Null and empty strings are rejected first, so the colorString[0] test below cannot
            // go out of range.
            if (string.IsNullOrEmpty(colorString))
                throw new ArgumentException("colorString");

            // Check if the string starts with "#".
            if (colorString[0] == '#')
            {
                // The length including '#' picks the layout. Lengths 9 and 7 use two hex digits
                // per channel, 5 and 4 use one digit per channel, and any other length, such as 6
                // or 8, is rejected.
                switch (colorString.Length)
                {
                    // #AARRGGBB
                    case 9:
                        {
                            var argb = Convert.ToUInt32(colorString.Substring(1), 16);

                            byte a = (byte)(argb >> 24);
                            byte r = (byte)((argb >> 16) & 0xFF);
                            byte g = (byte)((argb >> 8) & 0xFF);
                            byte b = (byte)((argb) & 0xFF);

                            return System.Windows.Media.Color.FromArgb(a, r, g, b);
                        }

                    // #RRGGBB
                    case 7:
                        {
                            var rgb = Convert.ToUInt32(colorString.Substring(1), 16);

                            byte r = (byte)((rgb >> 16) & 0xFF);
                            byte g = (byte)((rgb >> 8) & 0xFF);
                            byte b = (byte)((rgb) & 0xFF);

                            return System.Windows.Media.Color.FromArgb(255, r, g, b);
                        }

                    // #ARGB
                    case 5:
                        {
                            var argb = Convert.ToUInt16(colorString.Substring(1), 16);

                            byte a = (byte)(argb >> 12);
                            byte r = (byte)((argb >> 8) & 0xF);
                            byte g = (byte)((argb >> 4) & 0xF);
                            byte b = (byte)((argb) & 0xF);

                            // A single hex digit is widened by repeating it in both nibbles, so
                            // 0xA becomes 0xAA. For "#F80" this gives R 0xFF, G 0x88 and B 0x00.
                            a = (byte)((a << 4) | a);
                            r = (byte)((r << 4) | r);
                            g = (byte)((g << 4) | g);
                            b = (byte)((b << 4) | b);

                            return System.Windows.Media.Color.FromArgb(a, r, g, b);
                        }

                    // #RGB
                    case 4:
                        {
                            var rgb = Convert.ToUInt16(colorString.Substring(1), 16);

                            byte r = (byte)((rgb >> 8) & 0xF);
                            byte g = (byte)((rgb >> 4) & 0xF);
                            byte b = (byte)((rgb) & 0xF);

                            r = (byte)((r << 4) | r);
                            g = (byte)((g << 4) | g);
                            b = (byte)((b << 4) | b);

                            return System.Windows.Media.Color.FromArgb(255, r, g, b);
                        }

                    default:
                        throw new FormatException(string.Format("The {0} string passed in the colorString argument is not a recognized Color format.", colorString));
                }
            }
            else if (colorString.Length > 3 && colorString[0] == 's' && colorString[1] == 'c' && colorString[2] == '#')
            {
                var strs = colorString.Split(',');
                if (strs.Length == 4)
                {
                    // The sc# form is parsed with the invariant culture, and components are expected
                    // in the range 0..1. Values outside it wrap when cast to byte.
                    var a = double.Parse(strs[0].Substring(3), CultureInfo.InvariantCulture);
                    var r = double.Parse(strs[1], CultureInfo.InvariantCulture);
                    var g = double.Parse(strs[2], CultureInfo.InvariantCulture);
                    var b = double.Parse(strs[3], CultureInfo.InvariantCulture);

                    // Byte casts truncate, so a component of 0.5 gives 127, not 128.
                    return System.Windows.Media.Color.FromArgb((byte)(a * 255), (byte)(r * 255), (byte)(g * 255), (byte)(b * 255));
                }
                else if (strs.Length == 3)
                {
                    var r = double.Parse(strs[0].Substring(3), CultureInfo.InvariantCulture);
                    var g = double.Parse(strs[1], CultureInfo.InvariantCulture);
                    var b = double.Parse(strs[2], CultureInfo.InvariantCulture);

                    return System.Windows.Media.Color.FromArgb(255, (byte)(r * 255), (byte)(g * 255), (byte)(b * 255));
                }
                else
                {
                    throw new FormatException(string.Format("The {0} string passed in the colorString argument is not a recognized Color format (sc#[scA,]scR,scG,scB).", colorString));
                }
            }
            else
            {
                throw new FormatException(string.Format("The {0} string passed in the colorString argument is not a recognized Color.", colorString));
            }
        }

        /// <summary>
        /// Color convert to string.
        /// </summary>
        public static string ToHex(this System.Windows.Media.Color color)
        {
            // Always emits eight hex digits with alpha first, which ToColor reads back through its
            // nine-character case.
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Colot convert to int.
        /// </summary>
        public static int ToInt(this System.Windows.Media.Color color)
        {
            // Premultiplies each channel by alpha with (channel * (A + 1)) >> 8 instead of
            // dividing by 255. With A 255 the factor is 256 and each channel is unchanged; with A
            // 127 and R 200, 200 * 128 >> 8 gives 100. Alpha stays unscaled in the top byte, and
            // an alpha of 128 or more sets the sign bit, so the result is negative.
            int shiftedAlpha = color.A + 1;
            return color.A << 24
                | (byte)((((color.R) * shiftedAlpha) >> 8)) << 16
                | (byte)((((color.G) * shiftedAlpha) >> 8)) << 8
                | (byte)((((color.B) * shiftedAlpha) >> 8));
        }

        public static HslColor ToHsl(this System.Windows.Media.Color color)
        {
            // Multiplying by this constant, about 1/255, maps each byte channel into 0..1.
            double r = 0.0039215686274509803921568627451d * color.R;
            double g = 0.0039215686274509803921568627451d * color.G;
            double b = 0.0039215686274509803921568627451d * color.B;
            double max = Math.Max(Math.Max(r, g), b);
            double min = Math.Min(Math.Min(r, g), b);
            double c = max - min;
            double tPrime;
            // The hue sector follows whichever channel is largest, and the + 6 then % 6 keeps the
            // red sector non-negative when blue exceeds green. Pure red (255, 0, 0) gives c 1 and
            // sector 0, so H is 0, L is 0.5 and S is 1.
            if (c == 0) tPrime = 0;
            else if (max == r) tPrime = (((g - b) / c) + 6) % 6;
            else if (max == g) tPrime = 2 + ((b - r) / c);
            else tPrime = 4 + ((r - g) / c);
            double l = 0.5d * (max + min);
            // Grays, including white and black, have c 0 and take S 0 here, which also avoids
            // dividing by zero when L is 1 or 0.
            double s = c == 0 ? 0 : c / (1 - Math.Abs((2 * l) - 1));
            return new HslColor { H = 60 * tPrime, S = s, L = l, A = 0.0039215686274509803921568627451d * color.A };
        }

        public static HsvColor ToHsv(this System.Windows.Media.Color color)
        {
            double r = 0.0039215686274509803921568627451d * color.R;
            double g = 0.0039215686274509803921568627451d * color.G;
            double b = 0.0039215686274509803921568627451d * color.B;
            double max = Math.Max(Math.Max(r, g), b);
            double min = Math.Min(Math.Min(r, g), b);
            double c = max - min;
            double tPrime;
            if (c == 0) tPrime = 0;
            else if (max == r) tPrime = (((g - b) / c) + 6) % 6;
            else if (max == g) tPrime = 2 + ((b - r) / c);
            else tPrime = 4 + ((r - g) / c);
            // The c 0 guard also covers black, where max is 0.
            double s = c == 0 ? 0 : c / max;
            return new HsvColor { H = 60 * tPrime, S = s, V = max, A = 0.0039215686274509803921568627451d * color.A };
        }

        public static System.Drawing.Color FromHsl(double hue, double saturation, double lightness, double alpha = 1.0)
        {
            // Only hue is range-checked, and 360 is allowed. It gives sector 6, which lands in the
            // last branch with x 0, so it maps to red just like 0. Saturation, lightness and alpha
            // are not checked.
            if (hue < 0 || hue > 360)
                throw new ArgumentOutOfRangeException("hue");

            // c is the chroma, and m raises all channels so the result centers on the lightness.
            // For hue 120, S 1 and L 0.5: c is 1, the sector is 2, x is 0 and m is 0, giving (0,
            // 255, 0).
            double c = (1 - Math.Abs(2 * lightness - 1)) * saturation;
            double tPrime = hue / 60;
            double x = c * (1 - Math.Abs(tPrime % 2 - 1));

            double m = lightness - (0.5 * c);

            double r, g, b;
            if (tPrime < 1) { r = c; g = x; b = 0; }
            else if (tPrime < 2) { r = x; g = c; b = 0; }
            else if (tPrime < 3) { r = 0; g = c; b = x; }
            else if (tPrime < 4) { r = 0; g = x; b = c; }
            else if (tPrime < 5) { r = x; g = 0; b = c; }
            else { r = c; g = 0; b = x; }

            var R = (byte)(255 * (r + m));
            var G = (byte)(255 * (g + m));
            var B = (byte)(255 * (b + m));
            return System.Drawing.Color.FromArgb((byte)(255 * alpha), R, G, B);
        }

        public static Color FromHsv(double hue, double saturation, double value, double alpha = 1.0)
        {
            if (hue < 0 || hue > 360)
                throw new ArgumentOutOfRangeException("hue");

            // For hue 60, S 1 and V 1: c is 1, the sector is 1, x is 1 and m is 0, so the second
            // branch gives yellow (255, 255, 0).
            double c = value * saturation;
            double tPrime = hue / 60;
            double x = c * (1 - Math.Abs(tPrime % 2 - 1));

            double m = value - c;

            double r, g, b;
            if (tPrime < 1) { r = c; g = x; b = 0; }
            else if (tPrime < 2) { r = x; g = c; b = 0; }
            else if (tPrime < 3) { r = 0; g = c; b = x; }
            else if (tPrime < 4) { r = 0; g = x; b = c; }
            else if (tPrime < 5) { r = x; g = 0; b = c; }
            else { r = c; g = 0; b = x; }

            var R = (byte)(255 * (r + m));
            var G = (byte)(255 * (g + m));
            var B = (byte)(255 * (b + m));
            return Color.FromArgb((byte)(255 * alpha), R, G, B);
        }
    }
}
