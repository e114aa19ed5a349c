using System;
using System.Globalization;

namespace Elnolin.Controls
{
	/// <summary>
	/// Represent day of week part of DateTime using full days of week
	/// </summary>
	public sealed class DayOfWeekPart : DateTimePart
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DayOfWeekPart" /> class.
		/// </summary>
		/// <param name="initialDateTime">The initial date time.</param>
		/// <param name="formatter">The formatter.</param>
		public DayOfWeekPart(Elnolin.Sdk.Helper.StructToObjectBox<DateTime> initialDateTime, string formatter)
			: base(initialDateTime, 0, 6, formatter)
		{
		}

		/// <summary>
		/// Called when the <see cref="DateTimePart.DateTime" /> value is changed.
		/// </summary>
		protected override void OnDataValueChanged()
		{
			// The full day name comes from the current culture, so it changes with the culture.
			InternalDisplayValue = DateTimeFormatInfo.CurrentInfo.GetDayName(DateTime.DayOfWeek);
		}

		/// <summary>
		/// Tries the parse display value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="isEntirely">if set to <c>true</c> parse full string only.</param>
		/// <returns>Value or null if value is invalid.</returns>
		protected override int? TryParseDisplayValue(string value, bool isEntirely)
		{
			// Names have no fixed width, so the length limit is int.MaxValue and only the name
			// match decides validity.
			if (ValidateDisplayValue(value, int.MaxValue))
			{
				for (var index = 0; index < DateTimeFormatInfo.CurrentInfo.DayNames.Length; index++)
				{
					// Indexes follow DayOfWeek with Sunday as 0. A partial match returns the first
					// day whose name contains the text.
					if (DateTimeFormatInfo.CurrentInfo.DayNames[index].Equals(value, StringComparison.OrdinalIgnoreCase) ||
						(!isEntirely && DateTimeFormatInfo.CurrentInfo.DayNames[index].IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0))
						return index;
				}
			}
			// Null is returned when validation fails or no full day name matches.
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
			// Absolute keeps the same week: Friday (5) set to 0 adds -5 days, giving Sunday.
			// Relative adds days and may change month or year.
			DateTime = dateTime.AddDays(isAbsolute ? value - (int)DateTime.DayOfWeek : value);
		}
	}
}
