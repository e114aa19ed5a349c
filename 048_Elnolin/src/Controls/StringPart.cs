namespace Elnolin.Controls
{
	/// <summary>
	/// Represent <see cref="string"/> part of any <see cref="TextInputBase"/> control.
	/// </summary>
	public sealed class StringPart : Part<string>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StringPart"/> class.
		/// </summary>
		/// <param name="value">The value.</param>
		public StringPart(string value)
		{
			// Setting DataValue also sets the display value, so fixed text shows from
			// construction.
			DataValue = value;
		}

		/// <summary>
		/// Gets or sets the value stored in this entry.
		/// </summary>
		/// <value>The data value.</value>
		public override string DataValue
		{
			get { return InternalDataValue; }
			// Data and display are always the same string for fixed text; setting either one sets
			// both.
			set { InternalDisplayValue = InternalDataValue = value; }
		}

		/// <summary>
		/// Gets or sets the value which is displayed by this entry.
		/// </summary>
		/// <value>The display value.</value>
		public override string DisplayValue
		{
			get { return InternalDisplayValue; }
			// Setting the display value also sets the data value, so fixed text stays in sync.
			set { InternalDisplayValue = InternalDataValue = value;}
		}
	}
}
