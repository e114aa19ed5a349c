// Stand-in for HidLibrary's HidDevices: lists the HID devices of a vendor and product ids
// through HidSharp's device list.
using System.Collections.Generic;
using System.Linq;

namespace HidLibrary
{
    public static class HidDevices
    {
        /// <summary>
        /// HID devices with the vendor id and one of the product ids (any product when none is
        /// given).
        /// </summary>
        public static IEnumerable<HidDevice> Enumerate(int vendorId, params int[] productIds)
        {
            return HidSharp.DeviceList.Local.GetHidDevices(vendorId)
                .Where(d => productIds == null || productIds.Length == 0 || productIds.Contains(d.ProductID))
                .Select(d => new HidDevice(d))
                .ToList();
        }
    }
}
