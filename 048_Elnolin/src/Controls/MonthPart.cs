using System;

namespace Elnolin.Controls
{
	/// <summary>
	/// Represent month value of DateTime using cyfers
	/// </summary>
	public sealed class MonthPart : DateTimePart
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MonthPart" /> class.
		/// </summary>
		/// <param name="initialDateTime">The initial date time.</param>
		/// <param name="formatter">The formatter.</param>
		public MonthPart(Elnolin.Sdk.Helper.StructToObjectBox<DateTime> initialDateTime, string formatter)
			: base(initialDateTime, 1, 12, formatter)
		{
		}

		/// <summary>
		/// Called when the <see cref="DateTimePart.DateTime" /> value is changed.
		/// </summary>
		protected override void OnDataValueChanged()
		{
			InternalDisplayValue = FormatInteger(DateTime.Month);
		}

		/// <summary>
		/// Tries the parse display value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="isEntirely">It is ignored.</param>
		/// <returns>Value or null if value is invalid.</returns>
		protected override int? TryParseDisplayValue(string value, bool isEntirely)
		{
			// Month takes at most 2 characters; longer text is rejected before parsing.
			if (!ValidateDisplayValue(value, 2))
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
			// Absolute shifts by the difference from the current month: March set to 11 adds 8
			// months. AddMonths clamps the day, so 31 January set to 2 gives the last day of
			// February.
			DateTime = dateTime.AddMonths(isAbsolute ? value - DateTime.Month : value);
		}
	}
}
