// Stand-in for the Thunderbolt firmware SDK's device list. The SDK reads the controllers from
// the Thunderbolt service's WMI provider; no Thunderbolt controller or service exists here, so
// the list is empty.
using System;
using System.Collections.Generic;
using System.Management;

namespace FwUpdateAPI
{
    public class SdkTbtDevice : SdkTbtBase
    {
        public SdkTbtDevice(ManagementObject mo) : base(mo)
        {
        }

        public string ControllerId { get; set; }
        public UInt16 VendorId { get; set; }
        public string VendorName { get; set; }
        public string ModelName { get; set; }
        public UInt16 ModelId { get; set; }
        public string UUID { get; set; }
        public UInt32 PositionInChain { get; set; }

        /// <summary>
        /// The attached Thunderbolt devices by id: none on this machine.
        /// </summary>
        public static Dictionary<string, SdkTbtDevice> GetDevicesFromWmi()
        {
            return new Dictionary<string, SdkTbtDevice>();
        }
    }
}
