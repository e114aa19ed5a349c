using System;
using System.Globalization;
using System.Windows.Data;

namespace Ellemex.Recode.Converters
{
    /// <summary>
    /// This class is an implementation of IValueConverter which is used to convert
    /// a bitrate value to a string which is display on the WPF elements.
    /// </summary>
    public class BitrateToStringConverter : IValueConverter
    {
        #region IValueConverter Members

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
            // The parameter picks the unit: "auto", "mbps", "kbps" or "bps"; a missing or empty
            // parameter means "auto".
            string bitrateUnit = parameter as string;
            if (String.IsNullOrEmpty(bitrateUnit))
            {
                bitrateUnit = "auto";
            }

            //ToInt64
            long outputvalue = value == null ? 0 : System.Convert.ToInt64(value, System.Globalization.CultureInfo.CurrentCulture);

            // Thresholds are strict and decimal (1000, not 1024): exactly 1000000 shows as "1000
            // kbps" in auto mode.
            if (outputvalue > 1000000 && (bitrateUnit == "auto" || bitrateUnit == "mbps"))
            {
                // One decimal for megabits: 2500000 gives "2.5" followed by the mbps unit text.
                return String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:N1} {1}", outputvalue / 1000000.0, Ellemex.Recode.Resources.StringLoader.Load("idsUnit_mbps"));
            }
            else if (outputvalue > 1000 && (bitrateUnit == "auto" || bitrateUnit == "kbps"))
            {
                // Integer division drops the remainder: 1999 gives "1" followed by the kbps unit
                // text.
                return String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", outputvalue / 1000, Ellemex.Recode.Resources.StringLoader.Load("idsUnit_kbps"));
            }
            else if (outputvalue > 0 && (bitrateUnit == "auto" || bitrateUnit == "bps"))
            {
                return String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", outputvalue, Ellemex.Recode.Resources.StringLoader.Load("idsUnit_bps"));
            }

            // Zero, negative values and values below a forced unit's threshold all give an empty
            // string, e.g. 500 with "kbps".
            return String.Empty;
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

        #endregion
    }
}
