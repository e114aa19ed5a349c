/*
 * Names a month group by moving the date to day 1 of its month, so day 17 and day 28 share an
 * equal name, shown as month name over four-digit year.
 */
using System;
using System.Globalization;

namespace Elnolin.Sdk.GroupingList
{
	public class ByMonthGroupName : DateBasedGroupName
	{
        public ByMonthGroupName(DateTime date) : base(new DateTime(date.Year, date.Month, 1))
		{
		}

		public override string ToString()
		{
			return String.Format(CultureInfo.CurrentCulture, "{0}\n{1}", Date.ToString("MMMM", CultureInfo.CurrentCulture), Date.ToString("yyyy", CultureInfo.CurrentCulture));
		}
	}
}
