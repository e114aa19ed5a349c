namespace Elnolin.Sdk.Controls
{
	/// <summary>
	/// Describes where the button is added.
	/// </summary>
	internal enum Prio1ButtonSide
	{
		/// <summary>
		/// The button is added on the left side
		/// </summary>
		Left,
		/// <summary>
		/// The button is added on the right side
		/// </summary>
		Right,
	}
}
