using System;

namespace Elnolin.Controls
{
	/// <summary>
	/// Represent second part of DateTime using cyfers.
	/// </summary>
	public sealed class SecondPart : DateTimePart
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SecondPart" /> class.
		/// </summary>
		/// <param name="initialDateTime">The initial date time.</param>
		/// <param name="formatter">The formatter.</param>
		public SecondPart(Elnolin.Sdk.Helper.StructToObjectBox<DateTime> initialDateTime, string formatter)
			: base(initialDateTime, 0, 59, formatter)
		{
		}

		/// <summary>
		/// Called when the <see cref="DateTimePart.DateTime" /> value is changed.
		/// </summary>
		protected override void OnDataValueChanged()
		{
			// The second is shown with the part's formatter and matches the 0 to 59 range passed
			// to the base.
			InternalDisplayValue = FormatInteger(DateTime.Second);
		}

		/// <summary>
		/// Tries the parse display value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="isEntirely">It is ignored.</param>
		/// <returns>Value or null if value is invalid.</returns>
		protected override int? TryParseDisplayValue(string value, bool isEntirely)
		{
			// Second takes at most 2 characters; longer text is rejected before parsing.
			if (!ValidateDisplayValue(value, 2))
				return null;
			return ParseInteger(value);
		}

		/// <summary>
		/// Changes the corresponding entry <see cref="DateTimePart.DateTime"/> with new value.
		/// </summary>
		/// <param name="value">New display value.</param>
		/// <param name="isAbsolute">If <c>true</c> , <paramref name="value"/> is absolute value, otherwise - relative.</param>
		protected override void OnDisplayValueChanged(int value, bool isAbsolute)
		{
			var dateTime = DateTime;
			// Absolute shifts by the difference, so 10 set to 40 adds 30 seconds within the
			// minute. A relative step can carry into the minute and beyond.
			DateTime = dateTime.AddSeconds(isAbsolute ? value - DateTime.Second : value);
		}
	}
}
