/*
 * Maps a recode profile to the GUID string of an encoder profile, choosing from a table of
 * constants by container path, codec, sub-profile and hardware acceleration mode. Both lookup
 * methods first pass the profile through FixHardwareAccelerationMode. That call rewrites the
 * profile's own HardwareAcceleration field to a mode the machine supports according to
 * EncoderGlobalSettings, so a lookup changes the caller's object. GetMkvGUID varies by
 * acceleration mode alone, while GetMp4GUID varies by acceleration mode and sub-profile, with the
 * MPEG4 codec handled ahead of both. IsHWASupported is a separate check that reads only the global
 * default mode and the profile's container and codec.
 */
using System.Linq;

using Ellemex.Recode.JobManager;

using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.Encoding.PTT
{
    public static class NDGuids
    {
        #region Methods

        /// <summary>
        /// The values are kept as braced, upper-case GUID text and returned unchanged, so code that
        /// compares them as strings has to match that exact form.
        /// </summary>
        public static string CLSID_EllemexDigital_Profile_MPEG4_3GPP = "{5000000A-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_AVI_Generic = "{80000002-E965-440D-9C3E-E04704629F99}";

        /// <summary>
        /// GetMkvGUID chooses among these four by acceleration mode alone, using the plain AVC
        /// entry for no acceleration or for any mode it does not list.
        /// </summary>
        public static string CLSID_EllemexDigital_Profile_AVC_New_Standard_Mkv = "{90000005-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_NVAVC_New_Standard_Mkv = "{B000000B-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_IntelAVC_New_Standard_Mkv = "{C0000009-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_ATIAVC_New_Standard_Mkv = "{D0000008-E965-440D-9C3E-E04704629F99}";

        /// <summary>
        /// GetMp4GUID returns one of these four for each acceleration mode when the sub-profile
        /// matches none of its explicit cases.
        /// </summary>
        public static string CLSID_EllemexDigital_Profile_AVC_New_Standard = "{90000001-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_NVAVC_New_Standard = "{B000000A-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_IntelAVC_New_Standard = "{C0000008-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_ATIAVC_New_Standard = "{D0000007-E965-440D-9C3E-E04704629F99}";

        /// <summary>
        /// GetMp4GUID returns this for the MPEG4 codec before it looks at the acceleration mode or
        /// the sub-profile.
        /// </summary>
        public static string CLSID_EllemexDigital_Profile_MPEG4_New_Standard = "{90000002-E965-440D-9C3E-E04704629F99}";

        public static string CLSID_EllemexDigital_Profile_FLV = "{70000003-E965-440D-9C3E-E04704629F99}";

        /// <summary>
        /// Each device group below has one entry for the software path and one for each vendor
        /// path; GetMp4GUID selects the group from SubProfile and the entry within it from
        /// HardwareAcceleration.
        /// </summary>
        public static string CLSID_EllemexDigital_Profile_AVC_AppleIPOD25 = "{6000000D-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_NVAVC_AppleIPOD25 = "{B0000009-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_IntelAVC_AppleIPOD25 = "{C0000007-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_ATIAVC_AppleIPOD25 = "{D0000006-E965-440D-9C3E-E04704629F99}";

        public static string CLSID_EllemexDigital_Profile_AVC_AppleIPOD40 = "{6000000F-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_NVAVC_AppleIPOD40 = "{B000000C-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_IntelAVC_AppleIPOD40 = "{C000000A-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_ATIAVC_AppleIPOD40 = "{D0000009-E965-440D-9C3E-E04704629F99}";

        public static string CLSID_EllemexDigital_Profile_AVC_SonyPSP = "{60000007-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_NVAVC_SonyPSP = "{B0000004-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_IntelAVC_SonyPSP = "{C0000002-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_ATIAVC_SonyPSP = "{D0000001-E965-440D-9C3E-E04704629F99}";

        public static string CLSID_EllemexDigital_Profile_AVC_SonyPS3 = "{6000000A-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_NVAVC_SonyPS3 = "{B0000008-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_IntelAVC_SonyPS3 = "{C0000006-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_ATIAVC_SonyPS3 = "{D0000005-E965-440D-9C3E-E04704629F99}";

        public static string CLSID_EllemexDigital_Profile_NVAVC_UltraHD = "{B000000E-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_IntelAVC_UltraHD = "{C000000B-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_ATIAVC_UltraHD = "{D000000A-E965-440D-9C3E-E04704629F99}";

        /// <summary>
        /// GetMp4GUID's software branch returns these three for the uHD_BestQuality, UHD_2160P and
        /// UHD_4320P sub-profiles, and the vendor branches map the same sub-profiles to the vendor
        /// HEVC triples below.
        /// </summary>
        public static string CLSID_EllemexDigital_Profile_HEVCKVAEncHD = "{A0000003-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_HEVCKVAEncUltraHD = "{A0000004-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_HEVCKVAEncUltraHD_8K = "{A0000005-E965-440D-9C3E-E04704629F99}";

        public static string CLSID_EllemexDigital_Profile_IntelHEVC_FullHD = "{C0000014-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_IntelHEVC_UltraHD = "{C0000012-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_IntelHEVC_UltraHD_8K = "{C0000013-E965-440D-9C3E-E04704629F99}";

        public static string CLSID_EllemexDigital_Profile_ATIHEVC_FullHD = "{D0000016-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_ATIHEVC_UltraHD = "{D0000014-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_ATIHEVC_UltraHD_8K = "{D0000015-E965-440D-9C3E-E04704629F99}";

        public static string CLSID_EllemexDigital_Profile_NVHEVC_FullHD = "{B0000016-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_NVHEVC_UltraHD = "{B0000014-E965-440D-9C3E-E04704629F99}";
        public static string CLSID_EllemexDigital_Profile_NVHEVC_UltraHD_8K = "{B0000015-E965-440D-9C3E-E04704629F99}";

        /// <summary>
        /// Rewrites profile.HardwareAcceleration in place, so later lookups only see a usable mode;
        /// nothing is returned. A profile set to None is never changed. Otherwise the mode becomes
        /// DefaultHwaMode when SupportedHWA is null or when the list lacks the profile's mode. For
        /// example, a profile saved with Intel, on a machine whose list holds only NVIDIA and whose
        /// default is NVIDIA, leaves here set to NVIDIA. A profile already set to NVIDIA on that
        /// machine stays as it is.
        /// </summary>
        private static void FixHardwareAccelerationMode(RecodeBaseProfile profile)
        {
            // With no list of supported modes, every profile is forced to the default mode, except
            // one set to no acceleration.
            if (EncoderGlobalSettings.SupportedHWA == null && profile.HardwareAcceleration != HardwareAccelerationMode.None)
            {
                // Assign default HWA to current profile
                profile.HardwareAcceleration = EncoderGlobalSettings.DefaultHwaMode;
                // Returning here matters: the list is null, so the membership test further down
                // must not be reached.
                return;
            }

            // if a non-HWA profile is selected, we don't need to fix anything
            if (profile.HardwareAcceleration == HardwareAccelerationMode.None)
                return;

            // SupportedHWA is non-null here, because a null list with an accelerated mode returned
            // above and a None mode returned just before.
            bool isHwaModeSupported = EncoderGlobalSettings.SupportedHWA.Contains(profile.HardwareAcceleration);
            if (!isHwaModeSupported)
            {
                // If current profile's HWA mode is not supported - e.g. transferring job from workstation with different vendor cards
                // Assign default HWA to current profile
                profile.HardwareAcceleration = EncoderGlobalSettings.DefaultHwaMode;
            }
        }

        /// <summary>
        /// Returns the MKV constant for the profile's corrected acceleration mode. The codec and
        /// sub-profile are not read, so the result is always one of the four AVC MKV entries.
        /// </summary>
        public static string GetMkvGUID(RecodeBaseProfile baseProfile)
        {
            // Must run before the switch so the choice reflects a mode this machine supports; it
            // also leaves the corrected mode stored in baseProfile.
            FixHardwareAccelerationMode(baseProfile);
            switch (baseProfile.HardwareAcceleration)
            {
                case HardwareAccelerationMode.NVIDIA: return CLSID_EllemexDigital_Profile_NVAVC_New_Standard_Mkv;
                case HardwareAccelerationMode.Intel: return CLSID_EllemexDigital_Profile_IntelAVC_New_Standard_Mkv;
                case HardwareAccelerationMode.AMD: return CLSID_EllemexDigital_Profile_ATIAVC_New_Standard_Mkv;
            }

            // Reached for None and for any mode value not listed above.
            return CLSID_EllemexDigital_Profile_AVC_New_Standard_Mkv;
        }

        /// <summary>
        /// Called to check if given profile is supported with HWA available in the system.
        /// </summary>
        public static bool IsHWASupported(RecodeBaseProfile baseProfile)
        {
            // no HWA possible for MPEG-2 / DVD-VIDEO (since DVD-Encode is not supported by HWA encoder
            //  and MPEG-1 / VCD / SVCD (since MPEG-1 encoder is not supported by HWA encoder);
            // nVidia SDK NVEnc supports only AVC and HEVC VideoEncodings
            // so check HWA supported profiles for selected VideoEncoding

            // no HWA possible, when HWA is disabled in general
            if (EncoderGlobalSettings.DefaultHwaMode == HardwareAccelerationMode.None)
                return false;

            // Matroska qualifies with any video codec, MP4 qualifies only with AVC or HEVC, and
            // every other container is refused. For example, MP4 with MPEG4 video gives false,
            // while Matroska with MPEG4 gives true. SupportedHWA is not consulted here, only the
            // global default mode above.
            bool supported = baseProfile.ContainerID.ID == ContainerFormats.MatroskaClass ||
                ( baseProfile.ContainerID.ID == ContainerFormats.MP4 && (baseProfile.VideoFormatID.ID == VideoEncoding.AVC || baseProfile.VideoFormatID.ID == VideoEncoding.HEVC) );

            return supported;
        }

        /// <summary>
        /// Returns the MP4 constant by codec first, then acceleration mode, then sub-profile. Only
        /// the MPEG4 value of codec changes the outcome; AVC versus HEVC is decided by SubProfile.
        /// For example, NVIDIA with UHD_2160P gives NVHEVC_UltraHD, and NVIDIA with a sub-profile
        /// not listed gives NVAVC_New_Standard.
        /// </summary>
        public static string GetMp4GUID(VideoEncoding codec, RecodeBaseProfile baseProfile)
        {
            // Runs even when the MPEG4 return below follows, so the stored mode is corrected on
            // every call.
            FixHardwareAccelerationMode(baseProfile);
            if (codec == VideoEncoding.MPEG4) 
                return CLSID_EllemexDigital_Profile_MPEG4_New_Standard;
            
            switch (baseProfile.HardwareAcceleration)
            {

                case HardwareAccelerationMode.NVIDIA:
                    switch (baseProfile.SubProfile)
                    {
                        case SubProfile.AppleIPOD_25: return CLSID_EllemexDigital_Profile_NVAVC_AppleIPOD25;
                        case SubProfile.AppleIPOD_40: return CLSID_EllemexDigital_Profile_NVAVC_AppleIPOD40;
                        case SubProfile.SonyPS3: return CLSID_EllemexDigital_Profile_NVAVC_SonyPS3;
                        case SubProfile.SonyPSP: return CLSID_EllemexDigital_Profile_NVAVC_SonyPSP;
                        case SubProfile.AvcUHD: return CLSID_EllemexDigital_Profile_NVAVC_UltraHD;
                        // From this case on, the three sub-profiles map to the vendor's HEVC
                        // constants rather than AVC ones.
                        case SubProfile.uHD_BestQuality: return CLSID_EllemexDigital_Profile_NVHEVC_FullHD;
                        case SubProfile.UHD_2160P: return CLSID_EllemexDigital_Profile_NVHEVC_UltraHD;
                        case SubProfile.UHD_4320P: return CLSID_EllemexDigital_Profile_NVHEVC_UltraHD_8K;
                        default: return CLSID_EllemexDigital_Profile_NVAVC_New_Standard;
                    }

                case HardwareAccelerationMode.Intel:
                    switch (baseProfile.SubProfile)
                    {
                        case SubProfile.AppleIPOD_25: return CLSID_EllemexDigital_Profile_IntelAVC_AppleIPOD25;
                        case SubProfile.AppleIPOD_40: return CLSID_EllemexDigital_Profile_IntelAVC_AppleIPOD40;
                        case SubProfile.SonyPS3: return CLSID_EllemexDigital_Profile_IntelAVC_SonyPS3;
                        case SubProfile.SonyPSP: return CLSID_EllemexDigital_Profile_IntelAVC_SonyPSP;
                        case SubProfile.AvcUHD: return CLSID_EllemexDigital_Profile_IntelAVC_UltraHD;
                        case SubProfile.uHD_BestQuality: return CLSID_EllemexDigital_Profile_IntelHEVC_FullHD;
                        case SubProfile.UHD_2160P: return CLSID_EllemexDigital_Profile_IntelHEVC_UltraHD;
                        case SubProfile.UHD_4320P: return CLSID_EllemexDigital_Profile_IntelHEVC_UltraHD_8K;
                        default: return CLSID_EllemexDigital_Profile_IntelAVC_New_Standard;
                    }

                case HardwareAccelerationMode.AMD:
                    switch (baseProfile.SubProfile)
                    {
                        case SubProfile.AppleIPOD_25: return CLSID_EllemexDigital_Profile_ATIAVC_AppleIPOD25;
                        case SubProfile.AppleIPOD_40: return CLSID_EllemexDigital_Profile_ATIAVC_AppleIPOD40;
                        case SubProfile.SonyPS3: return CLSID_EllemexDigital_Profile_ATIAVC_SonyPS3;
                        case SubProfile.SonyPSP: return CLSID_EllemexDigital_Profile_ATIAVC_SonyPSP;
                        case SubProfile.AvcUHD: return CLSID_EllemexDigital_Profile_ATIAVC_UltraHD;
                        case SubProfile.uHD_BestQuality: return CLSID_EllemexDigital_Profile_ATIHEVC_FullHD;
                        case SubProfile.UHD_2160P: return CLSID_EllemexDigital_Profile_ATIHEVC_UltraHD;
                        case SubProfile.UHD_4320P: return CLSID_EllemexDigital_Profile_ATIHEVC_UltraHD_8K;
                        default: return CLSID_EllemexDigital_Profile_ATIAVC_New_Standard;
                    }

                // Covers None and any mode not matched above, returning the constants for the
                // software path.
                default:
                    switch (baseProfile.SubProfile)
                    {
                        case SubProfile.AppleIPOD_25: return CLSID_EllemexDigital_Profile_AVC_AppleIPOD25;
                        case SubProfile.AppleIPOD_40: return CLSID_EllemexDigital_Profile_AVC_AppleIPOD40;
                        case SubProfile.SonyPS3: return CLSID_EllemexDigital_Profile_AVC_SonyPS3;
                        case SubProfile.SonyPSP: return CLSID_EllemexDigital_Profile_AVC_SonyPSP;
                        case SubProfile.AvcUHD: return CLSID_EllemexDigital_Profile_IntelAVC_UltraHD;
                        case SubProfile.uHD_BestQuality: return CLSID_EllemexDigital_Profile_HEVCKVAEncHD;
                        case SubProfile.UHD_2160P: return CLSID_EllemexDigital_Profile_HEVCKVAEncUltraHD;
                        case SubProfile.UHD_4320P: return CLSID_EllemexDigital_Profile_HEVCKVAEncUltraHD_8K;
                        default: return CLSID_EllemexDigital_Profile_AVC_New_Standard;
                    }
            }
        }

        #endregion
    }
}
