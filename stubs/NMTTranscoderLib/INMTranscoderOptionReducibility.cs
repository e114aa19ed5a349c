// Stand-in for the NMT transcoder COM library: option: how far an item is compressed.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionReducibility
    {
        long OriginalSize { get; }

        long CompressedSize { get; }

        double Reducibility { get; set; }

        void GetReducibilityRange(out double min, out double max, out double current);
    }
}
