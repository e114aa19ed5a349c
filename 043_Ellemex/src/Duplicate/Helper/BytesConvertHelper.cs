using System;

namespace Ellemex.Duplicate.Helper
{
    public class BytesConvertHelper
    {
        public enum SizeType
        {
            B,
            KB,
            MB,
            GB,
            TB
        }

        /// <summary>
        /// Formats the value as given with the suffix for type; no scaling is done. Example: 1.5,
        /// MB gives "1.5 MB".
        /// </summary>
        public static string ByteToString(double bytes, SizeType type)
        {
            string[] Suffix = { "B", "KB", "MB", "GB", "TB" };

            return string.Format("{0:0.##} {1}", bytes, Suffix[(int)type]);
        }

        /// <summary>
        /// Always starts at KB, so sizes under 1024 bytes come out as fractions, e.g. 512 gives
        /// "0.5 KB". Scaling stops at TB, so 2048 TB prints as "2048 TB".
        /// </summary>
        public static string ByteToString(long bytes)
        {
            string[] Suffix = { "KB", "MB", "GB", "TB" };

            // Give a place to store the converted value, along with the suffix that will be used
            double doubleBytes = bytes;
            doubleBytes /= 1024;
            int i = 0;


            // Convert to the greatest whole value.
            // We stop when we get to TB for the sake of simplicity.
            for (; (doubleBytes >= 1024) && (i < Suffix.Length - 1); ++i, doubleBytes /= 1024) { }

            // Return the result
            return string.Format("{0:0.##} {1}", doubleBytes, Suffix[i]);
        }

        /// <summary>
        /// Same scaling as ByteToString(long), but returns the number and unit separately, e.g.
        /// 1572864 gives (1.5, MB).
        /// </summary>
        public static Tuple<double, SizeType> ByteToStringExtension(long bytes)
        {
            SizeType[] Suffix = { SizeType.KB, SizeType.MB, SizeType.GB, SizeType.TB };

            // Give a place to store the converted value, along with the suffix that will be used
            double doubleBytes = bytes;
            doubleBytes /= 1024;
            int i = 0;

            // Convert to the greatest whole value.
            // We stop when we get to TB for the sake of simplicity.
            for (; (doubleBytes >= 1024) && (i < Suffix.Length - 1); ++i, doubleBytes /= 1024) { }

            string.Format("{0:0.##} {1}", doubleBytes, Suffix[i]);

            return new Tuple<double, SizeType>(doubleBytes, Suffix[i]);
        }

        /// <summary>
        /// Multiplies by 1024 once per unit step above B, e.g. 2, KB gives 2048. The fraction is
        /// cut off by the cast, not rounded.
        /// </summary>
        public static long ToByte(double len, SizeType size)
        {
            int cnt = (int)size;
            for (int i = 0; i < cnt; i++)
                len *= 1024;

            return (long)len;
        }

        /// <summary>
        /// Giá trị sẽ được làm tròn theo giá trị đầu tiên ở phía trái khác 0 và 
        /// được đưa về dạng 1.0E+10, format X.X..EY
        /// </summary>
        public static double GetCloseFloorValue(double value)
        {
            double extreRoundValue = value;
            if (extreRoundValue >= 1)
            {
                int count = 0;

                while ((extreRoundValue / 10) > 1)
                {
                    extreRoundValue = extreRoundValue / 10;
                    count += 1;
                }

                // Keeps only the leading digit, e.g. 4567 gives 4000. Because the loop tests > 1,
                // an exact power of ten such as 100 ends as 10 * 10^1, which is still 100.
                return (int)extreRoundValue * Math.Pow(10, count);
            }
            else if (extreRoundValue > 0)
            {
                int count = 0;

                while ((extreRoundValue * 10) < 10)
                {
                    extreRoundValue = extreRoundValue * 10;
                    count += 1;
                }

                // For 0 < value < 1, e.g. 0.0456 scales to 4.56 after two steps and gives 4 *
                // 10^-2 = 0.04. Zero and negative values return 0.
                return (int)extreRoundValue * Math.Pow(10, -count);
            }
            return 0;
        }
    }
}
