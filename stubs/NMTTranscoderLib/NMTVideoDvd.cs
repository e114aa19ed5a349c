// Stand-in for the NMT transcoder COM library: a video DVD opened from a drive or folder.
using System;

namespace NMTTranscoderLib
{
    public interface NMTVideoDvd
    {
    }
}
