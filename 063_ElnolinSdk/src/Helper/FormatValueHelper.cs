/*
 * Formats byte sizes, frequencies and bitrates as a scaled number plus a localized unit. Each
 * public overload supplies its unit list and scale (1024 for sizes, 1000 otherwise) to
 * FormatValue. FormatValue divides until the value drops below the scale or the last unit is
 * reached.
 */
using System;
using System.Globalization;

using Elnolin.Sdk.Resources;

namespace Elnolin.Sdk.Helper
{
    public static class FormatValueHelper
    {
        public static string FormatFileSize(this long fileSize)
        {
            return FormatFileSize(fileSize, string.Empty);
        }

        public static string FormatFileSize(this long fileSize, string formatter)
        {
            string[] unitSuffixs = { Strings.IDS_UNIT_BYTES, Strings.IDS_UNIT_KB, Strings.IDS_UNIT_MB, Strings.IDS_UNIT_GB, Strings.IDS_UNIT_TB, Strings.IDS_UNIT_PB };

            return FormatValue(fileSize, unitSuffixs, 1024, formatter);
        }

        public static string FormatFrequency(this int frequency, string formatter)
        {
            return FormatFrequency(Convert.ToInt64(frequency), formatter);
        }

        public static string FormatFrequency(this long frequency, string formatter)
        {
            string[] unitSuffixs = { Strings.IDS_UNIT_FREQUENCY_BYTES, Strings.IDS_UNIT_FREQUENCY_KB };

            return FormatValue(frequency, unitSuffixs, 1000, formatter);
        }

        public static string FormatBitrate(this int bitrate)
        {
            return FormatBitrate(bitrate, string.Empty);
        }

        public static string FormatBitrate(this int bitrate, string formatter)
        {
            return FormatBitrate(Convert.ToInt64(bitrate), formatter);
        }

        public static string FormatBitrate(this long bitrate)
        {
            return FormatBitrate(bitrate, string.Empty);
        }

        public static string FormatBitrate(this long bitrate, string formatter)
        {
            string[] unitSuffixs = { Strings.IDS_UNIT_BITRATE_BYTES, Strings.IDS_UNIT_BITRATE_KB, Strings.IDS_UNIT_BITRATE_MB };

            return FormatValue(bitrate, unitSuffixs, 1000, formatter);
        }

        private static string FormatValue(this long value,string[] unitSuffixes, int unitScale, string specifalFormat)
        {
            int unitLength = unitSuffixes.Length;
            double doubleFormatValue = value;
            ushort i = 0;
            // The loop never passes the last unit, so larger values stay in it. For example, a
            // frequency of 44100 with two units becomes 44.1 in the second unit.
            for (; i < unitLength - 1; i++)
            {
                if (doubleFormatValue < unitScale)
                {
                    break;
                }
                doubleFormatValue /= unitScale;
            }

            var unitString = unitSuffixes[i];
            string formatter = specifalFormat;
            if (string.IsNullOrEmpty(formatter))
            {
                // The first two units get no decimals and larger units get up to two. For example,
                // 5242880 bytes divided twice by 1024 gives 5 with the third unit, printed as "5"
                // and the unit.
                formatter = i < 2 ? "{0:##} {1}" : "{0:##.##} {1}";
            }

            // Zero, and any negative value (which never enters the division), prints as "0" with
            // the smallest unit.
            return doubleFormatValue > 0 ? string.Format(CultureInfo.CurrentCulture, formatter, doubleFormatValue, unitString) : string.Format(CultureInfo.CurrentCulture, "0 {0}", unitString);
        }

    }
}
