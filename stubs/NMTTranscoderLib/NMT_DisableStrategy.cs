// Stand-in for the NMT transcoder COM library: how items are disabled.

namespace NMTTranscoderLib
{
    public enum NMT_DisableStrategy
    {
        NMT_NO_DISABLE_STRATEGY
    }
}
