/*
 * Holds a USB device's ids and description and finds its parent and child device ids by looking up
 * the PnP id through Device.Get, disposing the node it returns after each lookup.
 * StoragePoolDevice is a separate holder of a serial number and a size.
 */
using BackItUp.NLogger;
using System.Management;

namespace DeviceManage
{
    public class StoragePoolDevice
    {
        public string SerialNumber { get; set; }
        public long Size { get; set; }
    }
    public class USBDeviceInfo
    {
        private ILog _log;
        public USBDeviceInfo(string deviceID, string pnpDeviceID, string description, ILog log=null)
        {
            DeviceID = deviceID;
            PnpDeviceID = pnpDeviceID;
            Description = description;
            _log = log;
        }
        public string DeviceID { get; private set; }
        public string PnpDeviceID { get; private set; }
        
        public string Description { get; private set; }

        public string GetParentDeviceId()
        {
            using (var deviceNode = Device.Get(PnpDeviceID))
            {
                // An unknown PnP id gives an empty string here but null from GetChildrenDeviceIds,
                // so callers must handle both.
                if(deviceNode == null)
                {
                    return string.Empty;
                }
                return deviceNode.ParentPnpDeviceId;
            }
        }

        public string[] GetChildrenDeviceIds()
        {
            using (var deviceNode = Device.Get(PnpDeviceID))
            {
                if (deviceNode == null)
                {
                    return null;
                }

                return deviceNode.ChildrenPnpDeviceIds;
            }
        }
    }
}
