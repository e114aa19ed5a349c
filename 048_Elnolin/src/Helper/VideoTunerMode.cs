using Elnolin.Sdk.Helper;

namespace Elnolin.Helper {
    /// <summary>
    /// Controls appearance of movie
    /// </summary>
    public enum VideoTunerMode {
        
        /// <summary>
        /// Normal video enhance with auto upsampling.
        /// </summary>
        [LocalizableDescription("IDS_VIDEOTUNER_HD_UPSCALING")]
        HDUpscale,

        /// <summary>
        /// Video enhance in frame rate optimize, no resampling.
        /// </summary>
        [LocalizableDescription("IDS_VIDEOTUNER_FRAMERATE_OPT")]
        FrameRateOpt,

        /// <summary>
        /// Color enhance in normal play at the cost of playback performance.
        /// </summary>
        [LocalizableDescription("IDS_VIDEOTUNER_AUTO_COLOR")]
        AutoColor
    }
}
