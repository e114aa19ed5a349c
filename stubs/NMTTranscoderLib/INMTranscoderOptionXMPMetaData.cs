// Stand-in for the NMT transcoder COM library: option: XMP/IPTC metadata of the output.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionXMPMetaData
    {
        string GetXMPMetadata(NMT_XMP_IPTC_MetaData key);

        void PutXMPMetadata(NMT_XMP_IPTC_MetaData key, string value);
    }
}
