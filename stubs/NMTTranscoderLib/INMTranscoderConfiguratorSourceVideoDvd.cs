// Stand-in for the NMT transcoder COM library: a DVD source configurator.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderConfiguratorSourceVideoDvd
    {
        NMTVideoDvd VideoDvd { get; set; }
    }
}
