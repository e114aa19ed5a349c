/*
 * A month group name whose ordering is reversed, so later months sort before earlier ones, while
 * equality is unchanged.
 */
using System;

namespace Elnolin.Sdk.GroupingList
{
	public class ByDescendingMonthGroupName : ByMonthGroupName
	{
		public ByDescendingMonthGroupName(DateTime date)
			: base(date)
		{
		}
		public override int CompareTo(DateBasedGroupName other)
		{
			return -base.CompareTo(other);
		}
	}
}
