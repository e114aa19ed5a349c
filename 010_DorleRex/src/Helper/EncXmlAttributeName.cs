/*
 * Attribute name strings for the encoder XML, covering GPU identity, support flags, size bounds,
 * resolution step and frame rate parts. XML matching is case-sensitive, so each value must match
 * the stored text exactly; for example GPUNAME maps to "GPUName", not to the identifier's casing.
 */
namespace DorleRex.Helper
{
    public static class EncXmlAttributeName
    {
        public const string GUID                      = "GUID";
        public const string GPUNAME                   = "GPUName";
        public const string ENCODERLUID               = "EncoderLuid";
        public const string ACTIVEMFT                 = "bActiveMFT";
        public const string SUPPORT                   = "bSupport";
        public const string MAXWIDTH                  = "MaxWidth";
        public const string MAXHEIGHT                 = "MaxHeight";
        public const string MINWIDTH                  = "MinWidth";
        public const string MINHEIGHT                 = "MinHeight";
        public const string RESOLUTIONSTEP            = "ResolutionStep";
        public const string MAXFRAMERATENUM           = "MaxFrameRateNumerator";
        public const string MAXFRAMERATEDEM           = "MaxFrameRateDemomerator";
    }
}
