// Stand-in for the COM type library DeviceConnectorLib (the device-connector service): the kinds
// of event that its "NMDevS_EventContext_EventType" parameter carries.
namespace DeviceConnectorLib
{
    /// <summary>
    /// The kind of a device-connector event. The NMDevS_* names that 023 and 048 read stand for
    /// the plug, unplug and file events that 008's DeviceMonitor forwards.
    /// </summary>
    public enum NMDevS_EVENT_TYPE
    {
        DevicePlugged,
        NMDevS_ARRIVAL = DevicePlugged,
        DeviceUnplugged,
        NMDevS_REMOVAL = DeviceUnplugged,
        DeviceMounted,
        DeviceUnmounted,
        DeviceAdded,
        DeviceRemoved,
        DeviceModified,
        NMDevS_MODIFY = DeviceModified,
        WPDDeviceConnected,
        NMDevS_WPDDEVICECONNECTED = WPDDeviceConnected,
        DeviceFileCreate,
        NMDevS_FILE_ADDED = DeviceFileCreate,
        DeviceFileDelete,
        NMDevS_FILE_DELETED = DeviceFileDelete,
        DeviceFileModified,
        NMDevS_FILE_MODIFIED = DeviceFileModified,
        DeviceFileMove,
        NMDevS_FILE_RENAMED = DeviceFileMove
    }
}
