namespace Elnolin.Sdk.Controls
{
	/// <summary>
	/// Control styles
	/// </summary>
	public enum AutoMatchedStyle
	{
		/// <summary>
		/// Transparent
		/// </summary>
		Transparent = 0,

		/// <summary>
		/// NoBorder
		/// </summary>
		NoBorder,

		/// <summary>
		/// SimpleBorder
		/// </summary>
		SimpleBorder,

		/// <summary>
		/// CenterText
		/// </summary>
		CenterText
	}
}
