// Stand-in for the NMT transcoder COM library: the target folder option of a transcoder (where
// output names that hold no folder are written).
namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionTargetFolder
    {
        void SetTargetFolder(string folder);
    }
}
