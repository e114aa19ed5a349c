using System;

namespace Elnolin.Controls
{
	/// <summary>
	/// Represent hours part of DateTime using cyfers
	/// </summary>
	public sealed class LongHourPart : DateTimePart
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LongHourPart" /> class.
		/// </summary>
		/// <param name="initialDateTime">The initial date time.</param>
		/// <param name="formatter">The formatter.</param>
		public LongHourPart(Elnolin.Sdk.Helper.StructToObjectBox<DateTime> initialDateTime, string formatter)
			: base(initialDateTime, 0, 23, formatter)
		{
		}

		/// <summary>
		/// Called when the <see cref="DateTimePart.DateTime" /> value is changed.
		/// </summary>
		protected override void OnDataValueChanged()
		{
			// The hour is shown on the 24 hour scale 0 to 23, not the 12 hour clock.
			InternalDisplayValue = FormatInteger(DateTime.Hour);
		}

		/// <summary>
		/// Tries the parse display value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="isEntirely">It is ignored.</param>
		/// <returns>Value or null if value is invalid.</returns>
		protected override int? TryParseDisplayValue(string value, bool isEntirely)
		{
			// Hour takes at most 2 characters; longer text is rejected before parsing.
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
			// Absolute shifts by the difference: hour 22 set to 3 adds -19 hours on the same day.
			// A relative step can cross midnight and change the date.
			DateTime = dateTime.AddHours(isAbsolute ? value - DateTime.Hour : value);
		}
	}
}
