using Ellemex.License;

namespace TorsaLia
{
	/// <summary>
	/// Limitation ids as the licence wrap takes them: removing files at all, and the removal
	/// limits for images, audio and video (0 = capped).
	/// </summary>
	public static class License_AttributeID
	{
		public const int LI_ATTR_DUPLICATE_FREETIER_SW_FEATURE_REMOVE = (int)LicenseLimitationId.LicenseLim_NDM_RemoveImages;
		public const int LI_ATTR_DUPLICATE_FREETIER_SW_FEATURE_REMOVECOUNT_IMAGE = (int)LicenseLimitationId.LicenseLim_NDM_ImgRemoveLimit;
		public const int LI_ATTR_DUPLICATE_FREETIER_SW_FEATURE_REMOVECOUNT_AUDIO = (int)LicenseLimitationId.LicenseLim_NDM_AudRemoveLimit;
		public const int LI_ATTR_DUPLICATE_FREETIER_SW_FEATURE_REMOVECOUNT_VIDEO = (int)LicenseLimitationId.LicenseLim_NDM_VidRemoveLimit;
	}
}
