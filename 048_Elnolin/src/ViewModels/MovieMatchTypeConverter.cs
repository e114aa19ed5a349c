/*
 * Turns a movie match kind into a display label for one-way binding: original, custom and online
 * matches get fixed labels, and every other kind gets a numbered label.
 */
namespace Elnolin.ViewModels
{
	using System;
	using System.Globalization;
	using System.Windows.Data;

	using Elnolin.Resources;

	public class MovieMatchTypeConverter : IValueConverter
	{
		#region Implementation of IValueConverter

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			MovieMatchType? typedValue = value as MovieMatchType?;
			if (typedValue.HasValue)
				switch (typedValue.Value)
				{
					case MovieMatchType.Original:
						return Strings.IDS_GETMETADATA_ORIGINAL;
					case MovieMatchType.Custom:
						return Strings.IDS_GETMETADATA_CUSTOM;
					case MovieMatchType.Online:
						return Strings.IDS_GETMETADATA_BEST_MATCH;
					default:
						// Numbers count on from the online match, so Online+1 becomes 2 and
						// Online+2 becomes 3.
						return String.Format(
							CultureInfo.CurrentCulture, Strings.IDS_GETMETADATA_MATCH, (Int32)typedValue.Value - (Int32)MovieMatchType.Online + 1);
				}

			// A null value or one that is not a match kind yields an empty label.
			return String.Empty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
