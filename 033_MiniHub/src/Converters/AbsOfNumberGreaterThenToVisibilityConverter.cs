/*
 * Turns a number into Visible when its absolute value is strictly greater than the converter
 * parameter, and into Collapsed otherwise. Both values are parsed with the invariant culture.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace MiniHub.Converters
{
	/// <summary>
	/// Converts a double value to visibility value
	/// </summary>
	public class AbsOfNumberGreaterThenToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// For example, value -3 with parameter "2" gives 3 > 2, so Visible; value 2 gives
			// Collapsed because equality does not pass.
			if (Math.Abs(System.Convert.ToDouble(value, CultureInfo.InvariantCulture)) > System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture))
			{
				return Visibility.Visible;
			}
			else
			{
				return Visibility.Collapsed;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new System.NotImplementedException();
		}
	}
}
