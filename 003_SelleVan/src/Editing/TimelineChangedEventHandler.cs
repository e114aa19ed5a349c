namespace SelleVan.Editing
{
	/// <summary>
	/// Summary description for TimelineChangedEventHandler.
	/// </summary>
	public delegate void TimelineChangedEventHandler(object sender, TimelineChangedEventArgs e);
}
