// Stand-in for the NMT transcoder COM library: the XMP/IPTC metadata fields written into the output.

namespace NMTTranscoderLib
{
    public enum NMT_XMP_IPTC_MetaData
    {
        NMT_XMP_IPTC_METADATA_CreatorContactInfo_CiEmailWork,
        NMT_XMP_IPTC_MetaData_AISystemUsed,
        NMT_XMP_IPTC_MetaData_Title,
        NMT_XMP_IPTC_MetaData_Description,
        NMT_XMP_IPTC_MetaData_Instruction,
        NMT_XMP_IPTC_MetaData_Source,
        NMT_XMP_IPTC_MetaData_DateCreated,
        NMT_XMP_IPTC_MetaData_CreatorTool,
        NMT_XMP_IPTC_MetaData_DigitalSourceType,
        NMT_XMP_IPTC_MetaData_AISystemVersionUsed
    }
}
