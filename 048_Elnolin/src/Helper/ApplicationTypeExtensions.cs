/*
 * Classifies discs by numeric ranges of the ApplicationType enum and decides whether a described
 * disc holds data.
 */
namespace Elnolin.Helper
{
	public static class ApplicationTypeExtensions
	{
		public static bool IsVideodisc(this ApplicationType value)
		{
			const int DVD_BEGIN = (int)ApplicationType.DVD_ROM;
			const int DVD_END = (int)ApplicationType.XVD_PLUS;

			const int HDDVD_BEGIN = (int)ApplicationType.HD_DVD_ROM;
			const int HDDVD_END = (int)ApplicationType.XVD_X;

			int intValue = (int)value;

			// The checks depend on the enum's declaration order, so any member whose value lies
			// between a pair of bounds counts as a video disc.
			return (intValue >= DVD_BEGIN && intValue <= DVD_END) ||
			       (intValue >= HDDVD_BEGIN && intValue <= HDDVD_END);
		}

		public static bool IsAudioDisc(this ApplicationType value)
		{
			const int AUDIO_BEGIN = (int)ApplicationType.AUDIO_CD;
			const int AUDIO_END = (int)ApplicationType.DTS_CD;

			int intValue = (int)value;

			// CD_DA is accepted on its own, apart from the contiguous AUDIO_CD to DTS_CD range.
			return intValue == (int)ApplicationType.CD_DA ||
			       (intValue >= AUDIO_BEGIN && intValue <= AUDIO_END);
		}

		public static bool IsDataDisc(this DiscInfo discInfo)
		{
			// A null description or an empty drive gives false before the application type is
			// read.
			if (discInfo == null || discInfo.MediaType == DiscMediaType.NoMedia)
				return false;

			switch (discInfo.ApplicationType)
			{
				case ApplicationType.CD_ROM:
					return true;
				default:
					return false;
			}
		}
	}
}
