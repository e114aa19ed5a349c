/*
 * Extension methods on IEncoder that build an EncoderQuality.VideoProperties from encoder.Video
 * and delegate bitrate and quality conversions to it.
 */
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.Encoding
{
    public static class EncoderQualityExtensions
    {
        /// <summary>
        /// A caller-supplied videoProperties avoids rebuilding one. An unsupported bitrate returns
        /// 0, and no profile is passed, so the HEVC 8K cap never applies here.
        /// </summary>
        public static double GetQualityValue(this IEncoder encoder, EncoderQuality.VideoProperties videoProperties = null)
        {
            IEncoderProperty<int> bitrateProperty = encoder.Video.Bitrate;
            return bitrateProperty.IsSupported ? (videoProperties ?? new EncoderQuality.VideoProperties(encoder.Video)).GetQualityValueForBitrate(bitrateProperty.Value) : 0;
        }

        public static int QualityValueToBitrate(this IEncoder encoder, double qualityValue,
            OutputSizeTypes defaultOutputSizeType = OutputSizeTypes.Large,
            object profile = null)
        {
            return new EncoderQuality.VideoProperties(encoder.Video).GetBitrateForQualityValue(qualityValue, defaultOutputSizeType, profile);
        }

        public static int QualityFactorToBitrate(this IEncoder encoder, double qualityFactor)
        {
            return new EncoderQuality.VideoProperties(encoder.Video).GetBitrateForQualityFactor(qualityFactor);
        }
    }
}
