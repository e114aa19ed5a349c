using System;
using System.Globalization;

namespace Elnolin.Controls
{
	/// <summary>
	/// Represent month value of DateTime using full month names
	/// </summary>
	public sealed class MonthNamePart : DateTimePart
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MonthNamePart" /> class.
		/// </summary>
		/// <param name="initialDateTime">The initial date time.</param>
		/// <param name="formatter">The formatter.</param>
		public MonthNamePart(Elnolin.Sdk.Helper.StructToObjectBox<DateTime> initialDateTime, string formatter)
			: base(initialDateTime, 1, 12, formatter)
		{
		}

		/// <summary>
		/// Called when the <see cref="DateTimePart.DateTime" /> value is changed.
		/// </summary>
		protected override void OnDataValueChanged()
		{
			// The full month name comes from the current culture, so it changes with the culture.
			InternalDisplayValue = DateTimeFormatInfo.CurrentInfo.GetMonthName(DateTime.Month);
		}

		/// <summary>
		/// Tries the parse display value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="isEntirely">if set to <c>true</c> parse entirely given string only.</param>
		/// <returns>Value or null if value is invalid.</returns>
		protected override int? TryParseDisplayValue(string value, bool isEntirely)
		{
			// Names have no fixed width, so the length limit is int.MaxValue and only the name
			// match decides validity.
			if (ValidateDisplayValue(value, int.MaxValue))
			{
				for (var index = 0; index < DateTimeFormatInfo.CurrentInfo.MonthNames.Length; index++)
				{
					// index + 1 maps the zero based name array to months 1 to 12. A partial match
					// returns the first month whose name contains the text.
					if (DateTimeFormatInfo.CurrentInfo.MonthNames[index].Equals(value, StringComparison.OrdinalIgnoreCase) ||
						(!isEntirely && DateTimeFormatInfo.CurrentInfo.MonthNames[index].IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0))
						return index + 1;
				}
			}
			// Null is returned when validation fails or no full month name matches.
			return null;
		}

		/// <summary>
		/// Changes the corresponding entry <see cref="DateTimePart.DateTime" /> with new value.
		/// </summary>
		/// <param name="value">New display value.</param>
		/// <param name="isAbsolute">If <c>true</c> , <paramref name="value"/> is absolute value, otherwise - relative.</param>
		protected override void OnDisplayValueChanged(int value, bool isAbsolute)
		{
			var dateTime = DateTime;
			// Absolute shifts by the difference from the current month, with the day clamped by
			// AddMonths: 31 August set to 9 gives 30 September.
			DateTime = dateTime.AddMonths(isAbsolute ? value - DateTime.Month : value);
		}
	}
}
