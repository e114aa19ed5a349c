using System;

namespace Elnolin.Controls
{
	/// <summary>
	/// Represent year part of DateTime using cyfers
	/// </summary>
	public sealed class YearPart : DateTimePart
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="YearPart" /> class.
		/// </summary>
		/// <param name="initialDateTime">The initial date time.</param>
		/// <param name="formatter">The formatter.</param>
		public YearPart(Elnolin.Sdk.Helper.StructToObjectBox<DateTime> initialDateTime, string formatter)
			: base(initialDateTime, 1, 9999, formatter)
		{
		}

		/// <summary>
		/// Called when the <see cref="DateTimePart.DateTime" /> value is changed.
		/// </summary>
		protected override void OnDataValueChanged()
		{
			InternalDisplayValue = FormatInteger(DateTime.Year);
		}

		/// <summary>
		/// Tries the parse display value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="isEntirely">It is ignored.</param>
		/// <returns>Value or null if value is invalid.</returns>
		protected override int? TryParseDisplayValue(string value, bool isEntirely)
		{
			// Year takes at most 4 characters, which fits the 1 to 9999 range passed to the base.
			if (!ValidateDisplayValue(value, 4))
				return null;
			return ParseInteger(value);
		}

		/// <summary>
		/// Changes the corresponding entry <see cref="DateTimePart.DateTime" /> with new value.
		/// </summary>
		/// <param name="value">New display value.</param>
		/// <param name="isAbsolute">If <c>true</c> , <paramref name="value"/> is absolute value, otherwise - relative.</param>
		protected override void OnDisplayValueChanged(int value, bool isAbsolute)
		{
			var dateTime = DateTime;
			// Absolute shifts by the difference: 2020 set to 2023 adds 3 years. AddYears moves 29
			// February to 28 February in a non leap year.
			DateTime = dateTime.AddYears(isAbsolute ? value - DateTime.Year : value);
		}
	}
}
