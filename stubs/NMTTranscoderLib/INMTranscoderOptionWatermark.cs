// Stand-in for the NMT transcoder COM library: option: a picture laid over the video.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionWatermark
    {
        bool Enabled { get; set; }

        object Bitmap { get; set; }

        void put_Position(int left, int top, int width, int height);
    }
}
