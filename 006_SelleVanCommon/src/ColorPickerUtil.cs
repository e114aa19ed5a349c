/*
 * Converts between RGB colors and HSL triples in which hue, saturation and lightness all lie in
 * 0..1, with hue as a fraction of a full turn. HSLFromColor works on channels scaled to 0..1.
 * ColorFromHSL rebuilds each channel with GetColorValue from the hue shifted by a third of a turn
 * per channel.
 */
using System;
using System.Windows.Media;

namespace SelleVan.Common
{
    public static class ColorPickerUtil
    {
        private static double Max(double a, double b, double c)
        {
            double temp = (a > b) ? a : b;
            return (temp > c) ? temp : c;
        }
        private static double Min(double a, double b, double c)
        {
            double temp = (a < b) ? a : b;
            return (temp < c) ? temp : c;
        }
        /// <summary>
        /// ColorFromHSL passes the lower bound as temp1, the upper as temp2, and the channel's hue
        /// as temp3, wrapped once into 0..1. The value rises over the first sixth, holds at temp2
        /// up to one half, falls back by two thirds and stays at temp1 after that.
        /// </summary>
        private static double GetColorValue(double temp1, double temp2, double temp3)
        {
            double res = 0;
            if (temp3 < 0)
            {
                temp3 += 1;
            }
            else if (temp3 > 1)
            {
                temp3 -= 1;
            }
            if (6 * temp3 < 1)
            {
                res = temp1 + (temp2 - temp1) * 6 * temp3;
            }
            else if (2 * temp3 < 1)
            {
                res = temp2;
            }
            else if (3 * temp3 < 2)
            {
                res = temp1 + (temp2 - temp1) * ((2.0 / 3.0) - temp3) * 6;
            }
            else
            {
                res = temp1;
            }
            return res;
        }

        public static Color ColorFromHSL(double H, double S, double L)
        {
            double r;
            double g;
            double b;
            // Zero saturation is grey: every channel equals the lightness.
            if (S == 0)
            {
                r = g = b = L;
            }
            else
            {
                double temp1;
                if (L < 0.5)
                {
                    temp1 = L * (1.0 + S);
                }
                else
                {
                    temp1 = L + S - L * S;
                }
                // Example for pure red, with H 0, S 1 and L 0.5: temp1 is 1 and temp2 is 0. Red
                // (hue 1/3) lands on the plateau at 1, green (hue 0) is at the start of the rise,
                // 0, and blue (hue -1/3 wrapped to 2/3) ends at 0, giving 255, 0, 0.
                double temp2 = 2 * L - temp1;
                double temp3 = H + (1.0 / 3.0);
                r = GetColorValue(temp2, temp1, temp3);
                temp3 = H;
                g = GetColorValue(temp2, temp1, temp3);
                temp3 = H - (1.0 / 3.0);
                b = GetColorValue(temp2, temp1, temp3);
            }
            // Channels are rounded to bytes, not truncated.
            return Color.FromRgb(
                (byte)Math.Round(r * 255),
                (byte)Math.Round(g * 255),
                (byte)Math.Round(b * 255));
        }

        public static void HSLFromColor(Color color, ref double H, ref double S, ref double L)
        {
            double R = color.R / 255.0;
            double G = color.G / 255.0;
            double B = color.B / 255.0;
            double max = Max(R, G, B);
            double min = Min(R, G, B);
            L = (max + min) / 2.0;
            // Equal channels mean grey, with saturation and hue both 0.
            if (max == min)
            {
                S = 0;
                H = 0;
                return;
            }

            if (L < 0.5)
            {
                S = (max - min) / (max + min);
            }
            else
            {
                S = (max - min) / (2.0 - max - min);
            }
            // Hue is found in sixths of the circle relative to the largest channel, then turned
            // into degrees, moved into 0..360 and divided by 360. Example: magenta 255,0,255 gives
            // (0-1)/1 = -1, which is -60 degrees, then 300, so H is 0.8333.
            if (R == max)
            {
                H = (G - B) / (max - min);
            }
            else if (G == max)
            {
                H = 2.0 + (B - R) / (max - min);
            }
            else if (B == max)
            {
                H = 4.0 + (R - G) / (max - min);
            }
            H = H * 60;
            H = H < 0 ? H + 360 : H;
            H = H / 360;
        }
    }
}
