namespace Elnolin.Sdk.List
{
	using System.Windows.Controls;

	/// <summary>
	/// The header of a group in the grouping items panel, shown in the group's left margin: its
	/// content comes from the list's GroupHeaderItemTemplate and its data context is the group.
	/// </summary>
	public class HeaderItem : ContentControl
	{
	}
}
