using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.License;
using LicenseHelper = Elnolin.Sdk.Helper.LicenseHelper;

namespace Elnolin.Helper
{
    /// <summary>
    /// Whether the licence lets a publishing write its files: the encoder of the target format, and the decoders of
    /// the videos it reads (as far as their file type tells the codec).
    /// </summary>
    public static class PublishLicenseCheckHelper
    {
        public static bool CheckEncoderAndDecoderLimitationsForTranscode(IEnumerable<IMediaItemBase> items, TranscoderTargetFormat format)
        {
            var encoder = GetEncoderLimitation(format);
            if (encoder.HasValue && !LicenseHelper.GetLimitation(encoder.Value))
            {
                return false;
            }

            var decoders = (items ?? Enumerable.Empty<IMediaItemBase>())
                .Where(item => item != null && item.MediaKind == MediaKind.Video && item.Uri != null)
                .Select(item => GetDecoderLimitation(Path.GetExtension(item.Uri.OriginalString)))
                .Where(id => id.HasValue)
                .Select(id => id.Value)
                .Distinct();
            return decoders.All(id => LicenseHelper.GetLimitation(id));
        }

        /// <summary>
        /// AVC (in MP4 or MKV), MPEG-4 (also in AVI) and MPEG-2 are licensed encoders; WMV is not.
        /// </summary>
        private static LicenseLimitationId? GetEncoderLimitation(TranscoderTargetFormat format)
        {
            switch (format)
            {
                case TranscoderTargetFormat.AVC:
                case TranscoderTargetFormat.MKV:
                    return LicenseLimitationId.LicenseLim_AVC_H264_Encoding;
                case TranscoderTargetFormat.MPEG4:
                case TranscoderTargetFormat.AVI:
                    return LicenseLimitationId.LicenseLim_MPEG4VideoEncoding;
                case TranscoderTargetFormat.MPEG2:
                    return LicenseLimitationId.LicenseLim_MPEG2VideoEncoding;
                default:
                    return null;
            }
        }

        /// <summary>
        /// MPEG-2 files (.mpg, .mpeg, .vob, .m2v) and AVCHD files (.mts, .m2ts) need their licensed decoders.
        /// </summary>
        private static LicenseLimitationId? GetDecoderLimitation(string extension)
        {
            switch ((extension ?? string.Empty).ToLowerInvariant())
            {
                case ".mpg":
                case ".mpeg":
                case ".vob":
                case ".m2v":
                    return LicenseLimitationId.LicenseLim_MPEG2VideoDecoding;
                case ".mts":
                case ".m2ts":
                    return LicenseLimitationId.LicenseLim_AVC_H264_Decoding;
                default:
                    return null;
            }
        }
    }
}
