/*
 * Carries one change notice: the kind of change, its group-and-item position, the group and the
 * item. Only this assembly can create it, and the values can't be reset from outside the class.
 */
using System;

namespace Elnolin.Sdk.GroupingList
{
	public class CollectionChangedEventArgs : EventArgs
	{
		internal CollectionChangedEventArgs (CollectionChange change, CompoundIndex index, Group group, object item)
		{
			Change = change;
			Index = index;
			Group = group;
			Item = item;
		}

		public CollectionChange Change { get; private set; }

		public CompoundIndex Index { get; private set; }

		public Group Group { get; private set; }

		public object Item { get; private set; }
	}
}
