// Stand-in for the NMT transcoder COM library: whether the output is split by chapter.

namespace NMTTranscoderLib
{
    public enum NMT_OPTION_SPLITEBYCHAPTER_STATE
    {
        NMT_OPTION_TYPE_SPLITEBYCHAPTER_STATE_ENABLED,
        NMT_OPTION_TYPE_SPLITEBYCHAPTER_STATE_DISABLED
    }
}
