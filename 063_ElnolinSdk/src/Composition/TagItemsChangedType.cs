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
		RelatedFilesChanged
	}
}
