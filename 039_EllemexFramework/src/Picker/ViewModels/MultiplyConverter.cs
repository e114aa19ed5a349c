/*
 * WPF value converter that multiplies the bound value by the converter parameter, and divides by
 * it when converting back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ellemex.Framework.Picker.ViewModels
{
    #region Multiply converter class
    internal class MultiplyConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Both operands are parsed with the invariant culture, so a parameter of "0.5"
                // means one half: a value of 200 gives 100.0, and ConvertBack turns 100 back into
                // 200. A null value or parameter, or an InvalidCastException, yields 0.
                if (value == null || parameter == null) return 0;

                return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) *
                       System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException)
            {
                return 0;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null || parameter == null) return 0;

                return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) /
                       System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException)
            {
                return 0;
            }
        }
        #endregion
    }
    #endregion
}
