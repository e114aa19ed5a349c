// Stand-in for the NMT transcoder COM library: the in-process transcoder manager.
namespace NMTTranscoderLib
{
    public class NMTranscoderManagerClass : INMTranscoderManager
    {
        public INMTranscoder CreateTranscoder(string transcoderId)
        {
            return new NMTranscoder(transcoderId);
        }
    }
}
