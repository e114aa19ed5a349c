/*
 * Multiplies an int percentage by a double second value less one, giving that share of it; any
 * input other than exactly an int and a double gives 0, and it works in one direction only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace Elnolin.Sdk.Dialogs
{
	public class ProgressConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			object result;
			if (values == null || values.Length != 2 || !(values[0] is int) || !(values[1] is double))
			{
				result = 0;
			}
			else
			{
				int percent = (int)values[0];
				// For example, 50 percent with a second value of 201 gives 50 × 200 / 100 = 100.
				double scale = (double)values[1] - 1.0;
				result = percent * scale / 100.0;
			}
			return result;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
