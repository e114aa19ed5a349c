using System;
using System.Linq;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// Fits numbers to what an encoder property takes: a range clamps and snaps to its step, a
    /// list gives its nearest value, an unrestricted property takes the number as it is.
    /// </summary>
    public static class NumericPropertiesHelper
    {
        public static int GetBestMatchingValue(this IEncoderProperty<int> property, int value, bool roundUp)
        {
            if (property.Restriction == PropertyRestriction.Range && property.SupportedRange != null)
            {
                var range = property.SupportedRange;
                int clamped = Math.Max(range.Min, Math.Min(range.Max, value));
                if (range.Step > 1)
                {
                    int steps = (clamped - range.Min) / range.Step;
                    if ((roundUp || (clamped - range.Min) % range.Step * 2 >= range.Step) && range.Min + (steps + 1) * range.Step <= range.Max
                        && (clamped - range.Min) % range.Step != 0)
                    {
                        steps++;
                    }
                    clamped = range.Min + steps * range.Step;
                }
                return clamped;
            }
            if (property.Restriction == PropertyRestriction.List && property.SupportedValues != null && property.SupportedValues.Any())
            {
                var values = property.SupportedValues;
                if (roundUp && values.Any(v => v >= value))
                {
                    return values.Where(v => v >= value).Min();
                }
                return values.OrderBy(v => Math.Abs((long)v - value)).First();
            }
            return value;
        }

        public static double GetBestMatchingValue(this IEncoderProperty<double> property, double value)
        {
            if (property.Restriction == PropertyRestriction.Range && property.SupportedRange != null)
            {
                return Math.Max(property.SupportedRange.Min, Math.Min(property.SupportedRange.Max, value));
            }
            if (property.Restriction == PropertyRestriction.List && property.SupportedValues != null && property.SupportedValues.Any())
            {
                return property.SupportedValues.OrderBy(v => Math.Abs(v - value)).First();
            }
            return value;
        }

        /// <summary>
        /// The largest value the property takes; an unrestricted property gives the fallback.
        /// </summary>
        public static int GetMaxValue(this IEncoderProperty<int> property, int fallback)
        {
            if (property.Restriction == PropertyRestriction.Range && property.SupportedRange != null)
            {
                return property.SupportedRange.Max;
            }
            if (property.Restriction == PropertyRestriction.List && property.SupportedValues != null && property.SupportedValues.Any())
            {
                return property.SupportedValues.Max();
            }
            return fallback;
        }

        public static bool SetBestMatchingSupportedValue(IEncoderProperty<int> property, int value)
        {
            return property.SetValueIfSupported(property.GetBestMatchingValue(value, false));
        }

        public static bool SetBestMatchingSupportedValue(IEncoderProperty<double> property, double value)
        {
            return property.SetValueIfSupported(property.GetBestMatchingValue(value));
        }
    }
}
