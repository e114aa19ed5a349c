namespace Elnolin.Sdk.ExternalPlaylist.PlaylistProvider
{
	/// <summary>
	/// The source application of an external playlist.
	/// </summary>
	public enum ExternalPlaylistCategory
	{
		/// <summary>
		/// Values are set explicitly as 0 and 1, so that numbers that were stored keep their
		/// meaning.
		/// </summary>
		ITunes = 0,
		WMP = 1
	}
}
