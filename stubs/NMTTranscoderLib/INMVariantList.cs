// Stand-in for the NMT transcoder COM library: a list of values.
using System;

namespace NMTTranscoderLib
{
    public interface INMVariantList
    {
        int Count { get; }

        object get_ValueByIndex(int index);
    }
}
