using System.Linq;

namespace Elnolin.Helper
{
	/// <summary>
	/// What is in a disc drive: the medium and the disc's application format (DiscChangeEventArgs).
	/// </summary>
	public class DiscInfo
	{
		/// <summary>
		/// The application format of the disc image in the folder (a dropped disc folder or a
		/// drive's root), read from its layout: VIDEO_TS = DVD, HVDVD_TS = HD DVD, .cda tracks =
		/// audio CD, other content = data disc.
		/// </summary>
		public DiscInfo(string path)
		{
			MediaType = DiscMediaType.Unknown;
			if (System.IO.Directory.Exists(System.IO.Path.Combine(path, "VIDEO_TS")))
			{
				ApplicationType = ApplicationType.DVD_ROM;
			}
			else if (System.IO.Directory.Exists(System.IO.Path.Combine(path, "HVDVD_TS")))
			{
				ApplicationType = ApplicationType.HD_DVD_ROM;
			}
			else if (System.IO.Directory.EnumerateFiles(path, "*.cda").Any())
			{
				ApplicationType = ApplicationType.CD_DA;
			}
			else if (System.IO.Directory.EnumerateFileSystemEntries(path).Any())
			{
				ApplicationType = ApplicationType.CD_ROM;
			}
		}

		public DiscMediaType MediaType { get; set; }

		public ApplicationType ApplicationType { get; set; }
	}
}
