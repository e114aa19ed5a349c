// Stand-in for the enum EnumNMDSDirEntryAttr of NMDataServicesLib (the data-services engine): the
// bits of INMDSDirEntryBasicInfo.GetAttributes (the same bits as NMDS_DIR_ENTRY_ATTRS).
namespace NMDataServicesLib
{
    public enum EnumNMDSDirEntryAttr
    {
        nmdsDERA_Hidden = 0x2,
        nmdsDERA_System = 0x4,
        nmdsDERA_Directory = 0x10,
    }
}
