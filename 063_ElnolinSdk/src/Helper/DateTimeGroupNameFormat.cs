namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Grouping name formats.
    /// </summary>
    public enum DateTimeGroupNameFormat
    {
        /// <summary>
        /// Normal format.
        /// </summary>
        Normal,
        /// <summary>
        /// Month and year format.
        /// </summary>
        MonthAndYear,
        /// <summary>
        /// Year format.
        /// </summary>
        YearOnly,

        // The names the face views use.
        Year = YearOnly,
        Month = MonthAndYear
    }
}
