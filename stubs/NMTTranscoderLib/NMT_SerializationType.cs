// Stand-in for the NMT transcoder COM library: how a configuration is serialized.

namespace NMTTranscoderLib
{
    public enum NMT_SerializationType
    {
        NMST_Document
    }
}
