// Stand-in for the NMT transcoder COM library: option: what disabling an item does.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionDisableStrategy
    {
        NMT_DisableStrategy CurrentDisableStrategy { get; }

        void ApplyDelete();

        void RemoveDisableStrategy();
    }
}
