// Stand-in for the NMT transcoder COM library: option.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionVideoAnalysisResult
    {
        bool IsInterlaced { get; }
        bool IsTelecined { get; }
        bool IsTopFieldFirst { get; }
        int CropLeft { get; }
        int CropTop { get; }
        int CropRight { get; }
        int CropBottom { get; }
    }
}
