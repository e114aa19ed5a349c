namespace Elnolin.Sdk.GroupingList
{
	/// <summary>
	/// Sort order of calendar groups.
	/// </summary>
	public enum CalendarSortingMode
	{
		Ascending = 0,
		Descending = 1,

		// The names the browser's timelines use.
		CreationTimeAscending = Ascending,
		CreationTimeDescending = Descending,
		Oldest = Ascending
	}
}
