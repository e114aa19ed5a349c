namespace Elnolin.ViewModels
{
	/// <summary>
	/// Unspecific is 0, the value an unset field holds.
	/// </summary>
	public enum DiscProcessMode
	{
		Unspecific,
		ImportFile, // import all files
		Playback, // play video files
    }
}
