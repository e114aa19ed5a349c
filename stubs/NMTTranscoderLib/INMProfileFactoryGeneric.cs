// Stand-in for the NMT transcoder COM library: creates generic profiles.
using System;

namespace NMTTranscoderLib
{
    public interface INMProfileFactoryGeneric
    {
        INMTranscoderProfileGeneric CreateProfileByType(string type);

        INMTranscoderProfileGeneric CreateProfileByXml(string xmlData);
    }
}
