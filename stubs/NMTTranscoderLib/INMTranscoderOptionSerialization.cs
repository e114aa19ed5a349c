// Stand-in for the NMT transcoder COM library: option: saves and loads the transcoder's state.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionSerialization
    {
        void Serialize(object stream, NMT_SerializationType type);

        void Deserialize(object stream, NMT_SerializationType type);
    }
}
