/*
 * Turns a long binding value into true when it is greater than the converter parameter read as a
 * long, and into false otherwise; it works in one direction only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace Elnolin.Sdk.Dialogs
{
	public class GreaterThanValueConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			object result;
			if (value == null || parameter == null)
			{
				result = false;
			}
			else
			{
				long threshold = 0;
				// A value that is not a boxed long (an int, say) or a parameter text that does not
				// parse also gives false; value 5 with parameter "3" gives true.
				if (!(value is long) || !long.TryParse(parameter.ToString(), out threshold))
				{
					result = false;
				}
				else
				{
					result = ((long)value > threshold);
				}
			}
			return result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
