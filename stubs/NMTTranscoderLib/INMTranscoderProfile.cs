// Stand-in for the NMT transcoder COM library: an output profile.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderProfile
    {
        string ProfileType { get; }
    }
}
