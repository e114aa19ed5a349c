/*
 * A day group name whose ordering is reversed, so later days sort before earlier ones, while
 * equality is unchanged.
 */
using System;

namespace Elnolin.Sdk.GroupingList
{
	public class ByDescendingDayGroupName : ByDayGroupName
	{
		public ByDescendingDayGroupName(DateTime date)
			: base(date)
		{
		}

		public override int CompareTo(DateBasedGroupName other)
		{
			return -base.CompareTo(other);
		}
	}
}
