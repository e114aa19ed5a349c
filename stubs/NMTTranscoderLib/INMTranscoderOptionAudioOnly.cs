// Stand-in for the NMT transcoder COM library: option: audio only output.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionAudioOnly
    {
        void SetAudioOnly(bool audioOnly);
    }
}
