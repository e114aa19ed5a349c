// Stand-in for the NMT transcoder COM library: option: the output profile of an item.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionGenericProfile
    {
        INMTranscoderProfileGeneric Profile { get; set; }
    }
}
