// Stand-in for the NMT transcoder COM library: a generic output profile.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderProfileGeneric : INMTranscoderProfile
    {
        INMProfilePropertyContainer PropertyContainer { get; }

        INMProfilePropertyContainer get_VideoPropertyContainer(int index);

        INMProfilePropertyContainer get_AudioPropertyContainer(int index);
    }
}
