// Stand-in for the NMT transcoder COM library: option: the range of an item that is transcoded (100 ns ticks).
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionRange
    {
        void GetRange(out long start, out long end);

        void SetRange(long start, long end);
    }
}
