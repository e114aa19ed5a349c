// Stand-in for NeMF.NeMFMediaInfoKey of the maker's NeMF engine: the keys of file and stream information.
namespace NeMF
{
    public enum NeMFMediaInfoKey
    {
        NeMF_MediaInfoKey_Duration,
        NeMF_MediaInfoKey_VideoStreamCount,
        NeMF_MediaInfoKey_AudioStreamCount,
        NeMF_MediaInfoKey_VideoWidth,
        NeMF_MediaInfoKey_VideoHeight,
        NeMF_MediaInfoKey_VideoBitRate,
        NeMF_MediaInfoKey_VideoFrameRateNumerator,
        NeMF_MediaInfoKey_VideoFrameRateDenominator,
        NeMF_MediaInfoKey_VideoPixelAspectRatioNumerator,
        NeMF_MediaInfoKey_VideoPixelAspectRatioDenominator,
        NeMF_MediaInfoKey_Rotation_Metadata,
        NeMF_MediaInfoKey_AudioCodecName,
        NeMF_MediaInfoKey_AudioChannelCount,
        MFMediaInfoKey_Width,
        MFMediaInfoKey_Height,
        MFMediaInfoKey_VideoBitrate,
        MFMediaInfoKey_VideoRotation,
        MFMediaInfoKey_ImagePixelAspectRatio_Numerator,
        MFMediaInfoKey_ImagePixelAspectRatio_Denominator,
    }
}
