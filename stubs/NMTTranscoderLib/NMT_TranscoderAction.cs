// Stand-in for the NMT transcoder COM library: what a file-error callback asks the transcoder to do.

namespace NMTTranscoderLib
{
    public enum NMT_TranscoderAction
    {
        NMT_TRANSCODER_ACTION_RETRY,
        NMT_TRANSCODER_ACTION_CHANGE_PATH
    }
}
