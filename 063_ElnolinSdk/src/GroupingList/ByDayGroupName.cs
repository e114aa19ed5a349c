/*
 * Names a day group, and dropping the time of day gives every item from one calendar day an equal
 * name, shown as weekday, newline, short date.
 */
using System;
using System.Globalization;

namespace Elnolin.Sdk.GroupingList
{
	public class ByDayGroupName : DateBasedGroupName
	{
		public ByDayGroupName(DateTime date) : base(date.Date)
		{
		}

		public override string ToString()
		{
			return String.Format(CultureInfo.CurrentCulture, "{0}\n{1}", Date.ToString("dddd", CultureInfo.CurrentCulture), Date.ToShortDateString());
		}
	}
}
