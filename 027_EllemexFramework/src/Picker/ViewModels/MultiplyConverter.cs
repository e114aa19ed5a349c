/*
 * Multiplies the bound value by the converter parameter, and ConvertBack divides by it, with both
 * read as doubles in the invariant culture. For example, a value of 12 with parameter "0.5" gives
 * 6.0. A null value or parameter, or an invalid cast, gives the integer 0. A zero parameter in
 * ConvertBack gives infinity or NaN, not an exception.
 */
namespace Ellemex.Framework.Picker.ViewModels
{
	using System;
	using System.Globalization;
	using System.Windows.Data;

	internal class MultiplyConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				if (value == null || parameter == null)
				{
					return 0;
				}

				return System.Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture) * System.Convert.ToDouble(parameter, System.Globalization.CultureInfo.InvariantCulture);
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
				if (value == null || parameter == null)
				{
					return 0;
				}

				return System.Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture) / System.Convert.ToDouble(parameter, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (InvalidCastException)
			{
				return 0;
			}
		}
	}
}
