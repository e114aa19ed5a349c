using Ellemex.License;
using Elnolin.Sdk.Helper;

namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    /// <summary>
    /// Whether the face recognition is licensed. The licence is asked on each call (without
    /// counting a use), so a licence bought while the program runs takes effect at once.
    /// </summary>
    public static class FaceLicenseHelper
    {
        public static bool IsFaceRecognitionLicensed
        {
            get { return LicenseHelper.GetLimitation(LicenseLimitationId.FaceRecognition, GetLimitation_Flag.GLF_DONT_COUNT); }
        }

        /// <summary>
        /// Checks the licence when the face browsing starts; false leaves it blocked by the licence.
        /// </summary>
        public static bool CheckFaceRecognitionLicense()
        {
            return IsFaceRecognitionLicensed;
        }
    }
}
