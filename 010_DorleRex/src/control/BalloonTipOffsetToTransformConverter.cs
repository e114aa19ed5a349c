/*
 * Turns a bound number into a TranslateTransform that shifts only horizontally; for example, 20
 * gives X 20 and Y 0. Only one-way conversion is supported.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DorleRex.control
{
	public class BalloonTipOffsetToTransformConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				return new System.Windows.Media.TranslateTransform(System.Convert.ToDouble(value, culture), 0);
			}
			catch (InvalidCastException)
			{ }
			// Reached on an invalid cast, so the binding gets no transform.
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
