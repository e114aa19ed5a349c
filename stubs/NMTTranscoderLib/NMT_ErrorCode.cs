// Stand-in for the NMT transcoder COM library: the transcoder's error codes.

namespace NMTTranscoderLib
{
    public enum NMT_ErrorCode
    {
        NMT_ERROR_NONE,
        NMT_ERROR_ENCODE_FILE_EXISTS,
        NMT_ERROR_ENCODE_BUILD,
        NMT_ERROR_BUILD_ENCODER_GRAPH,
        NMT_ERROR_AUDIOGRAPH,
        NMT_ERROR_UNSPECIFIED,
        NMT_ERROR_SAMPLE_DELIVER,
        NMT_ERROR_FORMAT_CHANGE,
        NMT_ERROR_INCOMPATIBLE_TEMPLATE,
        NMT_ERROR_LICENSE_ERROR,
        NMT_ERROR_ENCODE_MP3HD,
        NMT_ERROR_NOT_ENOUGH_SPACE,
        NMT_ERROR_NOT_VALID_CD,
        NMT_ERROR_NOT_VALID_DRIVER,
        NMT_ERROR_NOT_VALID_PROFILE,
        NMT_ERROR_NOT_VALID_FILE,
        NMT_ERROR_NOT_VALID_SOURCE,
        NMT_ERROR_NOT_VALID_TARGET,
        NMT_ERROR_USER_ABORT,
        NMT_ERROR_INSUFFICIENT_MEMORY,
        NMTEC_UnknownVideoFormat,
        // Other callers' names of the same codes.
        NMTEC_NoError = NMT_ERROR_NONE,
        ERROR_NONE = NMT_ERROR_NONE,
        ERROR_USER_ABORT = NMT_ERROR_USER_ABORT
    }
}
