/*
 * Names a year group by moving the date to the first day of its year, and shows just the
 * four-digit year.
 */
using System;
using System.Globalization;

namespace Elnolin.Sdk.GroupingList
{
	public class ByYearGroupName : DateBasedGroupName
	{
		public ByYearGroupName(DateTime date)
			: base(new DateTime(date.Year, 1, 1))
		{
		}

		public override string ToString()
		{
			return Date.ToString("yyyy", CultureInfo.CurrentCulture);
		}
	}
}
