// Stand-in for the NMT transcoder COM library: option: crop.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionCrop
    {
        void GetCropRect(out int top, out int left, out int bottom, out int right);

        void SetCropRect(int top, int left, int bottom, int right);
    }
}
