// Stand-in for the NMT transcoder COM library: the size option of an item (bytes its output will take).
namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionEstimatedSize
    {
        long GetEstimatedSize();
    }
}
