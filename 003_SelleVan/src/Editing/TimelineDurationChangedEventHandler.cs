namespace SelleVan.Editing
{
	/// <summary>
	/// Summary description for TimelineDurationChangedEventHandler.
	/// </summary>
	public delegate void TimelineDurationChangeEventHandler(object sender, TimelineDurationChangeEventArgs e);
}
