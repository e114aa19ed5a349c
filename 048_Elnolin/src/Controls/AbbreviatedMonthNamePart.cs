using System;
using System.Globalization;

namespace Elnolin.Controls
{
	/// <summary>
	/// Represent month value of DateTime using abbreviated month names
	/// </summary>
	public sealed class AbbreviatedMonthNamePart : DateTimePart
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AbbreviatedMonthNamePart" /> class.
		/// </summary>
		/// <param name="initialDateTime">The initial date time.</param>
		/// <param name="formatter">The formatter.</param>
		public AbbreviatedMonthNamePart(Elnolin.Sdk.Helper.StructToObjectBox<DateTime> initialDateTime, string formatter)
			: base(initialDateTime, 1, 12, formatter)
		{
		}

		/// <summary>
		/// Called when the <see cref="DateTimePart.DateTime" /> value is changed.
		/// </summary>
		protected override void OnDataValueChanged()
		{
			// The abbreviated month name comes from the current culture, so it changes with the
			// culture.
			InternalDisplayValue = DateTimeFormatInfo.CurrentInfo.GetAbbreviatedMonthName(DateTime.Month);
		}

		/// <summary>
		/// Tries the parse display value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="isEntirely">if set to <c>true</c> parse exact string only.</param>
		/// <returns>Value or null if value is invalid.</returns>
		protected override int? TryParseDisplayValue(string value, bool isEntirely)
		{
			// Names have no fixed width, so the length limit is int.MaxValue and only the name
			// match decides validity.
			if (ValidateDisplayValue(value, int.MaxValue))
			{
				for (var index = 0; index < DateTimeFormatInfo.CurrentInfo.AbbreviatedMonthNames.Length; index++)
				{
					// The name arrays are zero based while months start at 1, hence index + 1. A
					// partial match returns the first month whose name contains the text.
					if (DateTimeFormatInfo.CurrentInfo.AbbreviatedMonthNames[index].Equals(value, StringComparison.OrdinalIgnoreCase) ||
						(!isEntirely && DateTimeFormatInfo.CurrentInfo.AbbreviatedMonthNames[index].IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0))
						return index + 1;
				}
			}
			// Null is returned when validation fails or no abbreviated month name matches.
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
			// Absolute shifts by the difference from the current month. AddMonths clamps the day
			// to the target month's length, so 31 May set to 6 gives 30 June.
			DateTime = dateTime.AddMonths(isAbsolute ? value - DateTime.Month : value);
		}
	}
}
