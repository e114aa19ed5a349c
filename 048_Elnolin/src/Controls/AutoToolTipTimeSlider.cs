using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

using Elnolin.Helper;

namespace Elnolin.Controls
{
	/// <summary>
	/// Represent special Time Slider which can show autoToolTip with specific format.
	/// </summary>
	public class AutoToolTipTimeSlider : VariableToolTipSlider
	{
		/// <summary>
		/// The AutoToolTipConverter dependency property.
		/// </summary>
		public static readonly DependencyProperty AutoToolTipConverterProperty = DependencyProperty.Register("AutoToolTipConverter", typeof(IValueConverter), typeof(AutoToolTipTimeSlider));
		/// <summary>
		/// Gets or sets the AutoToolTipConverter converter that is used when auto tool tip content is being generated.
		/// </summary>
		public IValueConverter AutoToolTipConverter
		{
			get { return (IValueConverter)GetValue(AutoToolTipConverterProperty); }
			set { SetValue(AutoToolTipConverterProperty, value); }
		}

		/// <summary>
		/// Prepares text of the auto tool tip. If AutoToolTipConverter is set, the slider value is taken
		/// as seconds and converted to text by it; otherwise the base implementation is used.
		/// </summary>
		protected override void ProcessAutoToolTipContent()
		{
			if (AutoToolTipConverter != null)
			{
				// The slider value is read as seconds: 90 becomes 00:01:30. It is boxed as a
				// nullable TimeSpan before reaching the converter.
				TimeSpan? value = TimeSpan.FromSeconds(Value);
				// A converter result that is not a string leaves the tool tip content null.
				AutoToolTip.Content = AutoToolTipConverter.Convert(value, typeof(string), null, CultureInfo.CurrentCulture) as string;
			}
			else
			{
				// The base slider handles tool tip text when no converter is set.
				base.ProcessAutoToolTipContent();
			}
		}

	}
}
