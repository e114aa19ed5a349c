using System.Linq;
using Ellemex.License;
using Ellemex.Recode.Helper;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.JobManager;


namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// Helper class for getting the license state for profile attributes or temporarily disabling certain encoders.
    /// </summary>
    public static class EncoderLicenseHandling
    {
        /// <summary>
        /// Fills the the LicenseLim field of all profile attributes with the license state.
        /// Disables encoders in case the are forced to be unavailable (e.g. debugging, profiling)
        /// </summary>
        public static void GetLicenseForAllProfileAttributes()
        {
            // Video Encoders first
            foreach (ProfileAttributeItem<VideoEncoding> item in ProfileAttributeItem<VideoEncoding>.dict.Values)
            {
                item.LicenseLim = EncoderLicenseHandling.GetVideoEncoderLicenseState(item.ID, false);
                // When this limitation is set, a video encoder is blocked only if it is
                // unavailable and its own limitation is disabled; otherwise being unavailable
                // alone is enough.
                if (LicenseHelper.CheckLimitation(LicenseLimitationId.CommandLineSwitchDisabled, true))
                    item.IsBlocked = item.LicenseLim == RecodeLimitationState.Unavailable && LicenseHelper.IsLimitationDisabled(EncoderLicenseHandling.GetVideoCodecLimitationID(item.ID));
                else
                    item.IsBlocked = item.LicenseLim == RecodeLimitationState.Unavailable;
            }

            // Then Audio
            foreach (ProfileAttributeItem<AudioEncoding> item in ProfileAttributeItem<AudioEncoding>.dict.Values)
            {
                // Channels 0 makes MP2 go through the combined stereo and 5.1 check.
                item.LicenseLim = EncoderLicenseHandling.GetAudioEncoderLicenseState(item.ID, 0, false);
                // An audio encoder is blocked only if it is unavailable and its limitation is
                // disabled.
                item.IsBlocked = item.LicenseLim == RecodeLimitationState.Unavailable && LicenseHelper.IsLimitationDisabled(EncoderLicenseHandling.GetAudioCodecLimitationID(item.ID, 0));
            }            
        }

        /// <summary>
        /// Returns the limitation ID of the given video encoder type 
        /// </summary>
        /// <param name="encoder">Video encoder type</param>
        public static LicenseLimitationId GetVideoCodecLimitationID(VideoEncoding encoder)
        {
            switch (encoder)
            {
                case VideoEncoding.Mpeg1: return LicenseLimitationId.VideoEncoderMpeg1;
                case VideoEncoding.Mpeg2: return LicenseLimitationId.RecodeMpeg2VideoEncoder;
                case VideoEncoding.Mpeg2DVD:
                case VideoEncoding.VobDVD: return LicenseLimitationId.VideoEncoderPTT;
                case VideoEncoding.H264: return LicenseLimitationId.H264VideoEncoder;
                case VideoEncoding.H265:
                    // H.265 maps to the full or the basic limitation depending on the H265
                    // assembly flag, so its license state follows whichever tier is installed.
                    if (LicenseHelper.GetLimitation(LicenseLimitationId.RecodeAssemblies, (int)RecodeAssemblyFlags.H265) > 0)
                        return LicenseLimitationId.H265VideoEncoder;
                    else
                        return LicenseLimitationId.H265VideoEncoderBasic;
                default: return LicenseLimitationId.Undefined;
            }
        }

        /// <summary>
        /// Returns the limitation ID of the given audio encoder type 
        /// </summary>
        /// <param name="encoder">Audio encoder type</param>
        public static LicenseLimitationId GetAudioCodecLimitationID(AudioEncoding encoder, int channels)
        {            
            switch (encoder)
            {
                case AudioEncoding.AAC: return LicenseLimitationId.AudioEncoderAAClc;
                case AudioEncoding.AC3: return LicenseLimitationId.AudioEncoderAC3;
                case AudioEncoding.ATSC: return LicenseLimitationId.AudioEncoderAtscAc3;
                case AudioEncoding.AMR_NB: return LicenseLimitationId.AudioEncoderAMR;
                case AudioEncoding.HEAAC: return LicenseLimitationId.HeAACEncoder;
                case AudioEncoding.HEAACv2: return LicenseLimitationId.HeAACv2Encoder;
                case AudioEncoding.WAVE_DPLNC: return LicenseLimitationId.DolbyProLogicIIEncoder;
                // WMA9 shares the HE-AAC v2 limitation.
                case AudioEncoding.WMA9: return LicenseLimitationId.HeAACv2Encoder;
                case AudioEncoding.MP2:
                    // MP2 stereo and 6-channel both map to the same limitation; any other channel
                    // count maps to Undefined, which is then reported Available.
                    if (channels == 2)
                        return LicenseLimitationId.AudioEncoderMPA51;
                    if (channels == 6 /* 5.1 */)
                        return LicenseLimitationId.AudioEncoderMPA51;
                    return LicenseLimitationId.Undefined;
                case AudioEncoding.DTS: return LicenseLimitationId.AudioEncoderDTS;
                case AudioEncoding.dts_ES_discrete6: return LicenseLimitationId.DtsMasterAudio;
                case AudioEncoding.Real_Cook: return LicenseLimitationId.AudioEncoderRealCook;
                case AudioEncoding.FLAC: return LicenseLimitationId.FlacEncoder;                
                case AudioEncoding.MP3: return LicenseLimitationId.AudioEncoderMP3;
                default: return LicenseLimitationId.Undefined;
            }
        }        

        /// <summary>
        /// Checks limitation state for the given video encoder and return it
        /// </summary>
        /// <param name="encoder">Video encoder type</param>
        /// <param name="showUpgradeDialog">Flag, whether Peanuts should be triggererd if not available (true) or not (false) </param>
        /// <returns> Limitation/License state of the encoder </returns>
        public static RecodeLimitationState GetVideoEncoderLicenseState(VideoEncoding encoder, bool showUpgradeDialog)
        {
            return CheckLimitationID(GetVideoCodecLimitationID(encoder), showUpgradeDialog);
        }

        /// <summary>
        /// Checks limitation state for the given audio encoder and return it
        /// </summary>
        /// <param name="encoder">Audio encoder type</param>
        /// <param name="channels">Number of channels (required only for MPEG-2 AC3 encoders)</param>
        /// <param name="showUpgradeDialog">Flag, whether Peanuts should be triggererd if not available (true) or not (false) </param>
        /// <returns> Limitation/License state of the encoder </returns>
        public static RecodeLimitationState GetAudioEncoderLicenseState(AudioEncoding encoder, int channels, bool showUpgradeDialog)
        {
            // May only be called from Parameter Advertisment: Encoder without channel argument!
            if ((encoder == AudioEncoding.MP2) && (channels == 0))
            {
                LicenseLimitationId id_MP2 = GetAudioCodecLimitationID(encoder, 2);
                RecodeLimitationState state_MP2 = LicenseHelper.CheckLimitationState(id_MP2, true);
                RecodeLimitationState state_MP2_51 = LicenseHelper.CheckLimitationState(GetAudioCodecLimitationID(encoder, 6), true);

                // When the stereo and 5.1 states agree, that state is returned and only the stereo
                // limitation is advertised.
                if (state_MP2 == state_MP2_51)
                {
                    // Only Advertise MPEG-2 2.0 in the (usual) case that available is returned for both
                    if (showUpgradeDialog && state_MP2 != RecodeLimitationState.Available)
                        LicenseHelper.AdvertiseButDontConsume(id_MP2);

                    return state_MP2;
                }
                else
                {
                    // other than that, report the encoder as available without advertising
                    return RecodeLimitationState.Available;
                }                
            }
            
            return CheckLimitationID(GetAudioCodecLimitationID(encoder, channels), showUpgradeDialog);
        }

        /// <summary>
        /// Checks limitation state for the given limitation ID and return it
        /// </summary>
        /// <param name="limitationId">Encoder limitation ID type</param>
        /// <param name="showUpgradeDialog">Flag, whether Peanuts should be triggererd if not available (true) or not (false) </param>
        /// <returns> Limitation/License state of the encoder </returns>
        public static RecodeLimitationState CheckLimitationID(LicenseLimitationId limitationId, bool showUpgradeDialog)
        {
            // Ids that are equal 0 are not implemented. Those limitations are not represented in the license tool capabilities list.
            // May return false positve!
            RecodeLimitationState res = (limitationId == LicenseLimitationId.Undefined) ? RecodeLimitationState.Available : LicenseHelper.CheckLimitationState(limitationId, true);

            // The upgrade prompt only advertises the limitation and does not consume it; it is
            // shown only when asked for and the state is not Available.
            if (showUpgradeDialog && res != RecodeLimitationState.Available)
                LicenseHelper.AdvertiseButDontConsume(limitationId);

            return res;
        }
    }
}
