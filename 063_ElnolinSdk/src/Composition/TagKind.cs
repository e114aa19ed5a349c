namespace Elnolin.Sdk.Composition
{
	/// <summary>
	/// Category of a tag.
	/// </summary>
	public enum TagKind
	{
		/// <summary>
		/// -1 marks no category, so NormalTag starts at 0.
		/// </summary>
		Undefined = -1,

		/// <summary>
		/// "normal" tags like "Holidays", "Birthday", ...
		/// </summary>
		NormalTag,

		/// <summary>
		/// Tags that are used to tag persons/faces.
		/// </summary>
		PersonTag,

		/// <summary>
		/// Tags that are used to tag places/locations/gps positions.
		/// </summary>
		PlaceTag
	}
}
