// Stand-in for the NMT transcoder COM library: the output file of an item.
namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionSetOutputFileName
    {
        void SetFileName(string fileName, bool autoExtend);
    }
}
