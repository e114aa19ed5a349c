/*
 * Shared names for encoder support data: a product tier enum, plus string constants for the
 * attribute and element names read or written in encoder-limit XML. The constants are plain
 * strings, so they must match the XML text exactly, including case.
 */
using SelleVan.Common;

namespace SelleVan.Common
{
    /// <summary>
    /// Each upper-case alias shares the value of its counterpart, so FREE and Free are both 0 and
    /// PRO and Pro are both 3; Basic has no alias.
    /// </summary>
    public enum ProductType
    {
        Free,
        Trial,
        Basic,
        Pro,
        // 040's spellings of the same values.
        FREE = Free,
        TRIAL = Trial,
        PRO = Pro
    }
    public static class EncXmlAttributeName
    {
        public const string GUID = "GUID";
        public const string GPUNAME = "GPUName";
        public const string ENCODERLUID = "EncoderLuid";
        public const string ACTIVEMFT = "bActiveMFT";
        public const string SUPPORT = "bSupport";
        public const string MAXWIDTH = "MaxWidth";
        public const string MAXHEIGHT = "MaxHeight";
        public const string MINWIDTH = "MinWidth";
        public const string MINHEIGHT = "MinHeight";
        public const string RESOLUTIONSTEP = "ResolutionStep";
        public const string MAXFRAMERATENUM = "MaxFrameRateNumerator";
        public const string MAXFRAMERATEDEM = "MaxFrameRateDemomerator";
    }
    public static class EncXmlElementName
    {
        /// <summary>
        /// A version value rather than an element name, kept beside the names.
        /// </summary>
        public const string ENCSUPPORTEDVERSION = "1.0";
        public const string ENCVERSION = "VERSION";
        public const string ENCLIMITROOT = "EncLimitRo";
        public const string ENCMANAGER = "EncManager";
        public const string ENCLIMIT = "EncLimit";

        public const string GPUNAMESTRING = "AllGpus";
    }
}
