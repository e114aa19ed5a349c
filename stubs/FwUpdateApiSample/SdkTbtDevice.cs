// Stand-in for the Thunderbolt firmware SDK sample's device list. It asks the Thunderbolt
// driver for its controllers; no Thunderbolt controller or driver exists here, so the list is
// empty.
using System;
using System.Collections.Generic;

namespace FwUpdateApiSample
{
    public class SdkTbtDevice
    {
        public string ControllerId { get; set; }
        public UInt16 VendorId { get; set; }
        public string VendorName { get; set; }
        public string ModelName { get; set; }
        public UInt16 ModelId { get; set; }
        public string UUID { get; set; }
        public UInt32 PositionInChain { get; set; }
        public UInt32 LinkSpeed { get; set; }

        /// <summary>
        /// The attached Thunderbolt devices by id: none on this machine.
        /// </summary>
        public static Dictionary<string, SdkTbtDevice> GetDevices()
        {
            return new Dictionary<string, SdkTbtDevice>();
        }
    }
}
