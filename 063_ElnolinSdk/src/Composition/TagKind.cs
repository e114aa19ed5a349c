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
		PlaceTag,

		/// <summary>
		/// Scene tags that the image analysis gives (MediaBrowser's scene tag groups).
		/// </summary>
		SceneTag,

		// The names the tag items of the hub, the browser and the face plug-in use.
		User = NormalTag,
		Person = PersonTag,
		Place = PlaceTag,
		Places = PlaceTag
	}
}
