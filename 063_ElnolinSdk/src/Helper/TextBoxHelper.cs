/*
 * Attached property that moves the selection of a TextBox when it is given a non-empty string,
 * based on that string's length; other elements and empty or null values are ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Sdk.Helper
{
	public static class TextBoxHelper
	{
		public static readonly DependencyProperty CaretPositionProperty =
			DependencyProperty.RegisterAttached(
				"CaretPosition",
				typeof(string),
				typeof(TextBoxHelper),
				new FrameworkPropertyMetadata(CaretPositionChange));

		public static string GetCaretPosition(DependencyObject obj)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

			return (string)obj.GetValue(CaretPositionProperty);
		}

		public static void SetCaretPosition(DependencyObject obj, string value)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

			obj.SetValue(CaretPositionProperty, value);
		}

		private static void CaretPositionChange(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			TextBox tb = sender as TextBox;
			string val = (string)e.NewValue;
			if (tb != null && !string.IsNullOrEmpty(val))
			{
				// The string's length is used as both start and length, so "abc" gives Select(3,
				// 3); setting the same string again raises no change and does nothing.
				tb.Select(val.Length, val.Length);
			}
		}
	}
}
