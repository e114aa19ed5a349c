/*
 * License UI exception kinds, with Unknown as the zero default.
 */
namespace BackItUp.Infrastructure.EllemexAPIWrapper
{
	public enum EllemexLicenseUIExceptionType
	{
		Unknown = 0,
		Burning_Red_NotEqualTo_Blue = 1,
	}
}
