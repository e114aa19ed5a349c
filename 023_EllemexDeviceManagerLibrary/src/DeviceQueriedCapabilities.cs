/*
 * Defines device capabilities as single-bit flags, so one integer holds any combination and each
 * capability is tested by masking its bit. For example, 0x401 means writeable (0x1) and able to
 * render photos (0x400), and masking it with 0x800 gives zero, so videos are not rendered.
 */
using System;

namespace Ellemex.DeviceManagerLibrary
{
    /// <summary>
    /// Capability bits of a connected device, tested against DeviceItem.DeviceCapabilities.
    /// </summary>
    [Flags]
    public enum DeviceQueriedCapabilities
    {
        DEV_CAP_WRITEABLE = 0x1,
        DEV_CAP_CARRIER_CHANGEABLE = 0x2,
        DEV_CAP_CARRIER_HAS_UNIQUE_NAME = 0x4,
        DEV_CAP_DEVICE_HAS_UNIQUE_ID = 0x8,
        DEV_CAP_GATHERS_CARRIER_SPACE_INFOS = 0x10,
        DEV_CAP_HAS_MONITORING_IF = 0x20,
        DEV_CAP_USB_PMP_DOES_NOTIFY_CHANGES = 0x40,
        DEV_CAP_IS_USB_AND_SPECIAL = 0x80,
        DEV_CAP_MS_TAGS_NOT_AVAILABLE = 0x100,
        DEV_CAP_CAN_RENDER_MUSIC = 0x200,
        DEV_CAP_CAN_RENDER_PHOTOS = 0x400,
        DEV_CAP_CAN_RENDER_VIDEOS = 0x800,
        DEV_CAP_IS_DIGITAL_CAMERA_DEVICE = 0x1000,
        DEV_CAP_IS_DIGITAL_CAMCORDER_DEVICE = 0x2000,
        DEV_CAP_IS_UPNP_DEVICE = 0x4000,
        DEV_CAP_IS_CLOUD_DEVICE = 0x8000,
    }
}
