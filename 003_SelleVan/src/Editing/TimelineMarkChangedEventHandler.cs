namespace SelleVan.Editing
{
    /// <summary>
    /// TimelineMarkChangeType below tells whether MarkIn or MarkOut changed.
    /// </summary>
    public delegate void TimelineMarkChangeEventHandler(object sender, TimelineMarkChangeEventArgs e);

	/// <summary>
	/// Summary description for TimelineMarkChangeType.
	/// </summary>
    public enum TimelineMarkChangeType
    {
        MarkIn,
        MarkOut,
    }
}
