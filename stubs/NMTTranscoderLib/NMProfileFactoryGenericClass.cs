// Stand-in for the NMT transcoder COM library: creates generic profiles. A profile's xml names its
// type in the root's Type attribute.
using System;
using System.Xml.Linq;

namespace NMTTranscoderLib
{
    public class NMProfileFactoryGenericClass : INMProfileFactoryGeneric
    {
        public INMTranscoderProfileGeneric CreateProfileByType(string type)
        {
            if (string.IsNullOrEmpty(type) || !type.StartsWith("NMT.ProfileType.", StringComparison.Ordinal))
            {
                throw new ArgumentException("unknown profile type", "type");
            }
            return new NMTranscoderProfileGeneric(type);
        }

        public INMTranscoderProfileGeneric CreateProfileByXml(string xmlData)
        {
            return CreateProfileByType((string)XElement.Parse(xmlData).Attribute("Type"));
        }
    }
}
