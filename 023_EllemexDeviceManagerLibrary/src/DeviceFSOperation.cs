using System;

namespace Ellemex.DeviceManagerLibrary
{
    /// <summary>
    /// File-system operation bits of a connected device, tested against DeviceItem.DeviceFSCapabilities.
    /// </summary>
    [Flags]
    public enum DeviceFSOperation
    {
        DEV_OP_CAP_COPY_LOCAL_ONTO_DEVICE = 0x1,
        DEV_OP_CAP_COPY_LOCAL_FILE_DIR_ON_DEVICE = 0x2,
        DEV_OP_CAP_DIRNAME_MAY_DIFFER = 0x4,
        DEV_OP_CAP_RESULTNAME_MAY_DIFFER = 0x8,
    }
}
