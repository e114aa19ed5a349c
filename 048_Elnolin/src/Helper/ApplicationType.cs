namespace Elnolin.Helper
{
	/// <summary>
	/// The application format of a disc, by number as the disc-format engine reports it
	/// (AppFormatCOM.Interop.AppTypes). The DVD members (DVD_ROM..XVD_PLUS), the HD DVD members
	/// (HD_DVD_ROM..XVD_X) and the audio CD members (AUDIO_CD..DTS_CD) each stand together
	/// (ApplicationTypeExtensions tests the ranges).
	/// </summary>
	public enum ApplicationType
	{
		Unknown = 0,
		CD_ROM = 1,
		CD_DA = 2,
		AUDIO_CD = 3,
		DTS_CD = 4,
		DVD_ROM = 5,
		XVD_PLUS = 6,
		HD_DVD_ROM = 7,
		XVD_X = 8
	}
}
