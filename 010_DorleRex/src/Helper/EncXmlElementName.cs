/*
 * Element name strings for the encoder XML, plus ENCSUPPORTEDVERSION, which holds the version
 * value "1.0" rather than an element name.
 */
namespace DorleRex.Helper
{
    public static class EncXmlElementName
    {
        public const string ENCSUPPORTEDVERSION = "1.0";
        public const string ENCVERSION = "VERSION";
        public const string ENCLIMITROOT = "EncLimitRo";
        public const string ENCMANAGER = "EncManager";
        public const string ENCLIMIT = "EncLimit";
        public const string GPUNAMESTRING = "AllGpus";
        public const string HEVCEXTENSIONSTRING = "HEVCExtension";
    }
}
