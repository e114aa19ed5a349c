/*
 * Drags an audio level in decibels along a piecewise-linear pixel scale. The right half of the
 * width covers 0 to +6 dB, the next quarter -6 to 0 and the next eighth -12 to -6, with each
 * further halving of width doubling the dB span. GetChangedValue turns the starting level into a
 * position, adds the scaled drag, clamps the result to the control width and converts it back.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace SelleVan.Common
{
    public sealed class AudioLevelValueEditor : ValueEditor
    {
        protected override double GetChangedValue(double distance, double startValue)
        {
            // Positions are pixels from the left edge; GetDragSensitivity scales the raw drag
            // distance before it is added.
            double changed = AudioLevelToDouble(startValue, this.ActualWidth) +
                distance * GetDragSensitivity();

            if (changed < 0.0)
            {
                changed = 0.0;
            }
            else if (changed > this.ActualWidth)
            {
                changed = this.ActualWidth;
            }

            // At the right edge the result is exactly 6 dB. Below 0.001 pixels it is
            // double.MinValue.
            double db = DoubleToAudioLevel(changed, this.ActualWidth);

            return AdjustValue(db);
        }

        /// <summary>
        /// Example with width 200: 3 dB maps to 150. -3 dB lies outside 0..6, so it recurses into
        /// the left half 0..100, where -6..0 spans 50..100, giving 75. Levels above 6 dB throw, and
        /// a zero width gives 0.
        /// </summary>
        public static double AudioLevelToDouble(double db, double interval)
        {
            if (interval == 0)
                return 0;
            if (db > 6.0)
                throw new ArgumentException("AudioLevelToDouble");

            return AudioLevelToDoubleCalc(db, interval, 0, 6.0);
        }

        public static double DoubleToAudioLevel(double d, double interval)
        {
            if (d >= interval)
            {
                return 6.0;
            }

            if (d < 0)
            {
                throw new ArgumentException("DoubleToAudioLevel");
            }

            return DoubleToAudioLevelCalc(d, interval, 6.0);
        }

        /// <summary>
        /// Each step maps its dB range onto the right half of the current interval; any other level
        /// goes to the left half with the next, twice as wide range. Once the interval falls under
        /// 0.001 the position is 0.
        /// </summary>
        private static double AudioLevelToDoubleCalc(double db, double interval, double startdb, double enddb)
        {
            if (interval < 0.001)
            {
                return 0.0;
            }

            double start = interval / 2;
            double end = interval;

            if (db >= startdb && db <= enddb)
            {
                return (db - startdb) * (end - start) / (enddb - startdb) + start;
            }

            double ndb = startdb;
            if (startdb >= 0)
                ndb = -6.0;
            else
                ndb = startdb * 2;

            return AudioLevelToDoubleCalc(db, start, ndb, startdb);
        }

        /// <summary>
        /// Inverse of AudioLevelToDoubleCalc: an end of 6 pairs with a start of 0, an end of 0 with
        /// -6, and any negative end with twice itself. Example: 75 in width 200 is in the left
        /// half, so it recurses with width 100 and range -6..0, giving (75-50)*6/50-6 = -3.
        /// </summary>
        private static double DoubleToAudioLevelCalc(double d, double interval, double enddb)
        {
            if (d < 0.001)
            {
                return double.MinValue;
            }

            double startdb = 0;
            if (enddb > 0)
            {
                startdb = 0.0;
            }
            else if (enddb == 0)
            {
                startdb = -6.0;
            }
            else
            {
                startdb = enddb * 2;
            }

            if (d >= interval / 2)
            {
                return ((d - interval / 2) * (enddb - startdb) / (interval - interval / 2) + startdb);
            }

            return DoubleToAudioLevelCalc(d, interval / 2, startdb);
        }
    }
}
