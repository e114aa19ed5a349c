// Stand-in for the NMT transcoder COM library: coclass of NMTVideoDvd.
using System;

namespace NMTTranscoderLib
{
    public class NMTVideoDvdClass
    {
    }
}
