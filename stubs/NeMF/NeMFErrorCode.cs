// Stand-in for NeMF.NeMFErrorCode of the maker's NeMF engine: the results of a decode check.
namespace NeMF
{
    public enum NeMFErrorCode
    {
        NeMF_ErrorCode_OK = 0,
        NeMF_ErrorCode_VIDEO_DECODE_ERROR,
        NeMF_ErrorCode_AE_ErrorCode_Unknown,
        NeMF_ErrorCode_AE_ErrorCode_Unsupported_Container,
        NeMF_ErrorCode_AE_ErrorCode_Unsupported_VideoCodecID,
        NeMF_ErrorCode_AE_ErrorCode_Unsupported_AudioCodecID,
        NeMF_ErrorCode_AE_ErrorCode_EncodingNotSupported,
        NeMF_ErrorCode_AE_ErrorCode_VideoStreamCount_Empty,
        NeMF_ErrorCode_AE_ErrorCode_VideoStreamCount_NotSupport,
        NEMF_ERROR_CODE_OK = NeMF_ErrorCode_OK,
        NEMF_ERROR_CODE_MEDIASOURCE_SHUTDOWN = 100,
        NEMF_ERROR_CODE_UNSUPPORTED_VIDEO_FORMAT_MPEG2,
        NEMF_ERROR_CODE_VIDEO_FORMAT_NOT_HEVC,
        NEMF_ERROR_CODE_UNSUPPORTED_VIDEO_FORMAT_VP9,
        NEMF_ERROR_CODE_UNSUPPORTED_VIDEO_FORMAT_AV1,
    }
}
