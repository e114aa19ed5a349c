/*
 * Makes a WPF GroupDescription also an IComparer over items, so subclasses supply the item
 * ordering as well.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Elnolin.Sdk.GroupingList
{
	public abstract class OrderedGroupDescription : GroupDescription, IComparer<Object>
	{
		public abstract int Compare(object x, object y);
	}
}
