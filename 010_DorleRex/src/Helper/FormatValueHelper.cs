/*
 * Turns a byte count into a short, human-readable size string in binary (1024-based) units.
 */
using System.Globalization;

namespace DorleRex.Helper
{
    public static class FormatValueHelper
    {
        public static string FormatFileSize(this long fileSize)
        {
            return FormatFileSize(fileSize, string.Empty);
        }

        public static string FormatFileSize(this long fileSize, string formatter)
        {
            string[] unitSuffixes = new string[]
            {
                "Bytes", 
                "KB", 
                "MB", 
                "GB", 
                "TB", 
                "PB"
            };

            return FormatValue(fileSize, unitSuffixes, 1024, formatter);
        }

        /// <summary>
        /// Divides by unitScale until the value drops below it or the largest suffix is reached.
        /// Example: 1536 becomes 1.5 at index 1, "KB".
        /// </summary>
        private static string FormatValue(this long value, string[] unitSuffixes, int unitScale, string specifalFormat)
        {
            int len = unitSuffixes.Length;

            double tempValue = value;
            ushort index = 0;
            for (; index < len - 1; index++)
            {
                if (tempValue < unitScale)
                {
                    break;
                }
                tempValue /= unitScale;
            }

            string unitSuffix = unitSuffixes[index];
            string valueFormatter = specifalFormat;
            if (string.IsNullOrEmpty(valueFormatter))
            {
                // Bytes and KB show no decimals, larger units show up to two. Examples: 1536 gives
                // "2 KB", 1572864 gives "1.5 MB" in the current culture. A custom format gets the
                // scaled value as {0} and the suffix as {1}.
                valueFormatter = index < 2 ? "{0:##} {1}" : "{0:##.##} {1}";
            }

            // "##" prints nothing for 0, so zero and negative sizes, which never pass the first
            // division, are written as "0 Bytes" here.
            if (tempValue > 0)
            {
                return string.Format(CultureInfo.CurrentCulture, valueFormatter, tempValue, unitSuffix);
            }

            return string.Format(CultureInfo.CurrentCulture, "0 {0}", unitSuffix);
        }
    }
}
