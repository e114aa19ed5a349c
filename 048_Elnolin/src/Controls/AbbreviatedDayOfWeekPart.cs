using System;
using System.Globalization;

namespace Elnolin.Controls
{
	/// <summary>
	/// Represent day of week part of DateTime using abbreviated days of week.
	/// </summary>
	public sealed class AbbreviatedDayOfWeekPart : DateTimePart
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AbbreviatedDayOfWeekPart" /> class.
		/// </summary>
		/// <param name="initialDateTime">The initial date time.</param>
		/// <param name="formatter">The formatter.</param>
		public AbbreviatedDayOfWeekPart(Elnolin.Sdk.Helper.StructToObjectBox<DateTime> initialDateTime, string formatter)
			: base(initialDateTime, 0, 6, formatter)
		{
		}

		/// <summary>
		/// Called when the <see cref="DateTimePart.DateTime" /> value is changed.
		/// </summary>
		protected override void OnDataValueChanged()
		{
			// The abbreviated name follows the current culture, so the shown text changes when the
			// culture changes even if the date does not.
			InternalDisplayValue = DateTimeFormatInfo.CurrentInfo.GetAbbreviatedDayName(DateTime.DayOfWeek);
		}

		/// <summary>
		/// Tries the parse display value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="isEntirely">if set to <c>true</c> parse full string only.</param>
		/// <returns>Value or null if value is invalid.</returns>
		protected override int? TryParseDisplayValue(string value, bool isEntirely)
		{
			// The length limit is int.MaxValue because names have no fixed width; only the name
			// match below decides validity.
			if (ValidateDisplayValue(value, int.MaxValue))
			{
				for (var index = 0; index < DateTimeFormatInfo.CurrentInfo.AbbreviatedDayNames.Length; index++)
				{
					// Indexes follow DayOfWeek, Sunday is 0. When not entire, the first name
					// containing the typed text wins, so a short fragment can match an earlier
					// day.
					if (DateTimeFormatInfo.CurrentInfo.AbbreviatedDayNames[index].Equals(value, StringComparison.OrdinalIgnoreCase) ||
						(!isEntirely && DateTimeFormatInfo.CurrentInfo.AbbreviatedDayNames[index].IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0))
						return index;
				}
			}
			// Null is returned for text that fails validation or matches no abbreviated name.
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
			// An absolute value moves within the same week: Wednesday (3) set to 1 adds 1 - 3 = -2
			// days, giving Monday. A relative value adds days and may cross month or year.
			DateTime = dateTime.AddDays(isAbsolute ? value - (int)DateTime.DayOfWeek : value);
		}
	}
}
