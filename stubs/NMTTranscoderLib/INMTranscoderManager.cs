// Stand-in for the NMT transcoder COM library: creates transcoders by id ("NMT.TranscoderId.File..{...}").
namespace NMTTranscoderLib
{
    public interface INMTranscoderManager
    {
        INMTranscoder CreateTranscoder(string transcoderId);
    }
}
