// Stand-in for the NMT transcoder COM library: the error option of a progress (why a transcode failed).
namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionErrorCode
    {
        NMT_ErrorCode GetErrorCode();
    }
}
