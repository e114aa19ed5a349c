using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Data;

namespace Ellemex.Recode.Converters
{
    /// <summary>
    /// This class is an implementation of IValueConverter which is used to convert
    /// a File Or Disk value to a string which is display on the WPF elements.
    /// </summary>
    public class FileSizeToStringConverter : IValueConverter
    {
        private enum DisplayUnit
        {
            Auto,
            Bytes,
            KB,
            MB,
            GB,
            TB,
            PB,
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // If the value cannot be cast it stays 0 and shows as 0 bytes.
            long val = 0;
            var displayUnit = DisplayUnit.Auto;

            try
            {
                // Only InvalidCastException is caught; format or overflow errors from string input
                // still throw.
                val = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException ex)
            {
                Trace.TraceInformation(ex.Message);
            }

            // Negative sizes show as an empty string.
            if (val < 0)
            {
                return String.Empty;
            }

            DisplayUnit unit;
            // The parameter names a unit ("KB", "MB" and so on, case-sensitive); anything else
            // means Auto.
            if (Enum.TryParse<DisplayUnit>(parameter as string, out unit))
            {
                displayUnit = unit;
            }

            // The culture argument is replaced, so output always follows the current culture.
            culture = CultureInfo.CurrentCulture;
            if (displayUnit == DisplayUnit.Bytes || (displayUnit == DisplayUnit.Auto && 0 <= val && val < 1024))
            {
                return string.Format(culture, "{0} {1}", val, Ellemex.Recode.Resources.StringLoader.Load("idsUnit_Bytes"));
            }

            // temp is the whole count in the unit being tested and actual is the exact value
            // shown, e.g. 1536 bytes gives temp 1 and actual 1.50.
            long temp = val / 1024;
            double actual = val / 1024.0;
            // In Auto mode each unit is used while its whole count is between 1 and 1023; steps
            // are 1024.
            if (displayUnit == DisplayUnit.KB || (displayUnit == DisplayUnit.Auto && 0 < temp && temp < 1024))
            {
                return String.Format(culture, "{0:F2} {1}", actual, Ellemex.Recode.Resources.StringLoader.Load("idsUnit_KB"));
            }

            temp /= 1024;
            actual /= 1024.0;
            if (displayUnit == DisplayUnit.MB || (displayUnit == DisplayUnit.Auto && 0 < temp && temp < 1024))
            {
                return String.Format(culture, "{0:F2} {1}", actual, Ellemex.Recode.Resources.StringLoader.Load("idsUnit_MB"));
            }

            temp /= 1024;
            actual /= 1024.0;
            if (displayUnit == DisplayUnit.GB || (displayUnit == DisplayUnit.Auto && 0 < temp && temp < 1024))
            {
                return String.Format(culture, "{0:F2} {1}", actual, Ellemex.Recode.Resources.StringLoader.Load("idsUnit_GB"));
            }

            temp /= 1024;
            actual /= 1024.0;
            if (displayUnit == DisplayUnit.TB || (displayUnit == DisplayUnit.Auto && 0 < temp && temp < 1024))
            {
                return String.Format(culture, "{0:F2} {1}", actual, Ellemex.Recode.Resources.StringLoader.Load("idsUnit_TB"));
            }

            temp /= 1024;
            actual /= 1024.0;
            if (displayUnit == DisplayUnit.PB || (displayUnit == DisplayUnit.Auto && 0 < temp && temp < 1024))
            {
                return string.Format(culture, "{0:F2} {1}", actual, Ellemex.Recode.Resources.StringLoader.Load("idsUnit_PB"));
            }

            // Values of 1024 PB or more show as the raw byte count with no unit.
            return string.Format(culture, "{0}", val);
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Provides a static method to parse the value to string representation of the file size.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Parse(object value)
        {
            // Null or an invalid value yields "0" followed by the bytes unit text.
            return (string)new FileSizeToStringConverter().Convert(value, null, null, CultureInfo.CurrentCulture);
        }
    }
}
