// Stand-in for the NMT transcoder COM library: option.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionVideoAnalysisResult
    {
    }
}
