namespace Elnolin.Helper
{
	/// <summary>
	/// The medium in a disc drive, by number as the disc-format engine reports it
	/// (AppFormatCOM.Interop.MediaTypes).
	/// </summary>
	public enum DiscMediaType
	{
		Unknown = 0,
		NoMedia = 1
	}
}
