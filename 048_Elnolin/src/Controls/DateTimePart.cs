using System;
using System.ComponentModel;
using System.Globalization;
using Elnolin.Sdk.Helper;

namespace Elnolin.Controls
{
	/// <summary>
	/// A part of a date and time input (year, month, hour...). All parts of one input share the boxed
	/// <see cref="DateTime"/>: a part that changes it updates the text of every other part.
	/// </summary>
	public abstract class DateTimePart : Part<DateTime>
	{
		private readonly StructToObjectBox<DateTime> dateTimeBox;

		/// <summary>
		/// Initializes a new instance of the <see cref="DateTimePart" /> class.
		/// </summary>
		/// <param name="initialDateTime">The date and time shared by the parts of one input.</param>
		/// <param name="minValue">The smallest value the part takes.</param>
		/// <param name="maxValue">The largest value the part takes.</param>
		/// <param name="formatter">The format of the part (e.g. "MM"); its length is the width numbers are padded to.</param>
		protected DateTimePart(StructToObjectBox<DateTime> initialDateTime, int minValue, int maxValue, string formatter)
		{
			if (initialDateTime == null)
				throw new ArgumentNullException("initialDateTime");

			dateTimeBox = initialDateTime;
			MinValue = minValue;
			MaxValue = maxValue;
			Formatter = formatter ?? string.Empty;
			dateTimeBox.PropertyChanged += DateTimeBox_PropertyChanged;
			OnDataValueChanged();
		}

		/// <summary>
		/// The smallest value the part takes.
		/// </summary>
		public int MinValue { get; private set; }

		/// <summary>
		/// The largest value the part takes.
		/// </summary>
		public int MaxValue { get; private set; }

		/// <summary>
		/// The format of the part.
		/// </summary>
		public string Formatter { get; private set; }

		/// <summary>
		/// The date and time shared by the parts of one input.
		/// </summary>
		protected DateTime DateTime
		{
			get { return dateTimeBox.Value; }
			set { dateTimeBox.Value = value; }
		}

		public override DateTime DataValue
		{
			get { return DateTime; }
			set { DateTime = value; }
		}

		/// <summary>
		/// Setting a text that the part reads as a valid value changes the date and time; any other text is ignored.
		/// </summary>
		public override string DisplayValue
		{
			get { return InternalDisplayValue; }
			set
			{
				var parsed = TryParseDisplayValue(value, true);
				if (parsed.HasValue)
					OnDisplayValueChanged(parsed.Value, true);
			}
		}

		/// <summary>
		/// Called when the <see cref="DateTime" /> value is changed: sets the shown text.
		/// </summary>
		protected abstract void OnDataValueChanged();

		/// <summary>
		/// Reads the part's value from a text, or null when the text is not a valid value.
		/// </summary>
		protected abstract int? TryParseDisplayValue(string value, bool isEntirely);

		/// <summary>
		/// Changes the <see cref="DateTime" /> by the part's value, absolute or relative.
		/// </summary>
		protected abstract void OnDisplayValueChanged(int value, bool isAbsolute);

		/// <summary>
		/// The number padded with zeros to the width of the formatter.
		/// </summary>
		protected string FormatInteger(int value)
		{
			return value.ToString(new string('0', Math.Max(Formatter.Length, 1)), CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// The number in the text, or null when the text is no number between <see cref="MinValue"/> and
		/// <see cref="MaxValue"/>.
		/// </summary>
		protected int? ParseInteger(string value)
		{
			int result;
			if (int.TryParse(value, NumberStyles.None, CultureInfo.CurrentCulture, out result) && result >= MinValue && result <= MaxValue)
				return result;
			return null;
		}

		/// <summary>
		/// Whether the text is not empty and not longer than the part allows.
		/// </summary>
		protected static bool ValidateDisplayValue(string value, int maxLength)
		{
			return !string.IsNullOrEmpty(value) && value.Length <= maxLength;
		}

		private void DateTimeBox_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnDataValueChanged();
			OnPropertyChanged("DataValue");
		}
	}
}
