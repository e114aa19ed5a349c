// Stand-in for the NMT transcoder COM library: a timeline source configurator.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderConfiguratorTimeline
    {
        void PutEnableRotation(bool enable);
    }
}
