// Stand-in for the NMT transcoder COM library: the out-of-process transcoder manager; here the
// transcoder runs in the calling process.
namespace NMTTranscoderLib
{
    public class NMTranscoderManagerOutProcClass : INMTranscoderManager
    {
        public INMTranscoder CreateTranscoder(string transcoderId)
        {
            return new NMTranscoder(transcoderId);
        }
    }
}
