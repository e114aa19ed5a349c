namespace Elnolin.Sdk.Composition
{
	/// <summary>
	/// Kind of change reported for tag items.
	/// </summary>
	public enum TagItemsChangedType
	{
		Added,
		Removed,
		Renamed,
		/// <summary>
		/// The tag itself is unchanged, but the set of files related to it has changed.
		/// </summary>
		RelatedFilesChanged,

		// The names the person tags of the face plug-in use.
		ItemAdded = Added,
		ItemRemoved = Removed,
		ItemRenamed = Renamed,
		ItemModified = RelatedFilesChanged,

		// The names the hub's place groups use (items added to an existing group change its files).
		Add = Added,
		Delete = Removed,
		Update = RelatedFilesChanged,
		Changed = RelatedFilesChanged
	}
}
