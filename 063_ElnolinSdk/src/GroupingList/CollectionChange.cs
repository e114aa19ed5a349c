/*
 * Kinds of change a grouped collection reports, for groups and items.
 */
using System.Windows;
using System.Windows.Threading;

namespace Elnolin.Sdk.GroupingList
{
	#region CollectionChangedEventArgs
	public enum CollectionChange
	{
		Reset,
		GroupAdded,
		GroupRemoved,
		ItemAdded,
		ItemRemoved
	}
	#endregion
}
