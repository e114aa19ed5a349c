// Stand-in for the enum NMDS_DIR_ENTRY_ATTRS of NMDataServicesLib (the data-services engine): the
// attribute flags of a directory entry.
using System;

namespace NMDataServicesLib
{
    [Flags]
    public enum NMDS_DIR_ENTRY_ATTRS
    {
        NMDS_DIR_ENTRY_ATTRS_NONE = 0,
        NMDS_DIR_ENTRY_ATTRS_DIRECTORY = 0x10,
    }
}
