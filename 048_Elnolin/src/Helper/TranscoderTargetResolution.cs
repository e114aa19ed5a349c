using Elnolin.Sdk.Helper;

namespace Elnolin.Helper
{
    /// <summary>
    /// Target resolutions of video transcoding
    /// </summary>
    public enum TranscoderTargetResolution
    {
        /// <summary>
        /// 1920x1080 video
        /// </summary>
        [LocalizableDescription("IDS_TRANSCODER_RESOLUTION1080P")]
        Resolution1080P,

        /// <summary>
        /// 1280x720 video
        /// </summary>
        [LocalizableDescription("IDS_TRANSCODER_RESOLUTION720P")]
        Resolution720P,

        /// <summary>
        /// 854x480 video
        /// </summary>
        [LocalizableDescription("IDS_TRANSCODER_RESOLUTION480P")]
        Resolution480P,
    }
}
